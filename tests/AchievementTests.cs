using UnityEngine;
using Xunit;

public class AchievementTests
{
	private const GlobalDefine.Statistics Taps = GlobalDefine.Statistics.TotalTapTimes;

	[Fact]
	public void StatisticPastItsThresholdOffersTheRewardAndCollectingAddsDiamondsAndALevel()
	{
		using (GameRun run = GameRun.InGame())
		{
			for (int i = 0; i < 10; i++) run.Click("m_TapAreaGO");
			run.Click("m_AchievementButtonGO");
			Assert.Equal("10/10", GameRun.Text("Plate0/CurNumberLabel"));
			run.Click("Plate0/RewardBtn");
			Engine.Step();
			// The seeded account holds 50 diamonds, as the refusal test shows, so this reward adds
			// 5, and the row moves on to the next threshold of 100.
			Assert.Equal(55UL, PlayerData.Instance.m_Gems);
			Assert.Equal(1, Calculator.GetAchievementProgress(Taps));
			Assert.NotNull(GameScenes.Find("Plate0/Star0"));
			Assert.Equal("10/100", GameRun.Text("Plate0/CurNumberLabel"));
			Assert.Equal(1, (int)run.Account["achievements"][0]);

			Calculator.DoStatistics(false, GlobalDefine.Statistics.TotalMonsterKills, 3);
			run.Click("ClsBtn");
			Engine.Step();
			Assert.Null(GameScenes.Find("AchievementsPopup"));
			Assert.NotNull(GameScenes.Find("NewAchieveSign"));

			run.Click("m_GiftButtonGO");
			run.Click("GiftPanel/btnClose");
			Engine.Step();
			Assert.Null(GameScenes.Find("GiftPanel"));
		}
	}

	[Fact]
	public void LevelNotReachedIsRefusedByTheServerAndChangesNothing()
	{
		using (GameRun run = GameRun.InGame())
		{
			Calculator.DoStatistics(false, Taps, 10);
			run.Click("m_AchievementButtonGO");
			// Lowering the server's tap count after the popup opens leaves the local 10 against
			// the server's 9, so the claim is refused and nothing changes.
			run.Account["statistics"][0] = 9;
			run.Click("Plate0/RewardBtn");
			Engine.Step();
			Assert.Equal(50UL, PlayerData.Instance.m_Gems);
			Assert.Equal(0, Calculator.GetAchievementProgress(Taps));
			Assert.Null(GameScenes.Find("Plate0/Star0"));
			Assert.Equal(0, (int)run.Account["achievements"][0]);
		}
	}

	[Fact]
	public void HighestStatisticKeepsItsLargestValueAndOthersAdd()
	{
		// A fresh array keeps counts from earlier tests out of the sums; passing true with 0 reads
		// a value back: the highest level keeps 5 of 5 and 3, while taps add up to 8.
		Calculator.m_Statistics = new ulong[(int)GlobalDefine.Statistics.TotalMax];
		Calculator.DoStatistics(false, GlobalDefine.Statistics.TotalGameHighestLevel, 5);
		Calculator.DoStatistics(false, GlobalDefine.Statistics.TotalGameHighestLevel, 3);
		Calculator.DoStatistics(false, Taps, 5);
		Calculator.DoStatistics(false, Taps, 3);
		Assert.Equal(5UL, Calculator.DoStatistics(true, GlobalDefine.Statistics.TotalGameHighestLevel, 0));
		Assert.Equal(8UL, Calculator.DoStatistics(true, Taps, 0));
	}
}
