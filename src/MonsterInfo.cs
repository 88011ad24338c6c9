using System;

/// <summary>
/// A monster to fight: m_Type is its table id (the opponent's player id in PVP) and m_ChallengeCD
/// the boss's time in seconds.
/// </summary>
[Serializable]
public class MonsterInfo
{
	public int m_Type;
	public int m_ChallengeCD;
	public ulong hp;
	public ulong dropCoin;
	public string name;
}
