/*
 * Polls the fight controller every frame and mirrors the current monster into the bar: its name,
 * its HP, and for bosses a challenge countdown. The bar hides when the current monster is not a
 * MonsterUnitor.
 */
using UnityEngine;

public class HPBar : MonoBehaviour {
	public GameObject hpBarTrans;
	public UISlider hpprogress;
	public UISlider cdTimeProgress;
	public UILabel monsterNameLabel;
	public UILabel remaidHPLabel;
	public UILabel challengeCDTimeLabel;
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		MonsterUnitor monster = SingletonMonoBehaviour<FightController>.Instance.monster as MonsterUnitor;
		if (monster != null)
		{
			if (monster.m_IsBoss)
			{
				int challengeCD = SingletonMonoBehaviour<FightController>.Instance.challengeCD;
				challengeCDTimeLabel.gameObject.SetActive(true);
				cdTimeProgress.gameObject.SetActive(false);
				challengeCDTimeLabel.text = GameTools.FormatSecTime(challengeCD);
				// Fraction of the cooldown left, e.g. challengeCD 150 with m_ChallengeCD 30 gives
				// 150 / 300 = 0.5.
				cdTimeProgress.value = challengeCD / (monster.m_MonsterInfo.m_ChallengeCD * 10.0f);
			}
			else
			{
				cdTimeProgress.gameObject.SetActive(false);
				challengeCDTimeLabel.gameObject.SetActive(false);
			}
			hpBarTrans.SetActive(true);

			monsterNameLabel.text = monster.monsterName;
			if (monster.m_IsRefrshHP && monster.m_CurrentHP > 0)
			{
				float progressValue = GameTools.DivNum(monster.m_CurrentHP, monster.m_MonsterInfo.hp);
				hpprogress.value = progressValue;
				remaidHPLabel.text = GameTools.FormatNum(monster.m_CurrentHP) + " HP";
				// Clearing the flag means the HP text and slider are rebuilt only after the
				// monster marks its HP as changed again.
				monster.m_IsRefrshHP = false;
			}
		}
		else
		{
			hpBarTrans.SetActive(false);
		}
			
	}

}
