using System;

/// <summary>
/// A hero or partner on the field; its attack follows its level and the player's buffs.
/// </summary>
[Serializable]
public class UnitInfo
{
	public int m_TypeID;
	public int m_Level = 1;
	public int[] m_SkillArray = new int[0];
	public float m_AtkInterval;
	public int m_BulletID;
	public float m_FireTime;
	public int m_SpirtValue = 1;

	public ulong attackPower
	{
		get
		{
			return PlayerData.Instance.GetUnitAttack(this);
		}
	}
}
