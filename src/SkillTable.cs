/*
 * SkillLogic reads a skill's effect as m_EffectBase plus m_EffectAdd per level above 1, and its
 * cost as m_BaseCost times the level.
 */
using System;

[Serializable]
public class SkillTable
{
	public int m_ID;
	public string m_Name;
	public string m_Description;
	public int m_UnlockLevel;
	public ulong m_BaseCost;
	public int m_EffectType;
	public int m_EffectBase;
	public int m_EffectAdd;
}
