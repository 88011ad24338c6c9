using UnityEngine;
using System;
using LitJson;

/// <summary>
/// The hero's skills 1-7 from the skill table with the player's levels (0 is locked), and the hero's
/// own level-ups.
/// </summary>
public class SkillLogic
{
	public const int MAX_SKILL_LEVEL = 10;
	private int[] m_SkillLevels = new int[8];

	public void Init(JsonData skills)
	{
		for (int i = 0; i < skills.Count && i + 1 < m_SkillLevels.Length; i++)
		{
			m_SkillLevels[i + 1] = (int)skills[i];
		}
	}

	private SkillTable _Table(int id)
	{
		return SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<SkillTable>((uint)id);
	}

	private int _Effect(SkillTable table, int level)
	{
		return level <= 0 ? 0 : table.m_EffectBase + table.m_EffectAdd * (level - 1);
	}

	public SkillInfo GetSkillInfoByID(int id)
	{
		SkillTable table = _Table(id);
		SkillInfo info = new SkillInfo();
		info.m_ID = id;
		info.m_Name = table.m_Name;
		info.m_Description = table.m_Description;
		info.m_Level = m_SkillLevels[id];
		info.m_UnlockLevel = table.m_UnlockLevel;
		info.m_UpCost = GetUpLevelCost(id, info.m_Level + 1);
		info.effectValue0 = _Effect(table, Mathf.Max(1, info.m_Level));
		return info;
	}

	/// <summary>
	/// The gold to reach the given level of a skill.
	/// </summary>
	public ulong GetUpLevelCost(int id, int level)
	{
		return _Table(id).m_BaseCost * (ulong)Mathf.Max(1, level);
	}

	public int GetEffIncrement(int id, int level)
	{
		SkillTable table = _Table(id);
		return _Effect(table, level + 1) - _Effect(table, level);
	}

	public int CheckSkillStatus(int id)
	{
		int level = m_SkillLevels[id];
		if (level >= MAX_SKILL_LEVEL)
		{
			return (int)PlayerData.eUnitorLevelUpStatus.MaxLevel;
		}
		if (PlayerData.Instance.mainHeroInfo.m_Level < _Table(id).m_UnlockLevel)
		{
			return (int)PlayerData.eUnitorLevelUpStatus.Unavailable;
		}
		if (PlayerData.Instance.ownCoins < GetUpLevelCost(id, level + 1))
		{
			return (int)PlayerData.eUnitorLevelUpStatus.NoMoney;
		}
		return level > 0 ? (int)PlayerData.eUnitorLevelUpStatus.CanLevelUp : (int)PlayerData.eUnitorLevelUpStatus.CanUnlock;
	}

	/// <summary>
	/// Raises a skill by amount levels for their gold; false when it is locked, at its top level or
	/// the gold is short.
	/// </summary>
	public bool SkillLevelUp(int id, int amount)
	{
		int status = CheckSkillStatus(id);
		if (status != (int)PlayerData.eUnitorLevelUpStatus.CanLevelUp && status != (int)PlayerData.eUnitorLevelUpStatus.CanUnlock)
		{
			return false;
		}
		int level = m_SkillLevels[id];
		amount = Mathf.Min(amount, MAX_SKILL_LEVEL - level);
		ulong cost = 0;
		for (int i = 1; i <= amount; i++)
		{
			cost += GetUpLevelCost(id, level + i);
		}
		if (!PlayerData.Instance.SpendResource(GlobalDefine.eResourceType.Gold, cost))
		{
			return false;
		}
		m_SkillLevels[id] = level + amount;
		SingletonMonoBehaviour<ServerManager>.Instance.Post("/upgrade/skill/", null, ServerManager.Hash("skill_id", id, "level", m_SkillLevels[id], "cost", (long)cost));
		return true;
	}

	/// <summary>
	/// The hero's row (id 0): raises the hero by amount levels for their gold; the callback gets the
	/// button once the server has the new level.
	/// </summary>
	public bool SkillLevelUp(int id, int amount, GameObject button, Action<GameObject> callback)
	{
		PlayerData player = PlayerData.Instance;
		UnitInfo hero = player.mainHeroInfo;
		if (!player.CheckCanLevelUpMore(hero.m_TypeID, amount))
		{
			return false;
		}
		ulong cost = player.GetUnitorLevelUpCost(hero.m_TypeID, hero.m_Level, true, amount);
		// The level is raised before the gold is taken, so the rows that redraw on the gold change
		// see the new level.
		hero.m_Level += amount;
		player.SpendResource(GlobalDefine.eResourceType.Gold, cost);
		Calculator.DoStatistics(false, GlobalDefine.Statistics.TotalPlayerHighestLevel, (ulong)hero.m_Level);
		SingletonMonoBehaviour<ServerManager>.Instance.Post("/upgrade/hero/", (data) => { callback(button); }, ServerManager.Hash("level", hero.m_Level, "cost", (long)cost));
		return true;
	}

	/// <summary>
	/// Beyond the hero's hit, each level of an unlocked thunder-chop skill gives a chance (its effect,
	/// in permille) that the tap strikes the monster a second time.
	/// </summary>
	public void OnTapScene(Vector3 pos)
	{
		MonsterUnitor monster = FightController.Instance.monster;
		if (null == monster)
		{
			return;
		}
		for (int id = 1; id < m_SkillLevels.Length; id++)
		{
			SkillTable table = _Table(id);
			if (null != table && m_SkillLevels[id] > 0 && table.m_EffectType == (int)GlobalDefine.eSkillEffectType.ThunderChop
				&& GameMathf.RandomOn(GameMathf.Permillage(_Effect(table, m_SkillLevels[id]))))
			{
				monster.BeAttack(FightController.Instance.mainHero.tabAttack, false, 0f);
			}
		}
	}
}
