using System;

/// <summary>
/// A type and value pair in a table row: a set's buff, or an achievement level's diamond reward
/// (m_Type) and threshold (m_Value).
/// </summary>
[Serializable]
public class EffInfo
{
	public int m_Type;
	public int m_Value;
}
