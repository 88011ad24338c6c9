using System;

/// <summary>
/// One equipment item: its table entry, where it is kept on the server, and its five buffs as
/// dropped (base) and as upgraded.
/// </summary>
[Serializable]
public class EquipInfo
{
	public int m_ID;
	public int m_ServerID;
	public int m_BodyID;
	public int m_SetID;
	public string m_Name;
	public string m_SpriteName;
	public int m_Level;
	public int m_Quality;
	public int m_DropLevel;
	public ulong m_RevialTotalCost;
	public BuffInfo[] m_BaseBuffList = { new BuffInfo(), new BuffInfo(), new BuffInfo(), new BuffInfo(), new BuffInfo() };
	public BuffInfo[] m_UpgradedBuffList = { new BuffInfo(), new BuffInfo(), new BuffInfo(), new BuffInfo(), new BuffInfo() };
}
