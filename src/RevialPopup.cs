using UnityEngine;
using System;

/// <summary>
/// The prestige (revive skill 7): the player starts again from level 1 with a hero at level 1 and no
/// gold, and gets the skill's revive value.
/// </summary>
public class RevialPopup : MonoBehaviour
{
	public GameObject m_ConfirmButtonGO;
	public GameObject m_CloseButtonGO;
	public UILabel m_RewardLabel;
	public Action OnRelive;
	private SkillInfo m_SkillInfo;

	void SetData(object data)
	{
		m_SkillInfo = data as SkillInfo;
	}

	void Start()
	{
		m_RewardLabel.text = "+" + m_SkillInfo.effectValue0;
		UIEventListener.Get(m_ConfirmButtonGO).onClick = _OnConfirm;
		UIEventListener.Get(m_CloseButtonGO).onClick = (go) => { GamePlayUI.Instance.ClosePopup(gameObject); };
	}

	private void _OnConfirm(GameObject button)
	{
		PlayerData player = PlayerData.Instance;
		ulong reward = (ulong)m_SkillInfo.effectValue0;
		// The Rebirth skill gains its level while the hero still has the level and gold it needs.
		if (null != OnRelive)
		{
			OnRelive();
		}
		player.mainHeroInfo.m_Level = 1;
		player.SpendResource(GlobalDefine.eResourceType.Gold, player.ownCoins);
		player.AddResource(GlobalDefine.eResourceType.Revial, reward, GlobalDefine.UmengStatistics.uNull);
		player.currentLevelID = 1;
		player.currentWaveIndex = 0;
		player.canChallengeBoss = false;
		player.challengedBoss = false;
		player.reliveCount++;
		Calculator.DoStatistics(false, GlobalDefine.Statistics.TotalPrestiges, 1);
		SingletonMonoBehaviour<ServerManager>.Instance.Post("/player/relive/", null, ServerManager.Hash("revial", (long)reward), true);

		EventDelegate.Execute(player.OnReLive);
		GamePlayUI.Instance.ClosePopup(gameObject);
	}
}
