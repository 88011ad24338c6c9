/*
 * Keeps a column of AbilityItem rows in step with the hero. Slot 0 always shows the hero, and
 * slots 1 onward show the hero's skill IDs in order, with spare slots hidden. Refresh runs 0.1 s
 * after Start, on each later OnEnable, and on every gold change while the panel is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroPanel : MonoBehaviour {

	public UIScrollView scrollViewer = null;
	public Transform bottomTrans;
	public Transform bottomUITrans;
	public BoxCollider dragTrans;	

	public AbilityItem[] abilityList = null ;

	private bool newHintShowed = false;
	private bool isStart = false;

	void Start()
	{
		if (abilityList == null || abilityList.Length <= 0)
		{	
			abilityList = this.GetComponentsInChildren<AbilityItem>();
		}
		
		EventDelegate.Add(PlayerData.Instance.OnResourceUpdate,onCoinsUpHandler);
		
		isStart = true;

		Invoke("Refresh",0.1f);
	}

	void OnEnable()
	{
		// OnEnable also fires before Start, so isStart keeps Refresh from running before the list
		// and event hookup exist.
		if(isStart)
		{
			Refresh();
		}
	}

	void onCoinsUpHandler(GlobalDefine.eResourceType resType)
	{
		if(resType == GlobalDefine.eResourceType.Gold && this.gameObject.activeSelf)
		{
			Refresh();
		}
	}

	void Refresh()
	{
		int status =  PlayerData.Instance.CheckUnitorStatus(PlayerData.HERO_TYPE_ID);
		
		bool canUpHero = (status == (int)PlayerData.eUnitorLevelUpStatus.CanLevelUp
		                  || status == (int)PlayerData.eUnitorLevelUpStatus.CanUnlock);

		abilityList[0].setData(0);

		int itemIndex = 0;

		List<int> skillArray = new List<int>(PlayerData.Instance.mainHeroInfo.m_SkillArray);

		for(int i = 1;i < abilityList.Length;i++)
		{
			itemIndex = i - 1;

			// With skills [3, 5] and four rows, row 1 gets 3, row 2 gets 5 and row 3 gets -1,
			// which hides it.
			status = abilityList[i].setData(itemIndex < skillArray.Count ? skillArray[itemIndex] : -1);

			// newHintShowed lets this set abilityCanUp only once per panel instance, and the value
			// set is the hero's status, not the skill's.
			if(status == (int)PlayerData.eUnitorLevelUpStatus.CanLevelUp && !newHintShowed)
			{
				GamePlayUI.Instance.abilityCanUp = canUpHero;

				newHintShowed = true;
			}			
		}

		if(this.gameObject.activeSelf && !(FightController.Instance.mainHero == null))
		{
			ulong dps = (FightController.Instance.mainHero).tabAttack;
			
			GamePlayUI.Instance.UpdateDps(dps,0);
		}
	}
}
