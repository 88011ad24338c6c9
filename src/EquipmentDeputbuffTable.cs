/*
 * A serializable table row holding an id and an integer rate.
 */
using System;

[Serializable]
public class EquipmentDeputbuffTable
{
	public int m_ID;
	public int m_Rate;
}
