/*
 * A serializable level row: monster and boss ids with their HP and coins, a challenge time, fog
 * settings and further numbers.
 */
using System;

[Serializable]
public class LevelTable
{
	public uint m_ID;
	public string m_BGName;
	public string m_MapName;
	public int[] m_MonsterIDArray;
	public int m_BossID;
	public ulong m_MonsterHP;
	public ulong m_BossHP;
	public ulong m_MonsterCoins;
	public ulong m_BossCoins;
	public int m_ChallengeCD;
	public float m_EqmUpgradeAddCost;
	public ulong m_Recycle;
	public float[] m_MapFogColor;
	public float m_MapFogEndDistance;
	public float m_MapFogDensity;
}
