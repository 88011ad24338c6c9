using UnityEngine;

/// <summary>
/// The worn items (body slots 0-5) and the bag (slots 6 on), by name; currentEquip is the selected
/// slot.
/// </summary>
public class EquipmentPanel : MonoBehaviour
{
	public EquipmentSlot[] m_BodySlots;
	public EquipmentSlot[] m_BagSlots;
	public GameObject m_NewItemSignGO;
	public EquipmentSlot currentEquip;

	void Start()
	{
		Refresh(false);
	}

	public void Refresh(bool ifShowWarn)
	{
		EquipmentLogic logic = PlayerData.Instance.m_EquipmentLogic;
		for (int i = 0; i < m_BodySlots.Length; i++)
		{
			m_BodySlots[i].SetItem(logic.m_EquipmentList.Find(x => x.m_BodyID == m_BodySlots[i].m_SlotNum));
		}
		for (int i = 0; i < m_BagSlots.Length; i++)
		{
			int bagIndex = m_BagSlots[i].m_SlotNum - 6;
			m_BagSlots[i].SetItem(bagIndex < logic.m_BagEquipmentList.Count ? logic.m_BagEquipmentList[bagIndex] : null);
		}
		m_NewItemSignGO.SetActive(ifShowWarn);
	}
}
