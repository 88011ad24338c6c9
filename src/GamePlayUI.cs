/*
 * Drives the Game scene's interface. Start wires the buttons, subscribes to
 * PlayerData.OnResourceUpdate and asks the server for the mail list. Update shows the boss or
 * abandon button from the fight state and sends a pending equipment switch to the server once
 * switchCountDown is more than a second old. Popups are made from Resources prefabs under
 * popupContainer and closed by destroying them. The dialog, the face-screen text and the tips are
 * timed with coroutines on this component, and tap timing feeds the combo count.
 */
using UnityEngine;
using System;
using System.Collections;
using LitJson;

/// <summary>
/// The Game scene's interface: resource labels, popups, dialogs and tips, the boss buttons, the tap
/// combo, the mail button and the equipment panel.
/// </summary>
public class GamePlayUI : SingletonMonoBehaviour<GamePlayUI>
{
	/// <summary>
	/// Resources folder prefix that showPopup puts before a popup's name.
	/// </summary>
	private const string POPUP_PATH = "Prefabs/UI/";

	public MailManager mMailManager;
	public GameObject mMailButtonGO;
	public Transform popupContainer;
	public GameObject beginChallenge;
	public GameObject challengeFail;
	public GameObject SceneLootList;
	public UILabel DiamondCountLabel;
	public UILabel revialCountLabel;
	public UILabel coinsLabel;
	public UILabel allCoinsLabel;
	public UILabel PotionCountLabel;
	public UILabel m_LevelLabel;
	public UILabel m_DpsLabel;
	public UILabel m_FaceScreenLabel;
	public UILabel m_ZiplinRewardLabel;
	public GameObject m_DialogGO;
	public UILabel m_DialogLabel;
	public GameObject m_DialogOkButtonGO;
	public GameObject m_DialogCancelButtonGO;
	public GameObject m_AbilityHintGO;
	public GameObject m_BossButtonGO;
	public GameObject m_AbandonButtonGO;
	public GameObject m_BrokenBgPrefabGO;
	public EquipmentPanel epScript;

	/// <summary>
	/// Runtime-only values, kept out of the inspector and scene data.
	/// </summary>
	[NonSerialized]
	public int coinCount;
	[NonSerialized]
	public int showTapCount;
	/// <summary>
	/// Update treats this as a timestamp: the pending switch goes out once Time.time passes it by
	/// more than a second.
	/// </summary>
	[NonSerialized]
	public float switchCountDown;
	/// <summary>
	/// Time.time of the last tap; onTap restarts the combo when the next tap comes more than a
	/// second later.
	/// </summary>
	private float m_LastTapTime;
	/// <summary>
	/// Callback for the open dialog, replaced by each showDialog call.
	/// </summary>
	private Action m_DialogOk;

	/// <summary>
	/// Reads and writes the ability hint object's active state, so the value always matches what is
	/// on screen.
	/// </summary>
	public bool abilityCanUp
	{
		get { return m_AbilityHintGO.activeSelf; }
		set { m_AbilityHintGO.SetActive(value); }
	}

	void Start()
	{
		// Shows the shared top-left menu while this scene runs; OnDestroy hides it again.
		SingletonMonoBehaviour<ConfManager>.Instance.m_TopLeftMenuGO.SetActive(true);
		EventDelegate.Add(PlayerData.Instance.OnResourceUpdate, _OnResourceUpdate);
		// One manual call fills the labels before any resource changes; _OnResourceUpdate redraws
		// every label whatever type it gets, so Gold only triggers it.
		_OnResourceUpdate(GlobalDefine.eResourceType.Gold);

		UIEventListener.Get(m_BossButtonGO).onClick = onBeatBossHandler;
		UIEventListener.Get(m_AbandonButtonGO).onClick = (go) => { FightController.Instance.AbandonChallenge(); };
		UIEventListener.Get(m_DialogOkButtonGO).onClick = _OnDialogOk;
		UIEventListener.Get(m_DialogCancelButtonGO).onClick = (go) => { m_DialogGO.SetActive(false); };
		UIEventListener.Get(mMailButtonGO).onClick = _OnMailButton;
		// Stays hidden until the mail list reply holds at least one mail.
		mMailButtonGO.SetActive(false);
		SingletonMonoBehaviour<ServerManager>.Instance.Post("/mail/list/", _OnMailList);
	}

	void OnDestroy()
	{
		// The null check covers ConfManager's instance already being gone when this scene unloads.
		if (null != SingletonMonoBehaviour<ConfManager>.Instance)
		{
			SingletonMonoBehaviour<ConfManager>.Instance.m_TopLeftMenuGO.SetActive(false);
		}
	}

