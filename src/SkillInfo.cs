/*
 * Carries one skill's values as SkillLogic.GetSkillInfoByID fills them for display.
 */
using System;

[Serializable]
public class SkillInfo
{
	public int m_ID;
	public string m_Name;
	public string m_Description;
	public int m_Level;
	public int m_UnlockLevel;
	public ulong m_UpCost;
	public int effectValue0;
}
