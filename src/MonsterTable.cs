/*
 * A serializable monster row pairing a table id with a name.
 */
using System;

[Serializable]
public class MonsterTable
{
	public int m_ID;
	public string m_Name;
}
