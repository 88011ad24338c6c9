using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;

public class EquipmentTests
{
	/// <summary>
	/// Reads the summed value of one buff type from the player's buff logic; every buff assertion
	/// below goes through it.
	/// </summary>
	private static int Buff(GlobalDefine.eBuffType type) { return PlayerData.Instance.m_BuffLogic.GetBuffValue(type); }
	private static EquipmentLogic Logic { get { return PlayerData.Instance.m_EquipmentLogic; } }

	[Fact]
	public void LoadingTheServersEquipmentAppliesItsBuffsAndTheSetBuff()
	{
		using (GameRun run = GameRun.InGame())
		{
			Assert.Equal(2, Logic.m_EquipmentList.Count);
			Assert.Equal(100 + 100, Buff(GlobalDefine.eBuffType.GoldRate));
			Assert.Equal(40, Buff(GlobalDefine.eBuffType.CritalRate));
			Assert.Equal(200, Buff(GlobalDefine.eBuffType.PartnerSpeedRate));
			Assert.Equal("[00FF00]Oak Sword[-]  [FFFFFF]Lv.1[-]", GameRun.Text("Body0/m_NameLabel"));
		}
	}

	[Fact]
	public void BossOfLevelFifteenDropsAnItemWornInAFreeSlotOrBaggedAndLevelSixteenGoesOn()
	{
		using (GameRun run = GameRun.InGame())
		{
			PlayerData.Instance.currentLevelID = 15;
			PlayerData.Instance.currentWaveIndex = 10;
			PlayerData.Instance.canChallengeBoss = true;
			FightController.Instance.ChallengeBoss();
			FightController.Instance.monster.m_CurrentHP = 0;
			// The test expects the zero-HP boss to die and its level 15 drop to be rolled within
			// half a second.
			Engine.Run(0.5f);
			EquipInfo drop = Logic.m_LatestDroppedEquip;
			Assert.Equal(15, drop.m_DropLevel);
			// Slots 0 and 1 are already filled, so a drop for any higher body slot is worn at once
			// and anything else goes to the first bag slot.
			bool worn = drop.m_BodyID > 1;
			Assert.Equal(worn, Logic.m_EquipmentList.Contains(drop));
			Assert.Equal(!worn, Logic.m_BagEquipmentList[0] == drop);
			Engine.Run(2);
			Assert.Equal(worn, GameScenes.Find("EquipmentDroppedPopup") != null);
			// The server keeps a worn item under its body ID and a bagged one under key 6, the key
			// these tests use for the first bag slot.
			JsonData stored = run.Account["equipment"][worn ? drop.m_BodyID.ToString() : "6"];
			Assert.Equal(drop.m_ID, (int)stored["equipmentid"]);
			Assert.Equal(15, (int)stored["game_level"]);
			// Beating the level 15 boss moves play to level 16, whose table HP the new monster
			// must have.
			Assert.Equal(TablesManager.Instance.GetTableByID<LevelTable>(16).m_MonsterHP, FightController.Instance.monster.m_MonsterInfo.hp);
			Assert.Equal(1UL, Calculator.DoStatistics(true, GlobalDefine.Statistics.TotalItemGet, 0));

			bool sawWorn = worn, sawBagged = !worn;
			// Up to 20 more drops until both outcomes have been seen; a drop counts as worn when
			// the worn list grew, and then its body slot must hold exactly that one item.
			for (int i = 0; i < 20 && !(sawWorn && sawBagged); i++)
			{
				int bodies = Logic.m_EquipmentList.Count;
				Logic.DropEquip(false, 6);
				drop = Logic.m_LatestDroppedEquip;
				worn = Logic.m_EquipmentList.Count > bodies;
				Assert.Equal(worn, Logic.m_EquipmentList.FindAll(x => x.m_BodyID == drop.m_BodyID).Count == 1 && Logic.m_EquipmentList.Contains(drop));
				sawWorn |= worn;
				sawBagged |= Logic.m_BagEquipmentList.Contains(drop);
			}
			Assert.True(sawWorn && sawBagged);
		}
	}

