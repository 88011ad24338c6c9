/*
 * Drives the battle scene. It places heroes in formation slots, spawns monsters and bosses, and
 * settles kills and boss timeouts each frame by posting results to the server. It also runs a PVP
 * mode and handles taps. Start launches the _Start coroutine, which builds heroes and the monster
 * and then raises m_IsReadyForNewLevel. Update does nothing until that flag is set. The current
 * monster, challengeCD and the w flags in formations are shared by most methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using static GlobalDefine;

/// <summary>
/// One formation slot: x, y and z are the local position, w is the taken flag (0 free, 1 taken),
/// and d becomes the hero's attack delay.
/// </summary>
[System.Serializable]
public class Vector5 {
	public float x = 0.0f;
	public float y = 0.0f;
	public float z = 0.0f;
	public float w = 0.0f;
	public float d = 0.0f;
}
public class FightController : SingletonMonoBehaviour<FightController>
{
	//============

	//脱离战斗修改属性
	[SerializeField]
	private int m_BroCount;
	//点击次数满足点击次数1
	[SerializeField]
	private int m_BroCountPer1;
	//点击次数满足点击次数2
	[SerializeField]
	private int m_BroCountPer2;
	//点击次数满足点击次数3
	[SerializeField]
	private int m_BroCountPer3;
	//满足次数1时，百分之百
	[SerializeField]
	private int m_BaiFen1;
	//满足次数2时，百分之百
	[SerializeField]
	private int m_BaiFen2;
	//满足次数3时，百分之百
	[SerializeField]
	private int m_BaiFen3;
	//============
	[SerializeField]
	private Vector5[] m_Formations;
	public Vector5[] formations { get {return  m_Formations;} set {m_Formations = value;}}

	[SerializeField]
	private GameObject m_HitEffectGO;
	[SerializeField]
	private Transform m_ContainerTF;
	public Transform containerTF{ get {return  m_ContainerTF;} set {m_ContainerTF = value;}}
	[SerializeField]
	private Transform m_EffectContainerTF;
	public Transform effectContainerTF{ get {return  m_EffectContainerTF;} set {m_EffectContainerTF = value;}}

	[SerializeField]
	private UILabel m_WaveIndexLabel;

	[SerializeField]
	private GameObject m_TapAreaGO;
	[SerializeField]
	private Transform m_BGParentTF;

	[SerializeField]
	private Transform m_HeroPositionTF;
	/// <summary>
	/// Set in _Start. Update compares its m_ID with the player's current level to decide between
	/// spawning the next monster and rebuilding the level.
	/// </summary>
	private LevelInfo m_NowLevelInfo;
	public Vector3 mapBgPosition{get;set;}
	public Transform heroPositionTF{ get {return  m_HeroPositionTF;} set {m_HeroPositionTF = value;}}
	[SerializeField]
	private Camera m_MockCam;
	public Camera mockCam{ get {return  m_MockCam;} set {m_MockCam = value;}}
	private Transform m_MapBGTF;
	public MainHero mainHero{ get;set;}
	public MonsterUnitor monster{get;set;}
	[SerializeField]
	private Transform m_BossPositionTF;
	public Transform bossPositionTF{ get {return  m_BossPositionTF;} set {m_BossPositionTF = value;}}
	private float m_ZiplinIntervalTime = 0;
	private float m_ZiplinShowTime;
	/// <summary>
	/// Heroes currently on screen, the main hero included. _OnReArrageHero diffs this list against
	/// the fighting list.
	/// </summary>
	private List<Unitor> m_NowHeroList = new List<Unitor>();

	/// <summary>
	/// -1 for regular monsters. For a boss it drops by one every 0.1 s, so a value of 300 lasts
	/// about 30 s.
	/// </summary>
	public int challengeCD{get;set;}
	private float m_LoadCTTimer;
	/// <summary>
	/// Time Update waits after the monster is gone before spawning the next one. Settlement sets it
	/// to 0.5 s.
	/// </summary>
	private float m_MonsterDestroyDuration = 1.0f;
	
	/// <summary>
	/// Gates Update. It is cleared while _Start rebuilds the level and set once heroes and a
	/// monster exist.
	/// </summary>
	private bool m_IsReadyForNewLevel;

    void Start (){
		challengeCD = -1;

		StartCoroutine(_Start(true));

		EventDelegate.Add(SingletonMonoBehaviour<PlayerData>.Instance.OnReArrageHero,_HandleOnReArrageHero);
		EventDelegate.Add(SingletonMonoBehaviour<PlayerData>.Instance.OnReLive,_HandlerOnReLive); 
		
		// A zero interval becomes 150 s, then gets ±15% jitter, so 150 ends up between 127.5 and
		// 172.5.
		m_ZiplinIntervalTime = m_ZiplinIntervalTime == 0f ? 150f : m_ZiplinIntervalTime;
		m_ZiplinIntervalTime += UnityEngine.Random.Range(-m_ZiplinIntervalTime*0.15f, m_ZiplinIntervalTime*0.15f);
		m_ZiplinShowTime = Time.time;
	}

	/// <summary>
	/// Clears the monster without settlement and reruns _Start without isFirst, so the background
	/// is replaced after a 1 s wait.
	/// </summary>
	void _HandlerOnReLive() {
		m_IsReadyForNewLevel = false;
		if (monster != null) { UnityEngine.Object.Destroy(monster.gameObject); monster = null;}
		GameTools.PlayUIvfx(SingletonMonoBehaviour<ConfManager>.Instance.m_EffectPlayerPrestageGO,containerTF,4,heroPositionTF.localPosition);
		GamePlayUI.Instance.faceScreen("重 生!",null);
		StartCoroutine(_Start());
	}

	/// <summary>
	/// The type ID is ignored. The whole fighting list is resynced, with spawn VFX.
	/// </summary>
	void _HandleOnReArrageHero(int typeID) {
		_OnReArrageHero(true);
	}

	/// <summary>
	/// Syncs the heroes on screen with the fighting list. The heroes that left are removed before
	/// the new ones are added, so a new hero can take a slot that a leaving one frees.
	/// </summary>
	void _OnReArrageHero(bool isApplySpawnEff) {
		int[] availableTypeIDs = SingletonMonoBehaviour<PlayerData>.Instance.GetFightingHeroes();
		// Heroes on screen whose type is no longer in the fighting list.
		List<Unitor> tobeRemovedList = m_NowHeroList.FindAll(x=>{return System.Array.IndexOf(availableTypeIDs,x.m_UnitInfo.m_TypeID) < 0;});

		// Runs backwards so RemoveAt(i) never shifts entries not yet visited.
		for (int i = tobeRemovedList.Count - 1; i >= 0; i--) {
			Unitor u = tobeRemovedList[i];
			_ReBackStandID(u.m_StandIDX);
			u.m_StandIDX = -1;
			GameTools.PlayVfx(SingletonMonoBehaviour<ConfManager>.Instance.m_EffectCompanionLeaveSceneGO,u.transform.position);
			m_NowHeroList.Remove(u);
			tobeRemovedList.RemoveAt(i);
			UnityEngine.Object.Destroy(u.gameObject);
		}

		for (int i = 0; i < availableTypeIDs.Length; ++i) {
			int typeID = availableTypeIDs[i];
			int standID = -1;
			// Types already on screen are skipped, so a rearrange only adds the missing ones.
			if (m_NowHeroList.Exists(x=>{return x.m_UnitInfo.m_TypeID == typeID;})) continue;
			Unitor aPrefab = SingletonMonoBehaviour<ConfManager>.Instance.m_HeroList.Find(x=>{return x.m_UnitInfo.m_TypeID == typeID;});
			Unitor u = SingletonMonoBehaviour<ConfManager>.Instance.Clone<Unitor>(aPrefab.gameObject,containerTF);
			u.m_IsApplySpawnVFX = isApplySpawnEff;
			// Replaces the prefab's unit info with the player's own info for that type.
			u.m_UnitInfo = SingletonMonoBehaviour<PlayerData>.Instance.GetUnitInfoByID(u.m_UnitInfo.m_TypeID);
			// The main hero stands at the fixed hero position and takes no formation slot.
			if (PlayerData.HERO_TYPE_ID.Equals(u.m_UnitInfo.m_TypeID)) {
				mainHero = u as MainHero;
				u.transform.localPosition = heroPositionTF.localPosition;
			}else {
				standID = _GetNewStandID();
				// With every slot taken, the clone is dropped, the loop stops and the remaining heroes
				// are not spawned.
				if (standID.Equals(-1)) { UnityEngine.Object.Destroy(u.gameObject); break; }
				Vector5 v5= _StandID2V5(standID);
				Vector3 v3 = new Vector3(v5.x,v5.y,v5.z);
				u.m_StandIDX = standID;
				u.m_AttackDelay = v5.d;
				u.transform.localPosition = v3;
				// Zeroing y before LookRotation turns the hero only around the vertical axis,
				// toward the boss position.
				Vector3 dir = bossPositionTF.localPosition - v3;
				dir.y= 0;
				u.transform.localRotation = Quaternion.LookRotation(dir.normalized,Vector3.up);
			}

			m_NowHeroList.Add(u);
		}
	}

	/// <summary>
	/// First-fit search. It claims the slot by setting w to 1 before returning it. With w values
	/// [1, 0, 0] it returns 1 and marks that slot taken, and with all slots taken it returns -1.
	/// </summary>
	int _GetNewStandID () {
		for (int i = 0; i < formations.Length; ++i) {
			if (formations[i].w.Equals(0f)) {
				formations[i].w = 1.0f;
				return i;
			}
		}
		return -1;
	}

	Vector5 _StandID2V5(int standID){
		return  formations[standID];
	}

	/// <summary>
	/// Marks the slot free again so _GetNewStandID can hand it out.
	/// </summary>
	void _ReBackStandID(int standID) {
		formations[standID].w = 0.0f;
	}

	/// <summary>
	/// Waits one frame, then builds heroes, the monster and the tap handler before setting the
	/// ready flag. The background swap comes last, after an extra 1 s wait on every run but the
	/// first.
	/// </summary>
	IEnumerator _Start(bool isFirst = false)
	{
		yield return null;
		m_NowLevelInfo = SingletonMonoBehaviour<PlayerData>.Instance.GetCurrentLevelInfo();

		GamePlayUI.Instance.UpdateLevelIcon();
		
		_OnReArrageHero(false);

		_NextMonster(false);
		UIEventListener.Get(m_TapAreaGO).onClick = _OnTapHandler;

        m_IsReadyForNewLevel = true;

		// Shows the wave index as one-based: index 0 becomes "1/10".
		m_WaveIndexLabel.text = SingletonMonoBehaviour<PlayerData>.Instance.currentWaveIndex + 1 + "/10";
		if (!isFirst) {
			yield return new WaitForSeconds(1f);
		}
        if (null != m_MapBGTF){
            // Keeps the old background's parent so the new clone goes to the same place.
            m_BGParentTF = m_MapBGTF.parent;    //保存父对象
            UnityEngine.Object.Destroy(m_MapBGTF.gameObject);
        }
        m_MapBGTF = SingletonMonoBehaviour<ConfManager>.Instance.Clone<Transform>(LEVEL_MAPS + m_NowLevelInfo.m_BGName,m_BGParentTF);
        if (null != m_MapBGTF)
            m_MapBGTF.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Drops the current monster without settlement and spawns the level boss.
	/// </summary>
	public void ChallengeBoss(){
		if (null != monster) {
			UnityEngine.Object.Destroy(monster.gameObject);
			monster = null;
		}
		_NextMonster(true);
	}

	/// <summary>
	/// With a monster present, it posts a loss with the wave index plus one, capped at 10 (9
	/// becomes 10, and 10 stays 10), saves, and destroys the monster. It then asks for a regular
	/// monster.
	/// </summary>
	public void AbandonChallenge() {
		if (null != monster) {
			JsonData requestData = null;
			uint levelId = SingletonMonoBehaviour<PlayerData>.Instance.currentLevelID;
			long waveIndex = SingletonMonoBehaviour<PlayerData>.Instance.currentWaveIndex;
			waveIndex = (long)Mathf.Min(10,waveIndex+1);
			requestData = ServerManager.Hash("level",(long)levelId,"wave",waveIndex);
			SingletonMonoBehaviour<ServerManager>.Instance.Post("/pve/loost/",_OnResponseValidateMonsterDrops,requestData);
			
			SingletonMonoBehaviour<PlayerData>.Instance.SaveProgress(false);
			UnityEngine.Object.Destroy(monster.gameObject);
			monster = null;
		}
		_NextMonster();
	}

	/// <summary>
	/// Bosses get a challenge countdown. Regular monsters are picked uniformly from the level's
	/// monster array.
	/// </summary>
	private void _NextMonster(bool isBoss = false)
	{
        MonsterInfo nextMonster;
        if (isBoss)
        {
            nextMonster = m_NowLevelInfo.m_MonsterInfoBoss;
            challengeCD = Calculator.calRealChallengeCD(nextMonster.m_ChallengeCD * 10);//boss挑战时间
            GamePlayUI.Instance.showTweenTips(GamePlayUI.Instance.beginChallenge);
        }
        else
        {
            challengeCD = -1;
            int randIndex = UnityEngine.Random.Range(0, m_NowLevelInfo.m_MonsterInfoArray.Length);
            nextMonster = m_NowLevelInfo.m_MonsterInfoArray[randIndex];
            // When a boss is available but not yet challenged, the flag is set, the beat-boss
            // handler is called and no monster is created. The next call finds the flag set and
            // spawns a regular monster.
            if (SingletonMonoBehaviour<PlayerData>.Instance.canChallengeBoss && !SingletonMonoBehaviour<PlayerData>.Instance.challengedBoss)
            {
                SingletonMonoBehaviour<PlayerData>.Instance.challengedBoss = true;
                GamePlayUI.Instance.onBeatBossHandler(null);
                return;
            }
        }

		monster = MonsterUnitor.Create(nextMonster);
        monster.m_IsBoss = isBoss;
		monster.transform.localPosition = bossPositionTF.localPosition;
	}
    #region 挑战擂台模式（竞技场） 分享 被挑战需求
    /// <summary>
    /// Clears menus and the current monster, switches to PVP and builds the opponent. The opponent
    /// only spawns in the faceScreen callback, which also resets m_TapCount.
    /// </summary>
    public void EnterPVP(PlayerInfo userinfo)
    {
        GamePlayUI.Instance.closeAllPopup();
        ConfManager.Instance.m_TopLeftMenuGO.SetActive(false);
        GamePlayUI.Instance.SceneLootList.SetActive(false);
        if (monster != null)
        {
            UnityEngine.Object.Destroy(monster.gameObject);
            monster = null;
        }
        SingletonMonoBehaviour<PlayerData>.Instance.SetVsMode(VSMode.PVP, true);
        MonsterInfo enemyInfo = SingletonMonoBehaviour<PlayerData>.Instance.CreatePVPMonster(userinfo);

        challengeCD = Calculator.calRealChallengeCD(305);

        GamePlayUI.Instance.faceScreen("进入 PVP 模式", ()=>
		{
			GamePlayUI.Instance.showTweenTips(GamePlayUI.Instance.beginChallenge);
			monster = MonsterUnitor.Create(enemyInfo);
            monster.m_IsBoss = true;
			monster.transform.localPosition = bossPositionTF.localPosition;
			m_TapCount = 0;
			AudioManager.Instance.PlayAudio(GlobalDefine.AudioType.BossSpawn); 
		});
    }
    public void ExitPVP()
    {
        SingletonMonoBehaviour<PlayerData>.Instance.SetVsMode(VSMode.PVE,true);
    }
    /// <summary>
    /// Reports the outcome after the delay, with this fight's tap count and the calculator's crit
    /// count.
    /// </summary>
    IEnumerator _ShowPVPResult(float time,int playerID,bool ret)
    { 
        yield return new WaitForSeconds(time);
        SingletonMonoBehaviour<PlayerData>.Instance.m_PVPLogic.OnPVPResult(ret, playerID, m_TapCount, Calculator.m_CritalTimes);
    }

    /// <summary>
    /// Does nothing without a monster. It shows the failure tip and destroys the monster at once,
    /// while the result report waits in a coroutine.
    /// </summary>
    public void OnPVPFail()
    {
        if (null == monster) return;
        float time = 1.0f;
        StartCoroutine(SingletonMonoBehaviour<PlayerData>.Instance.m_PVPLogic.AccountCheckLocal(0));
        // The flag is read right after the check coroutine starts. When it is set, the result is
        // reported after 10 s instead of 1 s.
        if (SingletonMonoBehaviour<PlayerData>.Instance.m_PVPLogic.m_CheatConfirm)
        {
            time = 10.0f;
        }
        GamePlayUI.Instance.showTweenTips(GamePlayUI.Instance.challengeFail);
        StartCoroutine(_ShowPVPResult(time, monster.m_MonsterInfo.m_Type, false));
        UnityEngine.Object.Destroy(monster.gameObject);
        monster = null;
    }
    #endregion
    /// <summary>
    /// In PVP mode the PVP branch settles the fight and returns, skipping PVE settlement and the
    /// zipline chest.
    /// </summary>
    void Update()
	{
        if (!m_IsReadyForNewLevel) return;
        if (SingletonMonoBehaviour<PlayerData>.Instance.vsMode == VSMode.PVP)
        {
            if (monster != null)
            {
                _UpdateChallengeCD();
                if (0 >= monster.m_CurrentHP || 0 >= challengeCD)
                {

                    // Time ran out with HP left, so the fight is lost. Every other case reaching
                    // here has HP at or below zero and counts as a win, even if the timer also
                    // ended.
                    if (0 >= challengeCD && 0 < monster.m_CurrentHP)
                    {
                        OnPVPFail();
                    }
                    else
                    {
                        float time = 1.0f;
                        StartCoroutine(SingletonMonoBehaviour<PlayerData>.Instance.m_PVPLogic.AccountCheckLocal(0));
                        if (SingletonMonoBehaviour<PlayerData>.Instance.m_PVPLogic.m_CheatConfirm)
                        {
                            time = 10.0f;
                        }
                        StartCoroutine(_ShowPVPResult(time, monster.m_MonsterInfo.m_Type, true));
                        UnityEngine.Object.Destroy(monster.gameObject);
                        monster = null;
                    }
                }
            }
            return;
        }
		if (monster != null)
		{
			_UpdateChallengeCD();
			// Regular monsters end only when their HP runs out. Bosses also end when the countdown
			// reaches zero.
			if (0 >= monster.m_CurrentHP ||(monster.m_IsBoss && 0 >= challengeCD))
			{	
				//如果没打死boss 挑战时间还存在 return不结算
                if (!monster.m_IsRefrshHP && monster.m_IsBoss && 0 < challengeCD) return;

                bool isBossFlag = monster.m_IsBoss;
                string tempBg = m_NowLevelInfo.m_BGName;
                // Only a boss at exactly 0 HP unlocks the next level entry.
                bool showNextLevelEntry = (monster.m_IsBoss && 0==monster.m_CurrentHP);
                JsonData requestData = null;
                uint levelId = SingletonMonoBehaviour<PlayerData>.Instance.currentLevelID;
                long waveIndex = SingletonMonoBehaviour<PlayerData>.Instance.currentWaveIndex;

                // Boss timed out: the loss is reported with the wave index plus one, capped at 10,
                // and there are no coins.
                if (monster.m_IsBoss && 0>=challengeCD && 0 < monster.m_CurrentHP)
                {
                    waveIndex = (long)Mathf.Min(10,waveIndex+1);
                    requestData = ServerManager.Hash("level", (long)levelId, "wave", waveIndex);
                    SingletonMonoBehaviour<ServerManager>.Instance.Post("/pve/loost/", _OnResponseValidateMonsterDrops, requestData, true);
                    UnityEngine.Object.Destroy(monster.gameObject);
                    monster = null;
                }
                else
                {
                    if (isBossFlag)
                    {
                        Calculator.DoStatistics(false, GlobalDefine.Statistics.TotalBossKills, 1);
                    }
                    else
                    {
                        Calculator.DoStatistics(false, GlobalDefine.Statistics.TotalMonsterKills, 1);
                    }
                    Calculator.DoStatistics(false, GlobalDefine.Statistics.TotalGameHighestLevel, levelId);
                    ulong nextMoney = monster.m_MonsterInfo.dropCoin;
                    // The GoldRate buff adds a bonus, rounded up, on top of the monster's coin
                    // drop.
                    ulong addMoney = (ulong)GameMathf.Ceil(nextMoney * GameMathf.Permillage(SingletonMonoBehaviour<PlayerData>.Instance.m_BuffLogic.GetBuffValue(eBuffType.GoldRate)));
                    nextMoney += addMoney;

                    // A regular kill at wave 10 or later sends -1. Otherwise the wave goes up by
                    // one, capped at 10: 3 becomes 4, and a boss at 10 stays 10.
                    waveIndex = (10 <= waveIndex && !isBossFlag) ? -1 : (long)Mathf.Min(10, waveIndex + 1);
                    // The field is cleared before Destroy so no later code sees a dying monster.
                    MonsterUnitor tempMonster = monster; monster = null;
                    tempMonster.Destroy(isBossFlag);
                    requestData = ServerManager.Hash("cash", (long)nextMoney, "level", (long)levelId, "wave", waveIndex);
                    SingletonMonoBehaviour<ServerManager>.Instance.Post("/pve/win/", _OnResponseValidateMonsterDrops, requestData, true);

                    SingletonMonoBehaviour<PlayerData>.Instance.AddCoins( nextMoney);
                    GamePlayUI.Instance.coinCount += GameTools.PlayDropCoins(new Vector3(0, 1, 0) * 250, nextMoney);

                    SingletonMonoBehaviour<PlayerData>.Instance.AccountCheck();

                }
                // Captured before SaveProgress, because the code after it reads currentLevelID as
                // the new level. DropEquip gets this earlier ID.
                int levelIndex = (int)SingletonMonoBehaviour<PlayerData>.Instance.currentLevelID;
				SingletonMonoBehaviour<PlayerData>.Instance.SaveProgress(showNextLevelEntry);
				m_WaveIndexLabel.text = SingletonMonoBehaviour<PlayerData>.Instance.currentWaveIndex + 1 + "/10";
				// The next spawn comes 0.5 s after this settlement.
				m_MonsterDestroyDuration = 0.5f;

				if (showNextLevelEntry)
				{
					// Level IDs 1, 6, 11 and so on (ID % 5 == 1) drop equipment.
					if (SingletonMonoBehaviour<PlayerData>.Instance.currentLevelID%5 == 1)
					{
                        SingletonMonoBehaviour<PlayerData>.Instance.m_EquipmentLogic.DropEquip(false, levelIndex);
                    }

					LevelInfo levelInfo = SingletonMonoBehaviour<PlayerData>.Instance.GetCurrentLevelInfo();
					// A new background name means a new map. It is announced, and unused assets
					// are unloaded and collected.
					if (!levelInfo.m_BGName.Equals(tempBg))
					{
						GamePlayUI.Instance.faceScreen(string.Format("进入副本 {0}",levelInfo.m_MapName),null);
						Resources.UnloadUnusedAssets();
						System.GC.Collect();
					}
				}
				else if (isBossFlag)
				{
					GamePlayUI.Instance.showTweenTips(GamePlayUI.Instance.challengeFail);
				}
			}
		}
		else
		{
			// If the level is unchanged the next monster spawns. Otherwise the ready flag drops
			// and _Start rebuilds the level.
			if (0 >= m_MonsterDestroyDuration)
			{
                uint tempCurLevelID = SingletonMonoBehaviour<PlayerData>.Instance.currentLevelID;
                if (m_NowLevelInfo.m_ID.Equals(tempCurLevelID))
                {
                    _NextMonster();
                }
                else
                {
                    m_IsReadyForNewLevel = false;
                    StartCoroutine(_Start());
                }
			}
			m_MonsterDestroyDuration -= Time.deltaTime;
		}

		// Spawns a zipline chest once the interval has passed, at most 100 times by the daily
		// count. Each spawn jitters the current interval by ±15% again, so 150 may become 170 and
		// then move by up to ±25.5.
		if( m_ZiplinIntervalTime < (Time.time - m_ZiplinShowTime) && 100 > SingletonMonoBehaviour<PlayerData>.Instance.m_ZiplinDaylyShowTimeCount)
		{
			ZMDebug.Log("m_ZiplinIntervalTime: " + m_ZiplinIntervalTime + "< Time.time: " + Time.time + " - m_ZiplinShowTime:" + m_ZiplinShowTime);
			m_ZiplinShowTime = Time.time;
			m_ZiplinIntervalTime += UnityEngine.Random.Range (-m_ZiplinIntervalTime*0.15f,m_ZiplinIntervalTime*0.15f);
			GameObject ziplinNChestGO =  UnityEngine.Object.Instantiate( ConfManager.Instance.m_ZiplinNChestGO) as GameObject;
			ziplinNChestGO.transform.parent = this.transform;
			ziplinNChestGO.transform.localPosition = new Vector3( -29f, 595f, 90f);
			ziplinNChestGO.transform.localScale = new Vector3( 150f, 150f, 150f);
			SingletonMonoBehaviour<PlayerData>.Instance.m_ZiplinDaylyShowTimeCount++;
		}
	}

	/// <summary>
	/// Only a live boss counts down. The timer adds frame times and takes one tick off challengeCD
	/// each time it reaches 0.1 s.
	/// </summary>
	private void _UpdateChallengeCD()
	{
		if (null != monster && monster.m_IsBoss)
		{
			if (0.1f <= m_LoadCTTimer)
			{
				challengeCD--;
				m_LoadCTTimer = 0.0f;
			}
			m_LoadCTTimer += Time.deltaTime;
		}
	}

	/// <summary>
	/// A result of "0" is success. Anything else, or no response at all, shows a dialog and sends
	/// the player back to login.
	/// </summary>
	private void _OnResponseValidateMonsterDrops(LitJson.JsonData backData)
	{
		if (null == backData || !backData["result"].ToString().Equals("0"))
		{
			if (null != backData)
			{
				GamePlayUI.Instance.showDialog(true,backData["error"].ToString(),() => { PlayerData.BackLogin();});
			}
			else
			{
				GamePlayUI.Instance.showDialog(true, "响应时间超时，请重新登录~\n欢迎你来提供反馈：", () => { PlayerData.BackLogin(); });
			}
		}
	}

	private float m_ClickTime = 0.0f;
	private void _OnTapHandler(GameObject button)
	{
		//双击等待
		if (0.06f > (Time.time - m_ClickTime)) return;

		m_ClickTime = Time.time;
		//播放主角攻击动画
		mainHero.Attack();
		//获取原型坐标,然后把点击的矿石去掉
		Vector3 currentPos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
		// z is zeroed so the bounds test works in the scene plane.
		currentPos.z = 0;
		List<CoinDropItem> ls = CoinDropItem.dropItemList.FindAll(x=>{return x.GetComponent<Collider>().bounds.Contains(currentPos);});
		ls.ForEach(x=>{ x.OnClick();});
		
		GameTools.PlayVfx(m_HitEffectGO,currentPos);

		GamePlayUI.Instance.onTap();
        SingletonMonoBehaviour<PlayerData>.Instance.m_SkillLogic.OnTapScene(currentPos);
        m_TapCount++;
        m_BrokenCount++;
        // After at least m_BroCount taps since the last break and once the shown tap count reaches
        // the first threshold, one roll from 0 to 99 is checked in turn. The first two tiers need
        // the tap count exactly at their threshold, and the third needs it at or above. For
        // example, with m_BaiFen1 at 30, a roll of 20 and taps equal to m_BroCountPer1, the broken
        // background shows and the counter resets.
        if (m_BrokenCount >= m_BroCount && GamePlayUI.Instance.showTapCount >= m_BroCountPer1)
        {
            int pro = Random.Range(0,100);
            int taps = GamePlayUI.Instance.showTapCount;
            if (pro < m_BaiFen1 && taps == m_BroCountPer1)
            {
                GamePlayUI.Instance.showBrokenBg(currentPos);
                m_BrokenCount = 0;
            }
            else if (pro < m_BaiFen2 && taps == m_BroCountPer2)
            {
                GamePlayUI.Instance.showBrokenBg(currentPos);
                m_BrokenCount = 0;
            }
            else if (pro < m_BaiFen3 && taps >= m_BroCountPer3)
            {
                GamePlayUI.Instance.showBrokenBg(currentPos);
                m_BrokenCount = 0;
            }
        }
    }
    #region pvp统计
    /// <summary>
    /// Taps since the PVP opponent spawned, reported with the PVP result.
    /// </summary>
    private int m_TapCount;
    #endregion
    #region 破防
    /// <summary>
    /// Taps since the broken background was last shown.
    /// </summary>
    private int m_BrokenCount;
    #endregion
    /// <summary>
    /// Clears the shared coin list, and also the player data when its singleton still exists.
    /// </summary>
    void OnDestroy()
	{
		CoinDropItem.dropItemList.Clear();
		monster = null;
		if (null != SingletonMonoBehaviour<PlayerData>.Instance) {SingletonMonoBehaviour<PlayerData>.Instance.Clear();}
	}

	/// <summary>
	/// Copies fog colour (first three entries, alpha 1), end distance and density from the level's
	/// info. An unknown level ID leaves the fog unchanged.
	/// </summary>
	private void _SceneFogSetup(uint levelID)
	{
		LevelInfo pLevelInfo = SingletonMonoBehaviour<ConfManager>.Instance.GetLevelInfoByID(levelID);
		
		if (null != pLevelInfo)
		{
			Color tCol;
			tCol.r = pLevelInfo.m_MapFogColor[0];
			tCol.g = pLevelInfo.m_MapFogColor[1];
			tCol.b = pLevelInfo.m_MapFogColor[2];
			tCol.a = 1;
			RenderSettings.fogColor = tCol;
			RenderSettings.fogEndDistance = pLevelInfo.m_MapFogEndDistance;
			RenderSettings.fogDensity = pLevelInfo.m_MapFogDensity;
		}
	}
}
