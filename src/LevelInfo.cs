/*
 * A serializable level description: backdrop and map names, its monsters and boss, and fog
 * settings.
 */
using System;

[Serializable]
public class LevelInfo
{
	public uint m_ID;
	public string m_BGName;
	public string m_MapName;
	public MonsterInfo[] m_MonsterInfoArray;
	public MonsterInfo m_MonsterInfoBoss;
	public float[] m_MapFogColor;
	public float m_MapFogEndDistance;
	public float m_MapFogDensity;
}
