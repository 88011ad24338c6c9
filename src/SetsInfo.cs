/*
 * Keeps an id and six buff entries, each created along with the object.
 */
using System;

[Serializable]
public class SetsInfo
{
	public int m_ID;
	public BuffInfo[] m_SetUpgradedBuffList = { new BuffInfo(), new BuffInfo(), new BuffInfo(), new BuffInfo(), new BuffInfo(), new BuffInfo() };
}
