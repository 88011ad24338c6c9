using System;

/// <summary>
/// The hero (50000) and the partners: cost and attack at level 1, and how they attack.
/// </summary>
[Serializable]
public class HeroTable
{
	public int m_ID;
	public string m_Name;
	public ulong m_BaseCost;
	public ulong m_BaseAtk;
	public float m_AtkInterval;
	public int m_BulletID;
	public float m_FireTime;
	public int m_SpirtValue;
	public int[] m_SkillArray;
}
