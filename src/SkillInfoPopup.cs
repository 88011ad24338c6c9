using UnityEngine;

/// <summary>
/// Shows the skill of SkillID; a click anywhere closes it.
/// </summary>
public class SkillInfoPopup : MonoBehaviour
{
	public int SkillID;
	public UILabel m_NameLabel;
	public UILabel m_DescriptionLabel;

	void Start()
	{
		SkillInfo info = PlayerData.Instance.m_SkillLogic.GetSkillInfoByID(SkillID);
		m_NameLabel.text = info.m_Name + " Lv." + info.m_Level;
		m_DescriptionLabel.text = string.Format(info.m_Description, info.effectValue0);
		UIEventListener.Get(gameObject).onClick = (go) => { Destroy(gameObject); };
	}
}
