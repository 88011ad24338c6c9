using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's prefabs, effects and atlases, and what is built from the tables with them: levels and
/// dropped items.
/// </summary>
public class ConfManager : SingletonMonoBehaviour<ConfManager>
{
	public List<Unitor> m_HeroList = new List<Unitor>();
	public List<UIAtlas> m_AtlasList = new List<UIAtlas>();
	public GameObject m_TopLeftMenuGO;
	public int m_LuckType;

	public GameObject m_ShadowPrefabGO;
	public GameObject m_EffectSpwanPrefabGO;
	public GameObject m_EffectSleepPrefabGO;
	public GameObject m_EffectCompanionLeaveSceneGO;
	public GameObject m_EffectPlayerPrestageGO;
	public GameObject m_EffectCompanionUpgradeGO;
	public GameObject m_EffectDiamondDisappearGO;
	public GameObject m_EffectLabelPrefabGO;
	public GameObject m_EffectPVPRewardPrefabGO;
	public GameObject m_ZiplinNChestGO;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public T Clone<T>(GameObject prefab, Transform parent) where T : Component
	{
		if (null == prefab)
		{
			return null;
		}
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = prefab.transform.localScale;
		return go.GetComponent<T>();
	}

	public T Clone<T>(string resourcePath, Transform parent) where T : Component
	{
		return Clone<T>(Resources.Load(resourcePath) as GameObject, parent);
	}

	/// <summary>
	/// The level with its normal monsters and boss from the tables, or null for an unknown level.
	/// </summary>
	public LevelInfo GetLevelInfoByID(uint levelID)
	{
		LevelTable table = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<LevelTable>(levelID);
		if (null == table)
		{
			return null;
		}
		LevelInfo info = new LevelInfo();
		info.m_ID = table.m_ID;
		info.m_BGName = table.m_BGName;
		info.m_MapName = table.m_MapName;
		info.m_MapFogColor = table.m_MapFogColor;
		info.m_MapFogEndDistance = table.m_MapFogEndDistance;
		info.m_MapFogDensity = table.m_MapFogDensity;
		info.m_MonsterInfoArray = new MonsterInfo[table.m_MonsterIDArray.Length];
		for (int i = 0; i < table.m_MonsterIDArray.Length; i++)
		{
			info.m_MonsterInfoArray[i] = _CreateMonsterInfo(table.m_MonsterIDArray[i], table.m_MonsterHP, table.m_MonsterCoins, 0);
		}
		info.m_MonsterInfoBoss = _CreateMonsterInfo(table.m_BossID, table.m_BossHP, table.m_BossCoins, table.m_ChallengeCD);
		return info;
	}

	private MonsterInfo _CreateMonsterInfo(int type, ulong hp, ulong coins, int challengeCD)
	{
		MonsterInfo info = new MonsterInfo();
		info.m_Type = type;
		info.name = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<MonsterTable>((uint)type).m_Name;
		info.hp = hp;
		info.dropCoin = coins;
		info.m_ChallengeCD = challengeCD;
		return info;
	}

	/// <summary>
	/// A random item of the equipment table; a gamble and a higher m_LuckType make a better quality
	/// (1 green to 4 golden) likelier.
	/// </summary>
	public EquipInfo GenerateLevelDropItem(bool gamble)
	{
		List<uint> ids = new List<uint>(SingletonMonoBehaviour<TablesManager>.Instance.GetTable<EquipmentsTable>().Keys);
		EquipInfo info = SingletonMonoBehaviour<TablesManager>.Instance.GetEquipInfoByID(ids[Random.Range(0, ids.Count)]);
		int roll = Random.Range(0, 100) + m_LuckType * 10 + (gamble ? 20 : 0);
		info.m_Quality = roll >= 95 ? 4 : roll >= 80 ? 3 : roll >= 50 ? 2 : 1;
		return info;
	}

	public void PlayTapButtonSound(int type)
	{
		AudioManager.Instance.PlayAudio(type == 0 ? GlobalDefine.AudioType.TapButton1 : GlobalDefine.AudioType.TapButton2);
	}

	public void DisplayErrorCode(int errorCode)
	{
		if (0 != errorCode)
		{
			ZMDebug.Log("error code: " + errorCode);
		}
	}
}
