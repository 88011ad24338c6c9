using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Loads every game table from the streaming assets on Awake; each table is a file named after its
/// row class.
/// </summary>
public class TablesManager : SingletonMonoBehaviour<TablesManager>
{
	private Dictionary<Type, object> m_Tables = new Dictionary<Type, object>();

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		_Load<EventsTable>();
		_Load<AchievementTable>();
		_Load<LevelTable>();
		_Load<MonsterTable>();
		_Load<HeroTable>();
		_Load<SkillTable>();
		_Load<EquipmentsTable>();
		_Load<ItemBuffTable>();
		_Load<EquipmentDeputbuffTable>();
		_Load<EquipmentUpgradeTemplateTable>();
		_Load<GlobaConfTable>();
		_Load<SetTable>();
	}

	private void _Load<T>()
	{
		m_Tables[typeof(T)] = FileHelper.Deserialize<T>(typeof(T).Name);
	}

	public Dictionary<uint, T> GetTable<T>()
	{
		object table;
		if (m_Tables.TryGetValue(typeof(T), out table) && null != table)
		{
			return (Dictionary<uint, T>)table;
		}
		return new Dictionary<uint, T>();
	}

	/// <summary>
	/// The row with this id, or null when the table has none.
	/// </summary>
	public T GetTableByID<T>(uint id) where T : class
	{
		T row;
		return GetTable<T>().TryGetValue(id, out row) ? row : null;
	}

	public Dictionary<uint, EventsTable> GetEventsTableDictionary()
	{
		return GetTable<EventsTable>();
	}

	public Dictionary<uint, EquipmentDeputbuffTable> GetEquipmentDeputbuffTableDictionary()
	{
		return GetTable<EquipmentDeputbuffTable>();
	}

	/// <summary>
	/// A new EquipInfo on each call, so the caller may change it; null for an unknown id.
	/// </summary>
	public EquipInfo GetEquipInfoByID(uint id)
	{
		EquipmentsTable row = GetTableByID<EquipmentsTable>(id);
		if (null == row)
		{
			return null;
		}
		EquipInfo info = new EquipInfo();
		info.m_ID = row.m_ID;
		info.m_Name = row.m_Name;
		info.m_SpriteName = row.m_SpriteName;
		info.m_BodyID = row.m_BodyID;
		info.m_SetID = row.m_SetID;
		return info;
	}

	public SetsInfo GetSetsInfoByID(uint id)
	{
		SetsInfo info = new SetsInfo();
		info.m_ID = (int)id;
		return info;
	}
}
