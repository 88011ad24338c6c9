/*
 * A serializable configuration row pairing an id with an integer value.
 */
using System;

[Serializable]
public class GlobaConfTable
{
	public int m_ID;
	public int m_Value;
}
