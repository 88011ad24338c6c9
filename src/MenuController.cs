using UnityEngine;

/// <summary>
/// The top-left menu: opens the achievements and the gift panel, and shows badges while something
/// new waits.
/// </summary>
public class MenuController : MonoBehaviour
{
	public GameObject NewAchieveSign;
	public GameObject NewStuffSign;
	public GameObject m_AchievementButtonGO;
	public GameObject m_GiftButtonGO;

	void Start()
	{
		UIEventListener.Get(m_AchievementButtonGO).onClick = (go) => { GamePlayUI.Instance.showPopup<AchievementsPopup>("AchievementsPopup", null); };
		UIEventListener.Get(m_GiftButtonGO).onClick = (go) => { GamePlayUI.Instance.showPopup<GiftPanel>("GiftPanel", null); };
	}

	void OnEnable()
	{
		CheckNewStuff();
	}

	public void CheckNewStuff()
	{
		bool newAchievement = false;
		for (int i = 0; i < (int)GlobalDefine.Statistics.TotalMax && !newAchievement; i++)
		{
			newAchievement = GamePlayUI.Instance.SetNewAchievementSign(i);
		}
		NewAchieveSign.SetActive(newAchievement);
		NewStuffSign.SetActive(newAchievement);
	}
}
