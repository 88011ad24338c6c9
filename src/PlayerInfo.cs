using System;

/// <summary>
/// Another player met in PVP: their hero's level and attack give their strength.
/// </summary>
[Serializable]
public class PlayerInfo
{
	public int m_PlayerID;
	public string m_Name;
	public int m_HeroLevel;
	public ulong m_TapAttack;
}
