using System;

[Serializable]
public class BuffInfo
{
	public GlobalDefine.eBuffType m_BuffType;
	public int m_Value;
	public string m_Description;
	public int m_Data;
}
