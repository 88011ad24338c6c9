/*
 * A serializable equipment row: name, sprite name, body id, set id and effect type.
 */
using System;

[Serializable]
public class EquipmentsTable
{
	public int m_ID;
	public string m_Name;
	public string m_SpriteName;
	public int m_BodyID;
	public int m_SetID;
	public int m_EffectType;
}
