/*
 * A serializable buff row: description, base value, level modifier and discount.
 */
using System;

[Serializable]
public class ItemBuffTable
{
	public int m_ID;
	public string m_Description;
	public int m_BuffBaseValue;
	public float m_LevelModifiy;
	public int m_Discount;
}
