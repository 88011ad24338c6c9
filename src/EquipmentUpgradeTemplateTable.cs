/*
 * A serializable table row: an id with a float buff addition and base cost.
 */
using System;

[Serializable]
public class EquipmentUpgradeTemplateTable
{
	public int m_ID;
	public float m_BuffAdd;
	public float m_CostBase;
}
