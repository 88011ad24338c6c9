/*
 * Holds the signed-in player's state across scene loads; InitData fills it from the login reply.
 * Resources sit in a private dictionary that only InitData, AddResource and SpendResource write.
 * Each add or spend recomputes a checksum and raises OnResourceUpdate, and IsAccountValid compares
 * the stored checksum with a fresh one. Unit attacks and level-up costs come from HeroTable rows
 * scaled by BuffLogic values. SaveProgress moves the wave and level on, and Clear drops the
 * listeners the Game scene registered.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The signed-in player: resources, progress, hero and partners, and the logic objects that work on
/// them. Filled from the login reply; kept across scenes.
/// </summary>
public class PlayerData : SingletonMonoBehaviour<PlayerData>
{
	/// <summary>
	/// CheckUnitorStatus returns these as ints, 0 to 4 in declaration order.
	/// </summary>
	public enum eUnitorLevelUpStatus
	{
		Unavailable = 0,
		CanLevelUp,
		CanUnlock,
		NoMoney,
		MaxLevel,
	}

	/// <summary>
	/// HeroTable id of the main hero; attack and cost code compares type ids against it to tell the
	/// hero from partners.
	/// </summary>
	public const int HERO_TYPE_ID = 50000;
	/// <summary>
	/// Level cap checked by CheckUnitorStatus and CheckCanLevelUpMore.
	/// </summary>
	public const int MAX_HERO_LEVEL = 999;

	/// <summary>
	/// Static flag set in Awake and cleared in OnDestroy.
	/// </summary>
	public static bool m_IsCreated = false;

	/// <summary>
	/// NGUI EventDelegate lists; OnResourceUpdate runs with the changed type on each add or spend,
	/// and Clear empties all three.
	/// </summary>
	public List<EventDelegate> OnResourceUpdate = new List<EventDelegate>();
	public List<EventDelegate> OnReArrageHero = new List<EventDelegate>();
	public List<EventDelegate> OnReLive = new List<EventDelegate>();

	public string m_PlayerName;
	public uint currentLevelID = 1;
	public int currentWaveIndex;
	public bool canChallengeBoss;
	public bool challengedBoss;
	public int reliveCount;
	public int m_BackPackCapacity;
	public int m_card_level;
	public int card1_count;
	public int card2_count;
	public int card3_count;
	public int m_ZiplinDaylyShowTimeCount;
	public GlobalDefine.VSMode vsMode = GlobalDefine.VSMode.PVE;

	public UnitInfo mainHeroInfo;
	private List<UnitInfo> m_PartnerList = new List<UnitInfo>();

	public SkillLogic m_SkillLogic = new SkillLogic();
	public BuffLogic m_BuffLogic = new BuffLogic();
	public PVPLogic m_PVPLogic = new PVPLogic();
	public EquipmentLogic m_EquipmentLogic = new EquipmentLogic();
	private EventsLogic m_EventsLogic = new EventsLogic();

	/// <summary>
	/// Types missing from this dictionary read as 0 through GetResourceNum.
	/// </summary>
	private Dictionary<GlobalDefine.eResourceType, ulong> m_Resources = new Dictionary<GlobalDefine.eResourceType, ulong>();
	/// <summary>
	/// Checksum as of the last change made through this class; IsAccountValid compares it with a
	/// freshly computed one.
	/// </summary>
	private ulong m_ResourceCheckSum;

	public ulong ownCoins { get { return GetResourceNum(GlobalDefine.eResourceType.Gold); } }
	public ulong m_Gems { get { return GetResourceNum(GlobalDefine.eResourceType.Diamond); } }
	public ulong revialValue { get { return GetResourceNum(GlobalDefine.eResourceType.Revial); } }

	void Awake()
	{
		m_IsCreated = true;
		// Keeps this object and its logic objects alive through scene loads, including the one
		// BackLogin starts.
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		m_IsCreated = false;
	}

	void Update()
	{
		// Advances m_EventsLogic once per frame.
		m_EventsLogic.Update();
	}

	public static void BackLogin()
	{
		Application.LoadLevel("Welcome");
	}

	/// <summary>
	/// Takes the login reply's data: everything the player owns and where they are.
	/// </summary>
	public void InitData(JsonData data)
	{
		m_PlayerName = data["name"].ToString();
		// Each eResourceType gets an entry: the key is the type's int value as a string, a value
		// is parsed as ulong from its text, and a type missing from the reply becomes 0.
		foreach (GlobalDefine.eResourceType type in Enum.GetValues(typeof(GlobalDefine.eResourceType)))
		{
			string key = ((int)type).ToString();
			m_Resources[type] = data["resources"].Keys.Contains(key) ? ulong.Parse(data["resources"][key].ToString()) : 0;
		}
		currentLevelID = uint.Parse(data["level"].ToString());
		currentWaveIndex = (int)data["wave"];
		// Wave 10 or more unlocks the boss, the same rule SaveProgress keeps.
		canChallengeBoss = currentWaveIndex >= 10;
		challengedBoss = false;
		reliveCount = (int)data["relive_count"];
		m_BackPackCapacity = (int)data["back_pack_capacity"];
		m_card_level = (int)data["card_level"];
		card1_count = (int)data["card1_count"];
		card2_count = (int)data["card2_count"];
		card3_count = (int)data["card3_count"];
		m_ZiplinDaylyShowTimeCount = (int)data["ziplin_count"];

		mainHeroInfo = _CreateUnitInfo(HERO_TYPE_ID, (int)data["hero_level"]);
		// Partners follow the reply's order and replace those from any earlier login.
		m_PartnerList.Clear();
		for (int i = 0; i < data["partners"].Count; i++)
		{
			m_PartnerList.Add(_CreateUnitInfo((int)data["partners"][i]["type_id"], (int)data["partners"][i]["level"]));
		}
		// Each logic object is built anew, so state from an earlier login does not carry over.
		m_SkillLogic = new SkillLogic();
		m_SkillLogic.Init(data["skills"]);

		// statistics and achievements each need at least TotalMax entries, since both are read by
		// index up to that count.
		for (int i = 0; i < (int)GlobalDefine.Statistics.TotalMax; i++)
		{
			Calculator.m_Statistics[i] = ulong.Parse(data["statistics"][i].ToString());
			Calculator.m_AchievementProgress[i] = (int)data["achievements"][i];
		}

		m_BuffLogic = new BuffLogic();
		m_EquipmentLogic = new EquipmentLogic();
		m_EquipmentLogic.Init(data["equipment"]);
		m_EventsLogic = new EventsLogic();
		m_EventsLogic.Init(data);
		// Taken last, after every resource is loaded, so IsAccountValid starts out true.
		m_ResourceCheckSum = _ResourceCheckSum();
	}

	/// <summary>
	/// Copies the row's skills, attack interval, bullet id, fire time and m_SpirtValue onto a new
	/// UnitInfo with the given id and level.
	/// </summary>
	private UnitInfo _CreateUnitInfo(int typeID, int level)
	{
		HeroTable table = _UnitTable(typeID);
		UnitInfo info = new UnitInfo();
		info.m_TypeID = typeID;
		info.m_Level = level;
		info.m_SkillArray = table.m_SkillArray;
		info.m_AtkInterval = table.m_AtkInterval;
		info.m_BulletID = table.m_BulletID;
		info.m_FireTime = table.m_FireTime;
		info.m_SpirtValue = table.m_SpirtValue;
		return info;
	}

	private HeroTable _UnitTable(int typeID)
	{
		return SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<HeroTable>((uint)typeID);
	}

	public ulong GetResourceNum(GlobalDefine.eResourceType type)
	{
		ulong num;
		// A missing type reads as 0 instead of throwing.
		return m_Resources.TryGetValue(type, out num) ? num : 0;
	}

	public void AddResource(GlobalDefine.eResourceType type, ulong num, GlobalDefine.UmengStatistics umeng)
	{
		m_Resources[type] = GetResourceNum(type) + num;
		// Gold, revial and honor also add to their lifetime statistics; other types only change
		// the balance.
		if (type == GlobalDefine.eResourceType.Gold)
		{
			Calculator.DoStatistics(false, GlobalDefine.Statistics.TotalGold, num);
		}
		else if (type == GlobalDefine.eResourceType.Revial)
		{
			Calculator.DoStatistics(false, GlobalDefine.Statistics.TotalRevials, num);
		}
		else if (type == GlobalDefine.eResourceType.Honor)
		{
			Calculator.DoStatistics(false, GlobalDefine.Statistics.TotalHonor, num);
		}
		// num is cast to int for the Umeng statistics call, which is skipped for uNull.
		if (umeng != GlobalDefine.UmengStatistics.uNull)
		{
			Calculator.UmengDoStatistics(umeng, (int)num);
		}
		// The checksum is updated before listeners run, so a listener that checks validity sees
		// the new sum.
		_OnResourceChanged(type);
	}

	public void AddCoins(ulong num)
	{
		AddResource(GlobalDefine.eResourceType.Gold, num, GlobalDefine.UmengStatistics.uNull);
	}

	/// <summary>
	/// Takes num of a resource; false, and nothing taken, when the player has less.
	/// </summary>
	public bool SpendResource(GlobalDefine.eResourceType type, ulong num)
	{
		// Checked first so the ulong subtraction below cannot go under zero; a failed spend
		// changes nothing and raises no event.
		if (GetResourceNum(type) < num)
		{
			return false;
		}
		m_Resources[type] = GetResourceNum(type) - num;
		_OnResourceChanged(type);
		return true;
	}

	private void _OnResourceChanged(GlobalDefine.eResourceType type)
	{
		m_ResourceCheckSum = _ResourceCheckSum();
		EventDelegate.Execute(OnResourceUpdate, type);
	}

	private ulong _ResourceCheckSum()
	{
		// Folds entries in the dictionary's enumeration order as sum*31 + key*7 + value from 17;
		// one entry with key 0 and value 5 gives 17*31 + 0 + 5 = 532.
		ulong sum = 17;
		foreach (KeyValuePair<GlobalDefine.eResourceType, ulong> kv in m_Resources)
		{
			sum = sum * 31 + (ulong)kv.Key * 7 + kv.Value;
		}
		return sum;
	}

	/// <summary>
	/// Whether the resources are still as the game's own changes left them.
	/// </summary>
	public bool IsAccountValid()
	{
		return m_ResourceCheckSum == _ResourceCheckSum();
	}

	public void AccountCheck()
	{
		if (!IsAccountValid())
		{
			// On a mismatch, an OK-only dialog appears and its OK returns to the Welcome scene.
			GamePlayUI.Instance.showDialog(true, "Account check failed", () => { BackLogin(); });
		}
	}

	public void SynchronizeStatistics(bool showLoading)
	{
		// Sends every Calculator statistic as a JSON array, cast to long for LitJson, with no
		// reply callback.
		JsonData statistics = new JsonData();
		statistics.SetJsonType(JsonType.Array);
		foreach (ulong value in Calculator.m_Statistics)
		{
			statistics.Add((long)value);
		}
		SingletonMonoBehaviour<ServerManager>.Instance.Post("/statistics/sync/", null, ServerManager.Hash("statistics", statistics), showLoading);
	}

	public int[] GetFightingHeroes()
	{
		List<int> ids = new List<int>();
		// The hero comes first, then partners in list order.
		ids.Add(mainHeroInfo.m_TypeID);
		m_PartnerList.ForEach(x => ids.Add(x.m_TypeID));
		return ids.ToArray();
	}

	public UnitInfo GetUnitInfoByID(int typeID)
	{
		if (typeID == mainHeroInfo.m_TypeID)
		{
			return mainHeroInfo;
		}
		// Null when neither the hero nor any partner has the id.
		return m_PartnerList.Find(x => x.m_TypeID == typeID);
	}

	/// <summary>
	/// A unit's hit: its base attack times its level, raised by the buffs that apply to it.
	/// </summary>
	public ulong GetUnitAttack(UnitInfo unit)
	{
		bool isHero = HERO_TYPE_ID == unit.m_TypeID;
		// Base attack times level, e.g. base 10 at level 5 gives 50; if the summed buffs'
		// Permillage is 0.3 this becomes 65, and the factor is clamped at 0 so large negative
		// buffs give 0.
		ulong attack = _UnitTable(unit.m_TypeID).m_BaseAtk * (ulong)unit.m_Level;
		int buff = m_BuffLogic.GetBuffValue(GlobalDefine.eBuffType.AllDPSRate);
		if (isHero)
		{
			buff += m_BuffLogic.GetBuffValue(GlobalDefine.eBuffType.TapAtkRate) + m_BuffLogic.GetBuffValue(GlobalDefine.eBuffType.HeroDPSRate);
		}
		else
		{
			buff += m_BuffLogic.GetBuffValue(GlobalDefine.eBuffType.PartnerSelfDPSRate) + m_BuffLogic.GetBuffValue(GlobalDefine.eBuffType.PartnerALLDPSRate);
		}
		return (ulong)(attack * Mathf.Max(0f, 1f + GameMathf.Permillage(buff)));
	}

	/// <summary>
	/// The hero's base damage at a level, or with isHero false the partners' together.
	/// </summary>
	public ulong GetUnitorBaseDPS(int level, bool isHero)
	{
		ulong baseAtk = 0;
		if (isHero)
		{
			baseAtk = _UnitTable(HERO_TYPE_ID).m_BaseAtk;
		}
		else
		{
			// Partners' base attacks are summed before scaling, e.g. bases 3 and 4 at level 2 give
			// 14; a negative level counts as 0.
			m_PartnerList.ForEach(x => baseAtk += _UnitTable(x.m_TypeID).m_BaseAtk);
		}
		return baseAtk * (ulong)Mathf.Max(0, level);
	}

	public ulong GetUnitorAtkIncrement(int level, bool isHero)
	{
		// With the linear base this is one level's base attack for level 1 and above, and 0 for
		// level 0.
		return GetUnitorBaseDPS(level, isHero) - GetUnitorBaseDPS(level - 1, isHero);
	}

	/// <summary>
	/// The gold for count levels from level: each level costs 7% more than the one before, less the
	/// level-up discount buff.
	/// </summary>
	public ulong GetUnitorLevelUpCost(int typeID, int level, bool isHero, int count = 1)
	{
		double cost = 0;
		for (int i = 0; i < count; i++)
		{
			// Level l costs ceil(base * 1.07^(l-1)), summed over count levels; base 10 from level
			// 1 with count 2 gives 10 + ceil(10.7) = 21.
			cost += Math.Ceiling(_UnitTable(typeID).m_BaseCost * Math.Pow(1.07, level + i - 1));
		}
		float discount = GameMathf.Permillage(m_BuffLogic.GetBuffValue(GlobalDefine.eBuffType.LevelUpCostDownRate));
		// The discount factor is clamped to 0..1 and the total rounded up.
		return (ulong)Math.Ceiling(cost * Mathf.Clamp01(1f - discount));
	}

	public int CheckUnitorStatus(int typeID)
	{
		UnitInfo unit = GetUnitInfoByID(typeID);
		if (null == unit)
		{
			// A type the player does not own is Unavailable; below the cap the result depends only
			// on whether one level is affordable.
			return (int)eUnitorLevelUpStatus.Unavailable;
		}
		if (unit.m_Level >= MAX_HERO_LEVEL)
		{
			return (int)eUnitorLevelUpStatus.MaxLevel;
		}
		return CheckCanLevelUpMore(typeID, 1) ? (int)eUnitorLevelUpStatus.CanLevelUp : (int)eUnitorLevelUpStatus.NoMoney;
	}

	public bool CheckCanLevelUpMore(int typeID, int levels)
	{
		UnitInfo unit = GetUnitInfoByID(typeID);
		// True only when the unit exists, stays within the cap after the extra levels, and
		// ownCoins covers their summed cost.
		return null != unit && unit.m_Level + levels <= MAX_HERO_LEVEL
			&& GetUnitorLevelUpCost(typeID, unit.m_Level, HERO_TYPE_ID == typeID, levels) <= ownCoins;
	}

	public LevelInfo GetCurrentLevelInfo()
	{
		return SingletonMonoBehaviour<ConfManager>.Instance.GetLevelInfoByID(currentLevelID);
	}

	/// <summary>
	/// A kill moves the wave on up to 10, where the boss can be challenged; a beaten boss opens the
	/// next level at wave 0.
	/// </summary>
	public void SaveProgress(bool bossBeaten)
	{
		// A beaten boss resets the wave and challengedBoss for the next level.
		if (bossBeaten)
		{
			currentLevelID++;
			currentWaveIndex = 0;
			challengedBoss = false;
		}
		else
		{
			// Wave 9 plus a kill gives 10 and opens the boss; further kills keep it at 10.
			currentWaveIndex = Mathf.Min(10, currentWaveIndex + 1);
		}
		canChallengeBoss = currentWaveIndex >= 10;
	}

	public void SetVsMode(GlobalDefine.VSMode mode, bool refreshUI)
	{
		vsMode = mode;
		// Entering PVP zeroes the crit counter; returning to PVE with refreshUI shows the top-left
		// menu and loot list again.
		if (mode == GlobalDefine.VSMode.PVP)
		{
			Calculator.m_CritalTimes = 0;
		}
		else if (refreshUI)
		{
			SingletonMonoBehaviour<ConfManager>.Instance.m_TopLeftMenuGO.SetActive(true);
			GamePlayUI.Instance.SceneLootList.SetActive(true);
		}
	}

	/// <summary>
	/// The opponent as a boss: as much HP as a hundred of their taps, and 30 seconds to beat it.
	/// </summary>
	public MonsterInfo CreatePVPMonster(PlayerInfo info)
	{
		MonsterInfo monster = new MonsterInfo();
		monster.m_Type = info.m_PlayerID;
		monster.name = info.m_Name;
		// Opponent tap attack 250 gives 25000 HP.
		monster.hp = info.m_TapAttack * 100;
		monster.m_ChallengeCD = 30;
		return monster;
	}

	/// <summary>
	/// Forgets what the Game scene registered, once that scene is gone.
	/// </summary>
	public void Clear()
	{
		OnResourceUpdate.Clear();
		OnReArrageHero.Clear();
		OnReLive.Clear();
		// The mode goes back to PVE as well.
		vsMode = GlobalDefine.VSMode.PVE;
	}
}
