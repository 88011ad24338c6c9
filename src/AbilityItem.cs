/*
 * One row of an ability list: setData fills its labels and buttons for one of three cases, and a
 * negative ID hides the row. ID 0 shows the main hero's level, cost and damage. ID 7 is a skill
 * locked below hero level 80 that opens a RevialPopup. Any other ID shows a regular skill from
 * PlayerData's skill logic. Clicks on the main button or the ten-level button go to
 * onClickHandler, which levels up and then calls setData again so the row shows the new state.
 * Quick repeated taps on the hero row reveal the ten-level button, and Update hides it again when
 * showLevelBtnTime runs out. Tapping the row itself opens a detail popup.
 */
using UnityEngine;

public class AbilityItem : MonoBehaviour {
	public GameObject button = null;
	public GameObject UnlockCover = null;
	public UISprite iconSprite     = null;
	public LevelUpButton levelUpBtn10 = null;
	public UILabel NameLabel   = null;
	public UILabel LvLabel     = null;
	public UILabel dmgLabel    = null;
	public UILabel upcostLabel = null;
	public UILabel adddmgLabel = null;//dps
	public UILabel lvuplabLabel = null;

	public Transform AvatarTrans = null;

	SkillInfo skillInfo;

	private int _abilityID = -1;

	private float lastClickTime;

	private int clickTimes = 1;

	private float showLevelBtnTime;

	private RevialPopup revialPopup;

	void Start(){
		UIEventListener.Get(gameObject).onClick = onCheckDetail;
		UIEventListener.Get(button).onClick = onClickHandler;
		if(levelUpBtn10!=null)
		{
			UIEventListener.Get(levelUpBtn10.gameObject).onClick  = onClickHandler;
		}

		// While a TweenAlpha is attached the row ignores clicks; enableCollider later removes the
		// tween and turns clicks back on.
		if(this.gameObject.GetComponent<TweenAlpha>() != null)
		{
			this.gameObject.collider.enabled = false;
		}
	}

	public void enableCollider ()
	{
		this.gameObject.collider.enabled = true;
		Destroy(this.gameObject.GetComponent<TweenAlpha>());
	}

	void Update ()
	{
		if(levelUpBtn10 != null)
		{
			// The timer counts down every frame; onClickHandler sets it to 5, so the ten-level
			// button hides about five seconds after the last qualifying tap.
			showLevelBtnTime -= Time.deltaTime;
			if(showLevelBtnTime <= 0 && levelUpBtn10.gameObject.activeSelf)
			{
				levelUpBtn10.gameObject.SetActive(false);
			}
		}
	}

	void OnClick ()
	{

	}

