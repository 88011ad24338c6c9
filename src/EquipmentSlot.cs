using UnityEngine;

/// <summary>
/// One slot of the equipment panel. A first click selects it; a click on the selected slot puts a
/// bag item on, or takes a worn item off into the bag.
/// </summary>
public class EquipmentSlot : MonoBehaviour
{
	public int m_SlotNum;
	public UILabel m_NameLabel;
	public EquipmentPanel m_Panel;
	public bool selected;
	public EquipInfo m_EquipInfo;

	void Start()
	{
		UIEventListener.Get(gameObject).onClick = _OnClick;
	}

	public void SetItem(EquipInfo info)
	{
		m_EquipInfo = info;
		if (null == info)
		{
			m_NameLabel.text = string.Empty;
		}
		else
		{
			PlayerData.Instance.m_EquipmentLogic.SetItemNameLabel(m_NameLabel, info);
		}
	}

	private void _OnClick(GameObject go)
	{
		if (null == m_EquipInfo)
		{
			return;
		}
		if (!selected)
		{
			if (null != m_Panel.currentEquip)
			{
				m_Panel.currentEquip.selected = false;
			}
			m_Panel.currentEquip = this;
			selected = true;
			return;
		}
		PlayerData.Instance.m_EquipmentLogic.SwitchItemsFromPool(m_EquipInfo, m_SlotNum);
		selected = false;
		m_Panel.Refresh(false);
	}
}