	void Update()
	{
		MonsterUnitor monster = FightController.Instance.monster;
		bool pve = PlayerData.Instance.vsMode == GlobalDefine.VSMode.PVE;
		// The boss button shows only in PVE, with the boss unlocked and a regular monster up; the
		// abandon button shows only while a boss is up in PVE.
		m_BossButtonGO.SetActive(pve && PlayerData.Instance.canChallengeBoss && null != monster && !monster.m_IsBoss);
		m_AbandonButtonGO.SetActive(pve && null != monster && monster.m_IsBoss);

		// Item switches are sent to the server once the player has stopped switching for a second.
		EquipmentLogic equipment = PlayerData.Instance.m_EquipmentLogic;
		// Sends one switch with the latest item and slot; clearing m_ServerSwitchingItem
		// afterwards keeps the next frame from sending it again.
		if (null != equipment.m_ServerSwitchingItem && Time.time - switchCountDown > 1f)
		{
			equipment.RequestServerSwitchItem(equipment.m_ServerSwitchingItem, equipment.m_ToWhichSlot);
			equipment.m_ServerSwitchingItem = null;
		}
	}

	private void _OnResourceUpdate(GlobalDefine.eResourceType type)
	{
		PlayerData player = PlayerData.Instance;
		// Both coin labels show ownCoins; string.Empty + value turns the number into text.
		DiamondCountLabel.text = string.Empty + player.m_Gems;
		revialCountLabel.text = string.Empty + player.revialValue;
		coinsLabel.text = GameTools.FormatNum(player.ownCoins);
		allCoinsLabel.text = GameTools.FormatNum(player.ownCoins);
		PotionCountLabel.text = player.GetResourceNum(GlobalDefine.eResourceType.AwakeSpell).ToString();
	}

	private void _OnMailList(JsonData data)
	{
		// A missing reply or a non-zero result leaves the mail button hidden.
		if (null == data || !data["result"].ToString().Equals("0"))
		{
			return;
		}
		mMailManager.UpdateMailList(data["data"]);
		mMailButtonGO.SetActive(mMailManager.mMailList.Count > 0);
	}

	private void _OnMailButton(GameObject go)
	{
		// Keeps a handle to the new popup on the mail manager, and hides the button once mail is
		// opened.
		mMailManager.mMailPopup = showPopup<MailPopup>("MailPopup", null);
		mMailButtonGO.SetActive(false);
	}

	/// <summary>
	/// Opens Prefabs/UI/name in the popup container; its scripts get data through SetData.
	/// </summary>
	public T showPopup<T>(string name, object data) where T : Component
	{
		// NGUITools.AddChild parents the instance under popupContainer, which is where
		// closeAllPopup looks for it.
		GameObject popup = NGUITools.AddChild(popupContainer.gameObject, Resources.Load(POPUP_PATH + name) as GameObject);
		if (null != data)
		{
			// SendMessage reaches each script on the popup's root object that has a SetData
			// method; with no receiver nothing happens.
			popup.SendMessage("SetData", data, SendMessageOptions.DontRequireReceiver);
		}
		// Null when the root has no T; _ShowPopupWithTimeDelay asks for Transform, which every
		// GameObject has.
		return popup.GetComponent<T>();
	}

	public void showPopupWithTimeDelay(string name, float seconds)
	{
		StartCoroutine(_ShowPopupWithTimeDelay(name, seconds));
	}

	private IEnumerator _ShowPopupWithTimeDelay(string name, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		showPopup<Transform>(name, null);
	}

	public void ClosePopup(GameObject popup)
	{
		Destroy(popup);
	}

	public void closeAllPopup()
	{
		// Unity runs Destroy at the end of the frame, so the children stay in place while this
		// loop goes over them.
		foreach (Transform popup in popupContainer)
		{
			Destroy(popup.gameObject);
		}
	}

	/// <summary>
	/// A message with OK, and with Cancel too unless onlyOk; OK closes it and calls onOk.
	/// </summary>
	public void showDialog(bool onlyOk, string text, Action onOk)
	{
		m_DialogLabel.text = text;
		m_DialogOk = onOk;
		// Cancel only hides the dialog and leaves m_DialogOk set until the next showDialog
		// replaces it.
		m_DialogCancelButtonGO.SetActive(!onlyOk);
		m_DialogGO.SetActive(true);
	}