	/// <summary>
	/// Returns a status for HeroPanel. For the hero and regular skills it comes from
	/// CheckUnitorStatus or CheckSkillStatus, for ID 7 it is 1 or 0, and for a hidden row it stays
	/// 0.
	/// </summary>
	public int setData(int abilityID)
	{
		_abilityID = abilityID;
		
		int status = 0;
		
		if(_abilityID >= 0)
		{
			gameObject.SetActive(true);
			if(_abilityID == 0)
			{
				// Cost and base DPS are read at the current level, while addDPS uses m_Level + 1,
				// the gain the next level would bring.
				ulong cost = PlayerData.Instance.GetUnitorLevelUpCost(PlayerData.Instance.mainHeroInfo.m_TypeID,
				                                                                         PlayerData.Instance.mainHeroInfo.m_Level, true);
				
				ulong addDPS = PlayerData.Instance.GetUnitorAtkIncrement(PlayerData.Instance.mainHeroInfo.m_Level + 1, true);
				
				ulong dps = PlayerData.Instance.GetUnitorBaseDPS(PlayerData.Instance.mainHeroInfo.m_Level, true);
				
				NameLabel.text   = PlayerData.Instance.m_PlayerName;
				upcostLabel.text = GameTools.FormatNum(cost);
				adddmgLabel.text = "+" + GameTools.FormatNum(addDPS) + "DMG";
				dmgLabel.text    = GameTools.FormatNum(dps);
				
				PlayerData.Instance.mainHeroInfo.m_Level = Mathf.Clamp(PlayerData.Instance.mainHeroInfo.m_Level, 1, PlayerData.MAX_HERO_LEVEL);
				
				LvLabel.text     =  "Lv.[00FF30]" + PlayerData.Instance.mainHeroInfo.m_Level + "[-]";
				
				// At max level these labels overwrite the cost and increment written above.
				if(PlayerData.Instance.mainHeroInfo.m_Level >= PlayerData.MAX_HERO_LEVEL)
				{
					lvuplabLabel.text = "满 级";
					upcostLabel.text = "∞";
					adddmgLabel.text = "--";
				}
				else{
					lvuplabLabel.text = "升 级";
				}
				
				status = PlayerData.Instance.CheckUnitorStatus(PlayerData.HERO_TYPE_ID);
				
				button.gameObject.SetActive(status == (int)PlayerData.eUnitorLevelUpStatus.CanLevelUp
				                            || status == (int)PlayerData.eUnitorLevelUpStatus.CanUnlock);

				// When the main button is hidden the ten-level button is hidden too; otherwise
				// only its enabled state is refreshed and its visibility is left to the tap
				// streak.
				if(!button.gameObject.activeSelf)
					levelUpBtn10.gameObject.SetActive(false);
				else
				{
					int typeID = PlayerData.Instance.mainHeroInfo.m_TypeID;
					//强化10级
					levelUpBtn10.isEnabled = PlayerData.Instance.CheckCanLevelUpMore(typeID,10);
				}
			}
			else if(_abilityID == 7)//复活
			{
				iconSprite.spriteName = "skill" + abilityID.ToString();
				upcostLabel.gameObject.SetActive(false);
				adddmgLabel.gameObject.SetActive(false);

				skillInfo = PlayerData.Instance.m_SkillLogic.GetSkillInfoByID(_abilityID);

				NameLabel.text   = skillInfo.m_Name;
				// The skill description is a format string whose {0} receives effectValue0.
				dmgLabel.text 	 = string.Format(skillInfo.m_Description,skillInfo.effectValue0);

				LvLabel.text     = "Lv.[00FF30]" + Mathf.Max(0, skillInfo.m_Level) + "[-]";
				lvuplabLabel.text = string.Format("{0}级解锁",80);
				
				UnlockCover.SetActive(PlayerData.Instance.mainHeroInfo.m_Level < 80);

				// Status here comes straight from the level-80 check rather than from a status
				// query, so the button shows only once the hero reaches level 80.
				status = PlayerData.Instance.mainHeroInfo.m_Level >= 80 ? 1 : 0;

				button.gameObject.SetActive(status > 0);

				upcostLabel.text = GameTools.FormatNum(skillInfo.m_UpCost);
			}
			else{
				skillInfo = PlayerData.Instance.m_SkillLogic.GetSkillInfoByID(_abilityID);

				if(skillInfo.m_Level >= SkillLogic.MAX_SKILL_LEVEL)
				{
					LvLabel.text     = "Lv.[00FF30]" + Mathf.Max(0, skillInfo.m_Level) + "[-]";
					
					upcostLabel.text = string.Empty;
					
					NameLabel.text   = skillInfo.m_Name;
					dmgLabel.text    = skillInfo.m_Description;
					adddmgLabel.text = "--";
					
					lvuplabLabel.text = "满 级";					
					button.gameObject.SetActive(false);
					iconSprite.spriteName = "skill" + abilityID.ToString();
				}
				else
				{
					iconSprite.spriteName = "skill" + abilityID.ToString();
					
					NameLabel.text   = skillInfo.m_Name;
					LvLabel.text     = "Lv.[00FF30]" + Mathf.Max(0, skillInfo.m_Level) + "[-]";
					
					dmgLabel.text    = skillInfo.m_Description;

					ulong cost = PlayerData.Instance.m_SkillLogic.GetUpLevelCost(abilityID, skillInfo.m_Level + 1);
					upcostLabel.text = GameTools.FormatNum(cost);

					lvuplabLabel.gameObject.SetActive(true);
					
					int unlockLv = skillInfo.m_UnlockLevel;
					
					// A skill at level 0 or below counts as locked. For example, with
					// m_UnlockLevel 25 and m_Level 0 the label shows the unlock level and the
					// cover is on; at level 3 it shows the level-up text and the cover is off.
					lvuplabLabel.text = skillInfo.m_Level > 0 ? "升  级" : unlockLv + "级解锁";
					
					UnlockCover.SetActive(skillInfo.m_Level <= 0);
					
					adddmgLabel.text = "+" + GameTools.FormatNum(PlayerData.Instance.m_SkillLogic.GetEffIncrement(skillInfo.m_ID, skillInfo.m_Level));
					
					status = PlayerData.Instance.m_SkillLogic.CheckSkillStatus(_abilityID);
					
					button.gameObject.SetActive(status == (int)PlayerData.eUnitorLevelUpStatus.CanLevelUp
					                            || status == (int)PlayerData.eUnitorLevelUpStatus.CanUnlock);
					
				}
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
		
		return status;
	}

	void onClickHandler (GameObject btn)
	{
		GamePlayUI.Instance.RegisterLastTap(false);

		// The ID-7 skill is not levelled here: the popup receives skillInfo, and the level rises
		// only when its OnRelive fires onRelivehandler.
		if(_abilityID == 7)//复活技能
		{
			GamePlayUI.Instance.PrestigeFirstUnlock(1);

			revialPopup = GamePlayUI.Instance.showPopup<RevialPopup>("PlayerPrestigePopup",skillInfo);
			revialPopup.OnRelive = onRelivehandler;
		}
		else{
			int amount = 1;
			// Ten levels apply only to the hero row and only when the tap came from the ten-level
			// button.
			if(_abilityID == 0 && btn == levelUpBtn10.gameObject)
			{
				amount = 10;
			}

			// Regular skills use the two-argument SkillLevelUp; the hero uses the overload that
			// also takes the button and an empty callback.
			if(_abilityID != 0)
			{
				if(PlayerData.Instance.m_SkillLogic.SkillLevelUp(_abilityID, amount))
				{
					GameTools.PlayUIvfx(ConfManager.Instance.m_EffectCompanionUpgradeGO, AvatarTrans, 3, Vector3.zero);
					AudioManager.Instance.PlayAudio(GlobalDefine.AudioType.Upgrade);

					GamePlayUI.Instance.SkillFirstUnlock(1);
				}
			}
			else if(PlayerData.Instance.m_SkillLogic.SkillLevelUp(_abilityID,amount, button,(argv)=>{}))
			{
				setData(_abilityID);

				GameTools.PlayUIvfx(ConfManager.Instance.m_EffectCompanionUpgradeGO, AvatarTrans, 3, Vector3.zero);
				AudioManager.Instance.PlayAudio(GlobalDefine.AudioType.Upgrade);

				GamePlayUI.Instance.HeroFirstLvUp();
			}

			// The row is redrawn after either branch, so the labels follow the outcome even when
			// the level-up returned false.
			setData(_abilityID);

			//连续10次升级
			if(_abilityID == 0)
			{
				// A tap streak counts hero taps less than 30 seconds apart, starting from
				// clickTimes 1. Taps at 0, 10, 20 and 25 seconds raise it to 2, 3 and 4, and the
				// fourth tap shows the ten-level button. Each later quick tap refreshes its cost
				// and restarts the 5-second timer.
				if(Time.time - lastClickTime < 30)
				{
					clickTimes += 1;

					if(clickTimes > 3)
					{
						int stype = PlayerData.Instance.mainHeroInfo.m_TypeID;
						int lv = PlayerData.Instance.mainHeroInfo.m_Level;
						
						if(!levelUpBtn10.gameObject.activeSelf)
							levelUpBtn10.gameObject.SetActive(true);

						levelUpBtn10.isEnabled = PlayerData.Instance.CheckCanLevelUpMore(stype, 10);

						// At level 990 or more, ten more levels would go past the 999 cap, so the
						// cost shows as infinite.
						if(PlayerData.Instance.mainHeroInfo.m_Level >= 990)
						{
							levelUpBtn10.costlabel.text = "∞";
						}
						else{
						levelUpBtn10.costlabel.text = GameTools.FormatNum(PlayerData.Instance.GetUnitorLevelUpCost(stype,lv, true, 10));}

						showLevelBtnTime = 5;
					}
				}
				else
				{
					// A gap of 30 seconds or more hides the ten-level button and restarts the
					// count.
					levelUpBtn10.gameObject.SetActive(false);
					clickTimes = 1;
				}

				// Updated on every hero tap, so each gap is measured from the previous tap, not
				// from the start of the streak.
				lastClickTime = Time.time;
			}

		}
	}

	/// <summary>
	/// For the main button this reactivates it; any other object has its LevelUpButton disabled
	/// instead.
	/// </summary>
	private void enablebutton(GameObject btn)
	{
		if(this.button == btn)
		{
			this.button.SetActive(true);
		}
		else
		{
			btn.GetComponent<LevelUpButton>().isEnabled = false;
		}
	}

	/// <summary>
	/// Acts on both buttons whatever btn is: it turns off their colliders, puts the main button in
	/// the disabled state and resets the sprite colours to white.
	/// </summary>
	private void disablebutton (GameObject btn)
	{
		this.button.collider.enabled = false;
		this.button.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled,true);
		this.button.GetComponent<UISprite>().color = Color.white;

		this.levelUpBtn10.collider.enabled = false;
		this.levelUpBtn10.activeTrans.SetActive(true);
		this.levelUpBtn10.activeTrans.GetComponent<UISprite>().color = Color.white;
	}

	/// <summary>
	/// Runs when the popup reports a revive: it raises skill 7 by one level and redraws the row.
	/// </summary>
	private void onRelivehandler ()
	{
		PlayerData.Instance.m_SkillLogic.SkillLevelUp(7, 1);
		setData(7);
	}

	/// <summary>
	/// Each tap loads the prefab from Resources and creates a new instance under popupContainer.
	/// Scale and position are reset so the popup sits at the container's origin; the skill popup
	/// also receives the row's skill ID.
	/// </summary>
	private void onCheckDetail (GameObject btn) {
		ConfManager.Instance.PlayTapButtonSound(0);

		GamePlayUI.Instance.RegisterLastTap(false);
		if(_abilityID == 0){
			string uiPopupPath = "Prefabs/UI/PlayerDetailedInfoPopup";
			GameObject page = (GameObject)Resources.Load(uiPopupPath,typeof(GameObject));
			GameObject popup = Instantiate(page) as GameObject;
			popup.transform.parent = GamePlayUI.Instance.popupContainer ;
			popup.transform.localScale = Vector3.one;
			popup.transform.localPosition = Vector3.zero;
		}else {
			string uiPopupPath = "Prefabs/UI/SkillInfoPopup";
			GameObject page = (GameObject)Resources.Load(uiPopupPath,typeof(GameObject));
			GameObject popup = Instantiate(page) as GameObject;
			popup.GetComponent<SkillInfoPopup>().SkillID = _abilityID;

			popup.transform.parent = GamePlayUI.Instance.popupContainer ;
			popup.transform.localScale = Vector3.one;
			popup.transform.localPosition = Vector3.zero;
		}
	}
}
