/*
 * Shows one plate per achievement in a popup, each plate reading its table row, current statistic
 * and reached level, then offering a reward button for the next level. The popup's Start assigns
 * each plate's Type from the table's variable name and calls Init. A reward click posts the tag
 * and level to the server, and a successful reply adds diamonds, records progress and calls Init
 * again to redraw the plate. Closing asks the gameplay UI whether any new-achievement sign
 * remains, updates the menu signs and destroys the popup.
 */
using UnityEngine;

public class AchievementPlate:MonoBehaviour
{
	public int Type;
	
	public GameObject RewardBtn;
	public GameObject WholeBtn;
	public GameObject[] SolidStars;
	public UILabel DiamondNum;
	public UISprite Icon;
	public UILabel Name;
	public UILabel CurNumberLabel;
	public ulong CurNumber;
	public ulong RewardDiamondNum;
	
	/// <summary>
	/// Level sent on the next reward click; 0 means nothing is left to collect and makes the click
	/// do nothing.
	/// </summary>
	private int readyToCollectLevel;
	/// <summary>
	/// Holds five level thresholds; Init reads the entry at the reached level, clamped to 0..4.
	/// </summary>
	public ulong[] lvNums = new ulong[5];
	
	private void Start()
	{
		UIEventListener.Get(RewardBtn).onClick = onCollectReward;
	}
	
	public void Init()
	{
		AchievementTable achievementTable = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<AchievementTable>((uint)Type);
		Icon.spriteName = achievementTable.m_Icon;
		Name.text = achievementTable.m_Name;
		
		CurNumber = Calculator.DoStatistics(true, (GlobalDefine.Statistics)Type, 0); 
		RewardBtn.SetActive(false);
		
		Calculator.CheckCurrentAchievementProgress(lvNums, CurNumber, Type);
		
		int reachedLv = Calculator.GetAchievementProgress((GlobalDefine.Statistics)Type);

		for (int i = 0; i < reachedLv; i ++)
		{
			SolidStars[i].SetActive(true);
		}
		
		// With five levels reached the clamp keeps the index at 4, so the label and reward still
		// show the last level's target.
		int index = Mathf.Clamp(reachedLv, 0, 4);
		CurNumberLabel.text = CurNumber + "/" + lvNums[index];
		// Switches to formatted numbers once either side passes 100000, e.g. 250000 of 500000.
		if (CurNumber > 100000 || lvNums[index] > 100000)
		{
			CurNumberLabel.text = GameTools.FormatNum(CurNumber) + "/" + GameTools.FormatNum(lvNums[index]);
		}

		RewardDiamondNum = (ulong)achievementTable.m_RewardInfoArray[index].m_Type;

		DiamondNum.text = string.Empty + RewardDiamondNum;
		
		setBtns(reachedLv);
	}
	
	private void onCollectReward(GameObject btn)
	{	
		if (readyToCollectLevel == 0) return;
		
		int reachedLv = Calculator.GetAchievementProgress((GlobalDefine.Statistics) Type);
		// When the remembered level is beyond the recorded one, only the next level is requested;
		// e.g. recorded 1 and remembered 3 gives 2.
		if (reachedLv < readyToCollectLevel) {
			readyToCollectLevel = reachedLv + 1;
		}
		
		LitJson.JsonData rewardPara = ServerManager.Hash("achievement_tag", System.Enum.GetName(typeof(GlobalDefine.Statistics), (GlobalDefine.Statistics) Type), "level", readyToCollectLevel);
		
		SingletonMonoBehaviour<ServerManager>.Instance.Post("/achievement/reward/", validateEvent, rewardPara, true);
	}
	private void validateEvent(LitJson.JsonData backData)
	{
		if (backData != null && backData["result"].ToString() == "0")
		{
			SingletonMonoBehaviour<PlayerData>.Instance.AddResource (GlobalDefine.eResourceType.Diamond, RewardDiamondNum, GlobalDefine.UmengStatistics.UmengInAchievement);
			
			Calculator.SetAchievementProgress((GlobalDefine.Statistics) Type, 1);
			// The reply can arrive after the popup has been destroyed, and Unity's null comparison
			// on a destroyed component keeps Init from touching dead widgets.
			if (this != null)
			{
				Init();
			}
		}
		else if (backData != null)
		{
			if (backData["result"].ToString() == "1011")
			{
				ZMDebug.Log("result = " + backData["result"] + ": Tag not exist");
			}
			else if (backData["result"].ToString() == "1012")
			{
				ZMDebug.Log("result = " + backData["result"] + ": Reward already collected");
			}
			else if (backData["result"].ToString() == "1013")
			{
				ZMDebug.Log("result = " + backData["result"] + ": Achievement not completed");
			}
		}
	}
	
	/// <summary>
	/// -1 means the caller passed no level, so the recorded progress is fetched.
	/// </summary>
	private void setBtns(int reachedLv = -1)
	{
		if (reachedLv == -1) {
			reachedLv = Calculator.GetAchievementProgress((GlobalDefine.Statistics)Type);
		}
		int readyToReach = Calculator.CheckCurrentAchievementProgress(lvNums, CurNumber, Type);
		
		// Shows the reward button only when a level above the recorded one is ready and fewer than
		// five are recorded; at five the whole plate button is hidden. In any other case the
		// previous readyToCollectLevel is kept.
		if (reachedLv < 5 && readyToReach > reachedLv)
		{
			RewardBtn.SetActive(true);
			readyToCollectLevel = readyToReach;
		}
		else if (reachedLv >= 5) 
		{
			WholeBtn.SetActive(false);
			readyToCollectLevel = 0;
		}
	}
}

public class AchievementsPopup : MonoBehaviour {

	public GameObject ClsBtn;
	public AchievementPlate[] APScripts;
	public GameObject Grid;
	
	void Start () 
	{
		// Plates are taken in hierarchy order, and plate i is matched to table row i.
		APScripts = Grid.GetComponentsInChildren<AchievementPlate>();
		
		UIEventListener.Get(ClsBtn).onClick = onCloseHandler;
		UIEventListener.Get(gameObject).onClick = onCloseHandler;
		
		for (int i = 0; i < APScripts.Length; i++) {
			string variableName = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<AchievementTable>((uint)i).m_Variablename;
			// Enum.Parse throws if the row's variable name is not a Statistics member.
			GlobalDefine.Statistics type = (GlobalDefine.Statistics) System.Enum.Parse(typeof(GlobalDefine.Statistics), variableName);
			APScripts[i].Type = (int) type;
			APScripts[i].Init();
		}
		
		SingletonMonoBehaviour<PlayerData>.Instance.SynchronizeStatistics (true);
	}

	private void onCloseHandler(GameObject btn)
	{
		bool newAchievementSign = false;
		// Stops at the first index for which the gameplay UI reports a new sign; that flag then
		// drives both menu signs.
		for(int i = 0; i < APScripts.Length; i++)
		{
			newAchievementSign = GamePlayUI.Instance.SetNewAchievementSign(i);
			if (newAchievementSign)
			{
				break;
			}
		}
		SingletonMonoBehaviour<ConfManager>.Instance.m_TopLeftMenuGO.GetComponent<MenuController>().NewAchieveSign.SetActive(newAchievementSign);
		
		SingletonMonoBehaviour<ConfManager>.Instance.m_TopLeftMenuGO.GetComponent<MenuController>().NewStuffSign.SetActive(newAchievementSign);
		
		SingletonMonoBehaviour<ConfManager>.Instance.m_TopLeftMenuGO.GetComponent<MenuController>().CheckNewStuff();
		Destroy(gameObject);
	}
}
