using System.Collections.Generic;

/// <summary>
/// The sum of the worn buffs for each buff type, in permille.
/// </summary>
public class BuffLogic
{
	private Dictionary<GlobalDefine.eBuffType, int> m_BuffValues = new Dictionary<GlobalDefine.eBuffType, int>();

	public void AddBuff(BuffInfo buff)
	{
		m_BuffValues[buff.m_BuffType] = GetBuffValue(buff.m_BuffType) + buff.m_Value;
	}

	public void RemoveBuff(BuffInfo buff)
	{
		m_BuffValues[buff.m_BuffType] = GetBuffValue(buff.m_BuffType) - buff.m_Value;
	}

	public int GetBuffValue(GlobalDefine.eBuffType type)
	{
		int value;
		return m_BuffValues.TryGetValue(type, out value) ? value : 0;
	}
}
