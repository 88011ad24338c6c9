/*
 * One serializable row: an id, a part count, effects and four float rates.
 */
using System;

[Serializable]
public class SetTable
{
	public int m_ID;
	public int m_PartCount;
	public EffInfo[] m_EffInfoArray;
	public float m_GreenRate;
	public float m_BlueRate;
	public float m_VioletRate;
	public float m_GoldenRate;
}
