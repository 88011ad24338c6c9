/*
 * Checks the flying carrier event with chests. A helper plays until the carrier is on screen. One
 * test taps it and checks the gold, the reward label, the chest statistic and the saved resource.
 * The other lets it leave, taps too late, and expects nothing to change.
 */
using UnityEngine;
using Xunit;

public class ZiplinTests
{
	/// <summary>In the game, with a monster that outlasts the wait, until the carrier has flown in.</summary>
	private static GameRun CarrierArrived()
	{
		GameRun run = GameRun.InGame();
		// Half of ulong.MaxValue keeps the monster alive through the wait, so the fight does not
		// move on.
		FightController.Instance.monster.m_CurrentHP = ulong.MaxValue / 2;
		// Steps until the carrier appears, capped at 1800 steps.
		for (int i = 0; i < 1800 && GameScenes.Find("m_ZiplinTF") == null; i++) Engine.Step();
		Engine.Run(2);
		return run;
	}

	[Fact]
	public void TappedCarriersChestGivesTheRolledRewardAndCountsAChest()
	{
		using (GameRun run = CarrierArrived())
		{
			// Zeroing m_Power on events 2 to 4 steers the roll to the gold reward asserted below.
			for (uint id = 2; id <= 4; id++) TablesManager.Instance.GetTableByID<EventsTable>(id).m_Power = 0;
			ulong gold = PlayerData.Instance.ownCoins;
			run.Click("m_ZiplinTF");
			Engine.Run(4);
			ulong reward = 10 * TablesManager.Instance.GetTableByID<LevelTable>(1).m_MonsterCoins;
			Assert.Equal(gold + reward, PlayerData.Instance.ownCoins);
			// The reward is 10 times the level's m_MonsterCoins, so "+50 Gold" means that value is
			// 5 here.
			Assert.Equal("+50 Gold", GameRun.Text("m_ZiplinRewardLabel"));
			Assert.Equal(1UL, Calculator.DoStatistics(true, GlobalDefine.Statistics.TotalChests, 0));
			// The saved resource entry "4" is expected to equal 100 plus the reward.
			Assert.Equal((long)(100 + reward), long.Parse(run.Account["resources"]["4"].ToString()));
		}
	}

	[Fact]
	public void UntappedCarrierLeavesAndATapWhileItLeavesGivesNothing()
	{
		using (GameRun run = CarrierArrived())
		{
			ulong gold = PlayerData.Instance.ownCoins, gems = PlayerData.Instance.m_Gems;
			// After 11 seconds the carrier is already leaving, so the click that follows should
			// give nothing.
			Engine.Run(11);
			run.Click("m_ZiplinTF");
			Engine.Run(14);
			Assert.Null(GameScenes.Find("ZiplinNChest"));
			Assert.Equal(gold, PlayerData.Instance.ownCoins);
			Assert.Equal(gems, PlayerData.Instance.m_Gems);
			Assert.Equal(0UL, Calculator.DoStatistics(true, GlobalDefine.Statistics.TotalChests, 0));
		}
	}
}
