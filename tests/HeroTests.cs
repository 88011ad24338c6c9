/*
 * Levels the hero and skills through the row buttons in GameRun.InGame and checks costs, refusals,
 * unlock levels and prestige against PlayerData, the labels and the server account.
 */
using UnityEngine;
using Xunit;

public class HeroTests
{
	private static UnitInfo Hero { get { return PlayerData.Instance.mainHeroInfo; } }

	[Fact]
	public void HeroLevelUpTakesItsCostAndIsRefusedWithoutGold()
	{
		using (GameRun run = GameRun.InGame())
		{
			ulong cost = PlayerData.Instance.GetUnitorLevelUpCost(PlayerData.HERO_TYPE_ID, 1, true);
			ulong coins = PlayerData.Instance.ownCoins;
			run.Click("HeroRow/button");
			Assert.Equal(2, Hero.m_Level);
			Assert.Equal(coins - cost, PlayerData.Instance.ownCoins);
			Assert.Equal("Lv.[00FF30]2[-]", GameRun.Text("HeroRow/LvLabel"));
			Assert.Equal(2, (int)run.Account["hero_level"]);

			PlayerData.Instance.SpendResource(GlobalDefine.eResourceType.Gold, PlayerData.Instance.ownCoins);
			// With no gold left, skill index 0 is refused; the hero level staying at 2 and the
			// button no longer being found show that index 0 drives the hero row.
			Assert.False(PlayerData.Instance.m_SkillLogic.SkillLevelUp(0, 1, null, (go) => {}));
			Assert.Equal(2, Hero.m_Level);
			Assert.Null(GameScenes.Find("HeroRow/button"));
		}
	}

	[Fact]
	public void TenLevelButtonAppearsAfterQuickClicksAndRaisesTenLevels()
	{
		using (GameRun run = GameRun.InGame())
		{
			PlayerData.Instance.AddCoins(100000);
			// Four quick clicks take the hero from 1 to 5 and reveal the ten-level button, which
			// brings it to 15; after 5.5 seconds the button can no longer be found.
			for (int i = 0; i < 4; i++) run.Click("HeroRow/button");
			Assert.True(GameScenes.Find("HeroRow/levelUpBtn10").activeSelf);
			run.Click("HeroRow/levelUpBtn10");
			Assert.Equal(15, Hero.m_Level);
			Engine.Run(5.5f);
			Assert.Null(GameScenes.Find("HeroRow/levelUpBtn10"));
		}
	}

	[Fact]
	public void SkillUnlocksOnlyAtItsLevel()
	{
		using (GameRun run = GameRun.InGame())
		{
			PlayerData.Instance.AddCoins(100000);
			Assert.Equal("10级解锁", GameRun.Text("SkillRow1/lvuplabLabel"));
			// Skill 1 needs hero level 10, so it is refused until the loop below reaches that
			// level; the server stores skill 1 at index 0 of its skills array.
			Assert.False(PlayerData.Instance.m_SkillLogic.SkillLevelUp(1, 1));
			while (Hero.m_Level < 10) run.Click("HeroRow/button");
			run.Click("SkillRow1/button");
			Assert.Equal(1, PlayerData.Instance.m_SkillLogic.GetSkillInfoByID(1).m_Level);
			Assert.Equal("升  级", GameRun.Text("SkillRow1/lvuplabLabel"));
			Assert.Equal(1, (int)run.Account["skills"][0]);
		}
	}

	[Fact]
	public void PrestigeRestartsTheLevelAndRaisesReliveCount()
	{
		using (GameRun run = GameRun.InGame())
		{
			PlayerData.Instance.AddCoins(1000000);
			PlayerData.Instance.currentLevelID = 3;
			while (Hero.m_Level < 80) run.Click("HeroRow/button");
			// Leaves 20 gold before pressing row 7 and confirming prestige; afterwards the level,
			// the hero and row 7 are back at 1, gold is 0 and the revial value is 10, with the
			// server's skills array holding row 7 at index 6.
			PlayerData.Instance.SpendResource(GlobalDefine.eResourceType.Gold, PlayerData.Instance.ownCoins - 20);
			run.Click("SkillRow7/button");
			run.Click("PlayerPrestigePopup/m_ConfirmButtonGO");
			Engine.Run(2);
			Assert.Equal(1U, PlayerData.Instance.currentLevelID);
			Assert.Equal(1, Hero.m_Level);
			Assert.Equal(1, PlayerData.Instance.reliveCount);
			Assert.Equal(0UL, PlayerData.Instance.ownCoins);
			Assert.Equal(10UL, PlayerData.Instance.revialValue);
			Assert.NotNull(FightController.Instance.monster);
			Assert.Equal(1, (int)run.Account["relive_count"]);
			Assert.Equal("Lv.[00FF30]1[-]", GameRun.Text("SkillRow7/LvLabel"));
			Assert.Equal(1, (int)run.Account["skills"][6]);
			Assert.Equal("Lv.[00FF30]1[-]", GameRun.Text("HeroRow/LvLabel"));
			Assert.Equal(GameTools.FormatNum(PlayerData.Instance.GetUnitorLevelUpCost(PlayerData.HERO_TYPE_ID, 1, true)), GameRun.Text("HeroRow/upcostLabel"));
			Assert.Equal(GameTools.FormatNum(FightController.Instance.mainHero.tabAttack), GameRun.Text("m_DpsLabel"));
		}
	}
}
