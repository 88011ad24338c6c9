/*
 * Drives fights through taps in GameRun.InGame: a kill pays coins and advances the wave, a boss
 * either times out or is beaten to raise the level, and a partner's first attack waits for its
 * delay; results are checked in PlayerData, the labels and the server account.
 */
using UnityEngine;
using Xunit;

public class FightTests
{
	/// <summary>
	/// Taps at most 200 times while a monster with HP is present, then runs 1.5 seconds so the
	/// death is handled.
	/// </summary>
	private static void Kill(GameRun run)
	{
		for (int i = 0; i < 200 && FightController.Instance.monster != null && FightController.Instance.monster.m_CurrentHP > 0; i++)
		{
			run.Click("m_TapAreaGO");
		}
		Engine.Run(1.5f);
	}

	[Fact]
	public void KillGivesCoinsMovesTheWaveAndIsReported()
	{
		using (GameRun run = GameRun.InGame())
		{
			ulong coins = PlayerData.Instance.ownCoins;
			ulong drop = FightController.Instance.monster.m_MonsterInfo.dropCoin;
			Kill(run);
			// Expected pay is the drop plus a tenth rounded up: a drop of 15 gives 15 + 2 = 17.
			ulong gain = drop + (ulong)System.Math.Ceiling(drop * 0.1);
			Assert.Equal(coins + gain, PlayerData.Instance.ownCoins);
			Assert.Equal("2/10", GameRun.Text("m_WaveIndexLabel"));
			Assert.Equal(1UL, Calculator.DoStatistics(true, GlobalDefine.Statistics.TotalMonsterKills, 0));
			Assert.Equal(1, (int)run.Account["wave"]);
			Assert.Equal((long)(coins + gain), long.Parse(run.Account["resources"]["4"].ToString()));
		}
	}

	[Fact]
	public void BossTimerRunningOutReportsTheLoss()
	{
		using (GameRun run = GameRun.InGame())
		{
			// Killing wave 9's monster brings the boss; 31 seconds outlasts its countdown, and the
			// level stays at 1.
			PlayerData.Instance.currentWaveIndex = 9;
			Kill(run);
			MonsterUnitor boss = FightController.Instance.monster;
			Assert.True(boss.m_IsBoss);
			Assert.Equal("Ogre King", GameRun.Text("monsterNameLabel"));
			Assert.EndsWith("秒", GameRun.Text("challengeCDTimeLabel"));
			Engine.Run(31);
			Assert.False(FightController.Instance.monster.m_IsBoss);
			Assert.Equal(1U, PlayerData.Instance.currentLevelID);
			Assert.NotNull(GameScenes.Find("m_BossButtonGO"));
		}
	}

	[Fact]
	public void BeatingTheBossRaisesTheLevel()
	{
		using (GameRun run = GameRun.InGame())
		{
			PlayerData.Instance.currentWaveIndex = 10;
			PlayerData.Instance.canChallengeBoss = true;
			// The server's wave is set to 10 to match the local state before the boss button is
			// used.
			run.Account["wave"] = 10;
			Engine.Step();
			run.Click("m_BossButtonGO");
			Assert.True(FightController.Instance.monster.m_IsBoss);
			Kill(run);
			Assert.Equal(2U, PlayerData.Instance.currentLevelID);
			Assert.Equal(0, PlayerData.Instance.currentWaveIndex);
			Assert.Equal("1/10", GameRun.Text("m_WaveIndexLabel"));
			Assert.Equal(1UL, Calculator.DoStatistics(true, GlobalDefine.Statistics.TotalBossKills, 0));
			Assert.Equal(2, (int)run.Account["level"]);
		}
	}

	[Fact]
	public void PartnerWaitsItsAttackDelayBeforeItsFirstSwing()
	{
		using (GameRun run = GameRun.InGame())
		{
			// Huge HP keeps the fight from ending; 2.8 seconds is short of the 3 second delay, and
			// by 5.5 seconds the clone must have begun a swing.
			FightController.Instance.monster.m_CurrentHP = ulong.MaxValue / 2;
			Unitor prefab = ConfManager.Instance.m_HeroList.Find(x => x.m_UnitInfo.m_TypeID == 50001);
			Unitor late = ConfManager.Instance.Clone<Unitor>(prefab.gameObject, FightController.Instance.containerTF);
			late.m_UnitInfo = PlayerData.Instance.GetUnitInfoByID(50001);
			late.m_AttackDelay = 3f;
			Engine.Run(2.8f);
			Assert.NotEqual("attack", late.m_Animtor.currentState);
			Engine.Run(2.7f);
			Assert.Equal("attack", late.m_Animtor.currentState);
		}
	}
}