	[Fact]
	public void SwitchingABagItemOnSwapsItWithTheWornOneAndMovesTheBuffs()
	{
		using (GameRun run = GameRun.InGame())
		{
			EquipInfo sword = Logic.m_EquipmentList[0];
			// Item 7 goes into bag slot 0 with quality 0, server ID 5 and an HPRate 70 upgrade,
			// and the server gets the matching entry under key 6 so both sides agree before the
			// swap.
			EquipInfo other = PlayerData.Instance.m_EquipmentLogic.m_BagEquipmentList[0] = SingletonMonoBehaviour<TablesManager>.Instance.GetEquipInfoByID(7);
			other.m_Quality = 0;
			other.m_ServerID = 5;
			other.m_UpgradedBuffList[0] = new BuffInfo { m_BuffType = GlobalDefine.eBuffType.HPRate, m_Value = 70 };
			run.Account["equipment"]["6"] = JsonMapper.ToObject("{\"id\":5,\"equipmentid\":7}");
			GamePlayUI.Instance.epScript.Refresh(false);
			// Two clicks on the bag slot perform the swap; afterwards the sword sits in the bag,
			// and of the checked buffs only the new item's HPRate 70 remains while the sword's
			// GoldRate and CritalRate are gone.
			run.Click("Bag0");
			run.Click("Bag0");
			Assert.Contains(other, Logic.m_EquipmentList);
			Assert.Same(sword, Logic.m_BagEquipmentList[0]);
			Assert.Equal(70, Buff(GlobalDefine.eBuffType.HPRate));
			Assert.Equal(0, Buff(GlobalDefine.eBuffType.GoldRate));
			Assert.Equal(0, Buff(GlobalDefine.eBuffType.CritalRate));
			// After 1.5 seconds the save has reached the server: ID 5 now sits in slot 0 and the
			// sword, ID 1, under bag key 6.
			Engine.Run(1.5f);
			Assert.Equal(5, (int)run.Account["equipment"]["0"]["id"]);
			Assert.Equal(1, (int)run.Account["equipment"]["6"]["id"]);
		}
	}

	[Fact]
	public void DroppedItemWornStraightAwayAddsItsSetBonusAndTakingItOffRestoresTheBuffs()
	{
		using (GameRun run = GameRun.InGame())
		{
			GlobalDefine.eBuffType[] types = (GlobalDefine.eBuffType[])System.Enum.GetValues(typeof(GlobalDefine.eBuffType));
			int[] before = null;
			EquipInfo drop = null;
			// Drops until one is worn at once and makes four equipped pieces of set 1; the count
			// is the hundreds of GetEquipedSetItemNumbersNQuality, so any value from 400 to 499
			// qualifies. before holds the buffs taken just ahead of that drop.
			for (int i = 0; i < 50 && drop == null; i++)
			{
				before = System.Array.ConvertAll(types, Buff);
				int bodies = Logic.m_EquipmentList.Count;
				Logic.DropEquip(false, 6);
				if (Logic.m_EquipmentList.Count > bodies && Logic.GetEquipedSetItemNumbersNQuality(1) / 100 == 4) drop = Logic.m_LatestDroppedEquip;
			}
			int own = 0;
			// Sums the drop's own AllDPSRate over upgraded buffs 0 through its quality, so the
			// check that follows proves a bonus beyond the piece itself.
			for (int i = 0; i <= drop.m_Quality; i++) if (drop.m_UpgradedBuffList[i].m_BuffType == GlobalDefine.eBuffType.AllDPSRate) own += drop.m_UpgradedBuffList[i].m_Value;
			// The fourth set-1 piece brings the set's AllDPSRate bonus.
			Assert.True(Buff(GlobalDefine.eBuffType.AllDPSRate) > before[System.Array.IndexOf(types, GlobalDefine.eBuffType.AllDPSRate)] + own);

			// Two clicks on the item's body slot take it off, after which every buff type must be
			// back at its value from before the drop.
			run.Click("Body" + drop.m_BodyID);
			run.Click("Body" + drop.m_BodyID);
			Assert.DoesNotContain(drop, Logic.m_EquipmentList);
			Assert.Equal(before, System.Array.ConvertAll(types, Buff));
		}
	}

