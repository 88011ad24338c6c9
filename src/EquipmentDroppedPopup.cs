using UnityEngine;

/// <summary>
/// Shows the item that dropped last; a click closes it.
/// </summary>
public class EquipmentDroppedPopup : MonoBehaviour
{
	public UILabel m_NameLabel;

	void Start()
	{
		EquipmentLogic logic = PlayerData.Instance.m_EquipmentLogic;
		logic.SetItemNameLabel(m_NameLabel, logic.m_LatestDroppedEquip);
		UIEventListener.Get(gameObject).onClick = (go) => { GamePlayUI.Instance.ClosePopup(gameObject); };
	}
}
