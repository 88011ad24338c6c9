using System;

[Serializable]
public class AchievementTable
{
	public int m_ID;
	public string m_Icon;
	public string m_Name;
	public string m_Variablename;
	public EffInfo[] m_RewardInfoArray;
}
