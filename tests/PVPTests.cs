/*
 * Drives a single player-versus-player fight from entry to its end and checks what is recorded
 * afterwards. Each test enters the fight against the same fixed rival. One test taps the rival
 * down within the time limit. The other lets the timer run out. Both then read the saved account's
 * last_pvp record, the Honor resource and the PvP statistics, and the timeout test also checks
 * that play returns to PVE.
 */
using UnityEngine;
using Xunit;

public class PVPTests
{
	/// <summary>
	/// Shared rival; player_id 42 and the name "Rival" are what the assertions look for.
	/// </summary>
	private static readonly PlayerInfo Rival = new PlayerInfo { m_PlayerID = 42, m_Name = "Rival", m_HeroLevel = 3, m_TapAttack = 1 };

	[Fact]
	public void BeatingTheOpponentInTimeReportsAWinWithTheTapCount()
	{
		using (GameRun run = GameRun.InGame())
		{
			FightController.Instance.EnterPVP(Rival);
			Engine.Run(2);
			Assert.Equal("Rival", GameRun.Text("monsterNameLabel"));
			int taps = 0;
			// The loop stops once the monster is gone, and the 200 cap ends it if the rival never
			// falls.
			for (; FightController.Instance.monster != null && taps < 200; taps++) run.Click("m_TapAreaGO");
			Engine.Run(2);
			Assert.True((bool)run.Account["last_pvp"]["win"]);
			// The recorded tap count must equal the clicks actually sent, including the one that
			// ended the fight.
			Assert.Equal(taps, (int)run.Account["last_pvp"]["taps"]);
			Assert.Equal(42, (int)run.Account["last_pvp"]["player_id"]);
			Assert.Equal(10UL, PlayerData.Instance.GetResourceNum(GlobalDefine.eResourceType.Honor));
			Assert.Equal(1UL, Calculator.DoStatistics(true, GlobalDefine.Statistics.TotalPvpWins, 0));
		}
	}

	[Fact]
	public void TimerRunningOutReportsALossAndTheFightReturnsToPVE()
	{
		using (GameRun run = GameRun.InGame())
		{
			FightController.Instance.EnterPVP(Rival);
			Engine.Run(1);
			// The top-left menu is hidden while PVP runs and is expected back once the fight ends.
			Assert.Null(GameScenes.Find("m_TopLeftMenuGO"));
			// Thirty-five seconds without taps lets the fight timer expire.
			Engine.Run(35);
			Assert.False((bool)run.Account["last_pvp"]["win"]);
			Assert.Equal(0UL, PlayerData.Instance.GetResourceNum(GlobalDefine.eResourceType.Honor));
			Assert.Equal(GlobalDefine.VSMode.PVE, PlayerData.Instance.vsMode);
			Assert.False(FightController.Instance.monster.m_IsBoss);
			Assert.NotNull(GameScenes.Find("m_TopLeftMenuGO"));
			Assert.Equal(1UL, Calculator.DoStatistics(true, GlobalDefine.Statistics.TotalPvpTimes, 0));
		}
	}
}