	[Fact]
	public void EveryBuffADropCanRollIsSavedAndReadBackByANewLogin()
	{
		using (GameRun run = GameRun.InGame())
		{
			// A capacity of 12 is set on both sides; drops that end up neither worn nor bagged are
			// left out of saved.
			run.Account["back_pack_capacity"] = PlayerData.Instance.m_BackPackCapacity = 12;
			List<EquipInfo> saved = new List<EquipInfo>(Logic.m_EquipmentList);
			HashSet<int> rolled = new HashSet<int>();
			for (int i = 0; i < 16; i++)
			{
				Logic.DropEquip(false, 6);
				EquipInfo drop = Logic.m_LatestDroppedEquip;
				if (!Logic.m_EquipmentList.Contains(drop) && !Logic.m_BagEquipmentList.Contains(drop)) continue;
				saved.Add(drop);
				for (int b = 0; b < 5; b++) rolled.Add((int)drop.m_BaseBuffList[b].m_BuffType);
			}
			Dictionary<uint, EquipmentDeputbuffTable> deputs = TablesManager.Instance.GetEquipmentDeputbuffTableDictionary();
			foreach (EquipmentDeputbuffTable row in deputs.Values)
			{
				// Every EquipmentDeputbuffTable row with a positive rate must have appeared as
				// some base buff among the 16 drops.
				if (row.m_Rate > 0) Assert.Contains(row.m_ID, rolled);
			}

			// Loading Welcome again logs in anew and rebuilds the lists from the server; each
			// saved item, matched by server ID, must come back with the same five base buff types.
			Application.LoadLevel("Welcome");
			Engine.Run(1);
			List<EquipInfo> loaded = Logic.m_BagEquipmentList.FindAll(x => x != null);
			loaded.AddRange(Logic.m_EquipmentList);
			Assert.Equal(saved.Count, loaded.Count);
			foreach (EquipInfo item in saved)
			{
				EquipInfo back = loaded.Find(x => x.m_ServerID == item.m_ServerID);
				for (int b = 0; b < 5; b++) Assert.Equal(item.m_BaseBuffList[b].m_BuffType, back.m_BaseBuffList[b].m_BuffType);
			}
		}
	}

	[Fact]
	public void SalvageValueAndDiamondCostFollowTheCardLevel()
	{
		using (GameRun run = GameRun.InGame())
		{
			EquipInfo sword = Logic.m_EquipmentList[0];
			// With a revival total of 190, salvage gives 100 at argument 0 and 200 at 1; card
			// level 3 with one card raises the 100 to 130 and cuts the diamond cost for 100 from
			// 50 to 40, and with no cards the value falls back to 100.
			sword.m_RevialTotalCost = 190;
			Assert.Equal(100UL, Logic.GetItemSalvagingRevial(sword, 0));
			Assert.Equal(200UL, Logic.GetItemSalvagingRevial(sword, 1));
			Assert.Equal(50, Logic.GetItemSalvagingDiamondCost(100));
			PlayerData.Instance.m_card_level = 3;
			PlayerData.Instance.card3_count = 1;
			Assert.Equal(130UL, Logic.GetItemSalvagingRevial(sword, 0));
			Assert.Equal(40, Logic.GetItemSalvagingDiamondCost(100));
			PlayerData.Instance.card3_count = 0;
			Assert.Equal(100UL, Logic.GetItemSalvagingRevial(sword, 0));
		}
	}
}