	private void _OnDialogOk(GameObject go)
	{
		// Hiding before the callback lets a callback that opens a new dialog keep it on screen.
		m_DialogGO.SetActive(false);
		if (null != m_DialogOk)
		{
			m_DialogOk();
		}
	}

	/// <summary>
	/// Shows text across the screen for 1.5 seconds, then calls done.
	/// </summary>
	public void faceScreen(string text, Action done)
	{
		StartCoroutine(_FaceScreen(text, done));
	}

	private IEnumerator _FaceScreen(string text, Action done)
	{
		m_FaceScreenLabel.text = text;
		m_FaceScreenLabel.gameObject.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		m_FaceScreenLabel.gameObject.SetActive(false);
		// done runs only after the label is hidden again.
		if (null != done)
		{
			done();
		}
	}

	public void showTweenTips(GameObject tips)
	{
		StartCoroutine(_ShowTips(tips, 1.5f));
	}

	/// <summary>
	/// Two overlapping calls on the same object hide it when the earlier one ends.
	/// </summary>
	private IEnumerator _ShowTips(GameObject tips, float seconds)
	{
		tips.SetActive(true);
		yield return new WaitForSeconds(seconds);
		tips.SetActive(false);
	}

	public void onBeatBossHandler(GameObject button)
	{
		FightController.Instance.ChallengeBoss();
	}

	public void UpdateLevelIcon()
	{
		m_LevelLabel.text = string.Empty + PlayerData.Instance.currentLevelID;
	}

	public void UpdateDps(ulong dps, int type)
	{
		m_DpsLabel.text = GameTools.FormatNum(dps);
	}

	/// <summary>
	/// A tap on the scene: counted, and added to the combo while taps follow within a second.
	/// </summary>
	public void onTap()
	{
		// Taps at 0.0, 0.6 and 1.2 seconds count 1, 2 and 3; a tap at 2.5 starts again at 1.
		if (Time.time - m_LastTapTime > 1f)
		{
			showTapCount = 0;
		}
		showTapCount++;
		RegisterLastTap(true);
		// Each tap adds 1 to the lifetime tap statistic.
		Calculator.DoStatistics(false, GlobalDefine.Statistics.TotalTapTimes, 1);
	}

	/// <summary>
	/// Notes the time of the last tap; a tap on the interface breaks the combo.
	/// </summary>
	public void RegisterLastTap(bool isScene)
	{
		// An interface tap zeroes the combo but still records the time, so the next scene tap
		// counts 1 either way.
		if (!isScene)
		{
			showTapCount = 0;
		}
		m_LastTapTime = Time.time;
	}

	public void showBrokenBg(Vector3 pos)
	{
		GameTools.PlayVfx(m_BrokenBgPrefabGO, pos);
	}

	public void HeroFirstLvUp()
	{
		// These PlayerPrefs keys mark first-time hints as done; the hero one also hides the
		// ability hint.
		PlayerPrefs.SetInt("HeroFirstLvUp", 1);
		abilityCanUp = false;
	}

	public void SkillFirstUnlock(int step)
	{
		PlayerPrefs.SetInt("SkillFirstUnlock", step);
	}

	public void PrestigeFirstUnlock(int step)
	{
		PlayerPrefs.SetInt("PrestigeFirstUnlock", step);
	}

	/// <summary>
	/// Whether achievement i has reached a level whose reward is not collected yet.
	/// </summary>
	public bool SetNewAchievementSign(int i)
	{
		// The index doubles as the statistic type; the level computed from its current count is
		// compared with the stored progress.
		GlobalDefine.Statistics type = (GlobalDefine.Statistics)i;
		ulong current = Calculator.DoStatistics(true, type, 0);
		return Calculator.CheckCurrentAchievementProgress(new ulong[5], current, i) > Calculator.GetAchievementProgress(type);
	}

	/// <summary>
	/// After delay, shows what the chest gave for 2 seconds.
	/// </summary>
	public IEnumerator ZiplinEventControl(int type, ulong reward, float delay)
	{
		yield return new WaitForSeconds(delay);
		// Type 0 shows nothing; types 1 and 3 read as gold, any other type as diamonds.
		if (0 == type)
		{
			yield break;
		}
		m_ZiplinRewardLabel.text = "+" + GameTools.FormatNum(reward) + (type == 1 || type == 3 ? " Gold" : " Diamond");
		// Waits for the tip coroutine inline, so this coroutine ends after the two seconds.
		yield return _ShowTips(m_ZiplinRewardLabel.gameObject, 2f);
	}
}
