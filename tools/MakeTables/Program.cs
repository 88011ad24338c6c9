// Writes the game's tables into StreamingAssets/ in the form FileHelper reads: one BinaryFormatter
// Dictionary<uint, T> a file, named after the row class. The achievement thresholds and rewards are
// read from the game server stand-in's seed, so both sides count the same.
// Run from the project's root: dotnet run --project tools/MakeTables
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using LitJson;

/// <summary>
/// Builds each table as a Dictionary keyed by uint and passes it to Write, which stores it in
/// StreamingAssets under the row type's name. Main creates that directory first so that every
/// File.Create can succeed. Most rows are computed from small inline arrays, while achievements
/// take their thresholds and reward types from the achievements array in accounts.json. Row IDs
/// refer to each other: every level names monsters 1 to 3 and boss 101, the main hero lists skills
/// 1 to 7, and equipment and set effect types match item-buff IDs. All paths are relative, so the
/// working directory must be the project root.
/// </summary>
static class Program
{
	static void Write<T>(Dictionary<uint, T> table)
	{
		// File.Create truncates an existing file, so each run replaces a table whole, and two
		// Write calls with the same row type leave only the last one.
		using (FileStream fs = File.Create(Path.Combine("StreamingAssets", typeof(T).Name)))
		{
			new BinaryFormatter().Serialize(fs, table);
		}
	}

	static EffInfo Eff(int type, int value) { return new EffInfo { m_Type = type, m_Value = value }; }

	static void Main()
	{
		Directory.CreateDirectory("StreamingAssets");
		int[][] events = { new[] { 50, 10 }, new[] { 20, 1 }, new[] { 20, 20 }, new[] { 10, 5 } };
		Dictionary<uint, EventsTable> eventsTable = new Dictionary<uint, EventsTable>();
		// Each pair is power then value; keys and IDs run from 1 to 4 while i runs from 0.
		for (int i = 0; i < 4; i++) eventsTable[(uint)i + 1] = new EventsTable { m_ID = i + 1, m_Power = events[i][0], m_Value = events[i][1] };
		Write(eventsTable);

		// seed.Count alone decides how many achievement rows are written.
		JsonData seed = JsonMapper.ToObject(File.ReadAllText("stubs/GameServer/accounts.json"))["achievements"];
		Dictionary<uint, AchievementTable> achievements = new Dictionary<uint, AchievementTable>();
		for (int i = 0; i < seed.Count; i++)
		{
			EffInfo[] rewards = new EffInfo[5];
			// Thresholds are parsed as long and clamped to int.MaxValue because m_Value is an int;
			// for example, 5000000000 becomes 2147483647. Every seed entry needs at least five
			// rewards and five thresholds, or the indexing throws.
			for (int l = 0; l < 5; l++) rewards[l] = Eff((int)seed[i]["rewards"][l], (int)Math.Min(int.MaxValue, long.Parse(seed[i]["thresholds"][l].ToString())));
			string tag = seed[i]["tag"].ToString();
			// Achievement keys start at 0, unlike most tables here. Substring(5) drops the first
			// five characters of the tag and throws on a tag shorter than that.
			achievements[(uint)i] = new AchievementTable { m_ID = i, m_Icon = "achievement_" + i, m_Name = tag.Substring(5), m_Variablename = tag, m_RewardInfoArray = rewards };
		}
		Write(achievements);

		string[] maps = { "Forest", "Desert", "Glacier" };
		Dictionary<uint, LevelTable> levels = new Dictionary<uint, LevelTable>();
		// Levels 1 to 100, the map changing every 5 levels; at 1.4 a level the boss HP of level 100 still fits its ulong.
		for (uint l = 1; l <= 100; l++)
		{
			// Level 1 gives 10, level 2 gives ceil(14) = 14 and level 3 gives ceil(19.6) = 20; the
			// boss has ten times that.
			ulong hp = (ulong)Math.Ceiling(10 * Math.Pow(1.4, l - 1));
			// (l - 1) / 5 % 3 steps through the maps in blocks of five: levels 1-5 use Forest and
			// bg1, 6-10 Desert and bg2, 11-15 Glacier and bg3, and level 16 returns to Forest.
			levels[l] = new LevelTable
			{
				m_ID = l, m_BGName = "bg" + ((l - 1) / 5 % 3 + 1), m_MapName = maps[(l - 1) / 5 % 3], m_MonsterIDArray = new[] { 1, 2, 3 }, m_BossID = 101,
				m_MonsterHP = hp, m_BossHP = hp * 10, m_MonsterCoins = 5 * l, m_BossCoins = 50 * l, m_ChallengeCD = 30,
				m_EqmUpgradeAddCost = 1f + 0.1f * l, m_Recycle = 10 * l, m_MapFogColor = new[] { 0.5f, 0.5f, 0.6f }, m_MapFogEndDistance = 100, m_MapFogDensity = 0.01f,
			};
		}
		Write(levels);
		// These keys match the monster IDs 1-3 and boss ID 101 that every level uses.
		Write(new Dictionary<uint, MonsterTable>
		{
			{ 1, new MonsterTable { m_ID = 1, m_Name = "Slime" } }, { 2, new MonsterTable { m_ID = 2, m_Name = "Goblin" } },
			{ 3, new MonsterTable { m_ID = 3, m_Name = "Bat" } }, { 101, new MonsterTable { m_ID = 101, m_Name = "Ogre King" } },
		});

		// Only the main hero gets skills, and their IDs match the SkillTable keys 1 to 7 written
		// below.
		int[] skills = { 1, 2, 3, 4, 5, 6, 7 };
		Write(new Dictionary<uint, HeroTable>
		{
			{ PlayerData.HERO_TYPE_ID, new HeroTable { m_ID = PlayerData.HERO_TYPE_ID, m_Name = "Hero", m_BaseCost = 5, m_BaseAtk = 2, m_SpirtValue = 1, m_SkillArray = skills } },
			{ 50001, new HeroTable { m_ID = 50001, m_Name = "Swordsman", m_BaseCost = 50, m_BaseAtk = 1, m_AtkInterval = 2, m_SpirtValue = 1, m_SkillArray = new int[0] } },
			{ 50002, new HeroTable { m_ID = 50002, m_Name = "Archer", m_BaseCost = 100, m_BaseAtk = 2, m_AtkInterval = 3, m_BulletID = 1, m_FireTime = 0.3f, m_SpirtValue = 1, m_SkillArray = new int[0] } },
		});

		string[] skillNames = { "War Cry", "Thunder Chop", "Weak Spot", "Power Strike", "Gold Rush", "Fury", "Rebirth" };
		int[] unlock = { 10, 25, 50, 75, 100, 150, 80 };
		int[] effectTypes = { 1, 2, 3, 4, 1, 1, 0 };
		Dictionary<uint, SkillTable> skillTable = new Dictionary<uint, SkillTable>();
		// ID 7 (Rebirth) differs from the rest: it costs 0, has effect type 0 and effect 10 plus
		// 5, and its description keeps a {0} placeholder. The others cost 100 times their ID, so
		// ID 3 costs 300.
		for (int i = 0; i < 7; i++)
		{
			skillTable[(uint)i + 1] = new SkillTable
			{
				m_ID = i + 1, m_Name = skillNames[i], m_Description = i == 6 ? "Start again from level 1 for {0} revial" : skillNames[i] + " of the hero",
				m_UnlockLevel = unlock[i], m_BaseCost = i == 6 ? 0UL : (ulong)(100 * (i + 1)), m_EffectType = effectTypes[i],
				m_EffectBase = i == 6 ? 10 : 50, m_EffectAdd = i == 6 ? 5 : 20,
			};
		}
		Write(skillTable);

		string[] bodies = { "Sword", "Helmet", "Armor", "Gloves", "Belt", "Boots" };
		// The top (armor) has its own skill-duration buff (31-38: the skill is the type less 30); no sub-buff rolls type 16.
		int[] effects = { 1, 4, 32, 9, 6, 11 };
		Dictionary<uint, EquipmentsTable> equipments = new Dictionary<uint, EquipmentsTable>();
		// IDs 1-6 are the six bodies of set 1, and IDs 7-9 reuse bodies 0-2 in set 2, which gives
		// set 2 the three parts its SetTable row states.
		for (int i = 0; i < 9; i++)
		{
			int body = i % 6;
			int set = i < 6 ? 1 : 2;
			equipments[(uint)i + 1] = new EquipmentsTable
			{
				m_ID = i + 1, m_Name = (set == 1 ? "Oak " : "Iron ") + bodies[body], m_SpriteName = "equip_" + (i + 1), m_BodyID = body, m_SetID = set, m_EffectType = effects[body],
			};
		}
		Write(equipments);

		Dictionary<uint, ItemBuffTable> itemBuffs = new Dictionary<uint, ItemBuffTable>();
		Dictionary<uint, EquipmentDeputbuffTable> deputs = new Dictionary<uint, EquipmentDeputbuffTable>();
		for (uint i = 1; i <= 38; i++)
		{
			// IDs 25 to 30 are skipped, which leaves 1-24 for buff types and 31-38 for skill
			// durations.
			if (i > 24 && i < 31) continue;
			string name = i > 30 ? "Skill " + (i - 30) + " duration" : Enum.IsDefined(typeof(GlobalDefine.eBuffType), (int)i) ? ((GlobalDefine.eBuffType)i).ToString() : "Unused " + i;
			itemBuffs[i] = new ItemBuffTable { m_ID = (int)i, m_Description = name, m_BuffBaseValue = 50, m_LevelModifiy = 0.002f, m_Discount = 50 };
			// Sub-buff rows cover IDs 1-24 only; every defined buff type except 16 gets rate 10,
			// and all others get 0.
			if (i <= 24) deputs[i] = new EquipmentDeputbuffTable { m_ID = (int)i, m_Rate = Enum.IsDefined(typeof(GlobalDefine.eBuffType), (int)i) && i != 16 ? 10 : 0 };
		}
		Write(itemBuffs);
		Write(deputs);

		Dictionary<uint, EquipmentUpgradeTemplateTable> upgrades = new Dictionary<uint, EquipmentUpgradeTemplateTable>();
		// For example, step 10 gets m_BuffAdd 2 and m_CostBase 100.
		for (uint i = 1; i <= 40; i++) upgrades[i] = new EquipmentUpgradeTemplateTable { m_ID = (int)i, m_BuffAdd = 1f + 0.1f * i, m_CostBase = 10 * i };
		Write(upgrades);
		Write(new Dictionary<uint, GlobaConfTable> { { 10, new GlobaConfTable { m_ID = 10, m_Value = 50 } } });
		// Both sets give six EffInfo slots whatever m_PartCount says, and they share the same
		// quality rates.
		Write(new Dictionary<uint, SetTable>
		{
			{ 1, new SetTable { m_ID = 1, m_PartCount = 6, m_EffInfoArray = new[] { Eff(0, 0), Eff(1, 100), Eff(9, 50), Eff(6, 100), Eff(0, 0), Eff(0, 200) },
				m_GreenRate = 1f, m_BlueRate = 1.2f, m_VioletRate = 1.5f, m_GoldenRate = 2f } },
			{ 2, new SetTable { m_ID = 2, m_PartCount = 3, m_EffInfoArray = new[] { Eff(0, 0), Eff(11, 100), Eff(4, 150), Eff(0, 0), Eff(0, 0), Eff(0, 0) },
				m_GreenRate = 1f, m_BlueRate = 1.2f, m_VioletRate = 1.5f, m_GoldenRate = 2f } },
		});
	}
}
