/*
 * Controls a combat unit that waits out a spawn delay, then attacks the current monster again and
 * again, and falls asleep when its spirit value runs out. An attack is either an instant hit or an
 * animation wind-up followed by a fired projectile. Start adds a shadow and may play a spawn
 * effect while the model stays hidden. The _Start coroutine then reveals the model and arms the
 * attack loop. Update runs a stage machine: -1 is not yet armed, 0 charges the attack timer, 1
 * waits for the shot, 2 is asleep. The second class keeps a static instance and turns its pay type
 * into a login-type string.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;





public class Unitor : MonoBehaviour
{

	
	public GameObject m_AttackVFXGO;
	public Animator m_Animtor;
    public UnitInfo m_UnitInfo;
	[NonSerialized]
	public int m_StandIDX = -1;
    public Transform m_FireTF;
	public bool m_IsHoster;
	[NonSerialized]
	public bool m_IsApplySpawnVFX = true;
	protected bool m_Start;
	public float m_AttackDelay;

	private Transform m_ShadowTF;
    private float m_LoadTime;
	private float m_FireTime;

	private float m_SleepLoadTime;
	private float m_SleepEffectTime;


	private List<Missle> m_MissleList = new List<Missle>();

	private int m_Stage = -1;


	/// <summary>
	///获取攻击弹孔
	/// </summary>
    private Vector3 firePosition
    {
        // The muzzle point is converted from world space into the parent's space, so both branches
        // give a position in the same frame as transform.localPosition.
        get
        {
            if (null == m_FireTF)
            {
                return transform.localPosition;
            }
            else
            {
                return transform.parent.InverseTransformPoint(m_FireTF.position);
            }
        }
    }


	// Use this for initialization
	protected void Start ()
	{
		// When no Animator is assigned, the first one found among the children is used.
		if (null == m_Animtor)
        {
			m_Animtor = GetComponentInChildren<Animator>();
        }
		m_Start = true;
		//添加阴影
		m_ShadowTF = SingletonMonoBehaviour<ConfManager>.Instance.Clone<Transform>(SingletonMonoBehaviour<ConfManager>.Instance.m_ShadowPrefabGO,transform);
		m_ShadowTF.localPosition = Vector3.zero;
		m_ShadowTF.localRotation = Quaternion.identity;
		//如果布阵时 出现特效


		if (m_IsApplySpawnVFX)
		{
			GameObject effGO = SingletonMonoBehaviour<ConfManager>.Instance.m_EffectSpwanPrefabGO;
			GameTools.PlayVfx(effGO,transform.position);
		}

		//如果属于布阵 就隐藏形象
		m_Animtor.gameObject.SetActive(!m_IsApplySpawnVFX);
		StartCoroutine(_Start());
	
			
	}



	//开始动画攻击
	private IEnumerator _Start()
	{
		// With m_AttackDelay 1.0 the model appears at 0.4 s and stage 0 is set at 1.0 s, when the
		// loop ends. With 0.2 and a hidden model, stage 0 waits until the reveal at 0.4 s.
		float delayShow = 0.4f;
		float tt = 0;
		float maxf = Mathf.Max(delayShow,m_AttackDelay);
		while(true)
		{
			
			tt +=Time.deltaTime;
			if (tt >= m_AttackDelay)
			{
				// The load timer is cleared every frame until the loop ends, so the first attack
				// waits a full interval after arming.
				m_LoadTime  = 0;
				if (m_Animtor.gameObject.activeSelf)
				{
					m_Stage = 0;
				}

			}
			if (tt >= delayShow)
			{
			
				m_Animtor.gameObject.SetActive(true);
				if (tt >= m_AttackDelay) m_Stage = 0;
		
			}
			if (tt >= maxf)
			{
				//武器拖尾
				MeleeWeaponTrail[] mwts = GetComponentsInChildren<MeleeWeaponTrail>();
				if (mwts != null)
				{
					Array.ForEach<MeleeWeaponTrail>(mwts,(x)=>{

						x.Emit = true;
						
					});
				}
				break;
			}
			yield return null;
		}
	
	}

	protected virtual void Update()
	{
		// Nothing happens without a monster, or while the model is hidden.
		if (null == FightController.Instance.monster
		    ||!m_Animtor.gameObject.activeSelf)
		{
			return;
		}


		if (m_Stage == 0)
		{
			if (0 < m_UnitInfo.m_AtkInterval)
			{
				// The speed multiplier is never below 1, so the buff can only shorten the
				// interval. An interval of 2 s with a multiplier of 1.5 becomes about 1.33 s, and
				// the animator speed is raised to match.
				float buff = Mathf.Max(1f,1f + GameMathf.Permillage(PlayerData.Instance.m_BuffLogic.GetBuffValue(GlobalDefine.eBuffType.PartnerSpeedRate)));
				float interval = m_UnitInfo.m_AtkInterval / buff;
				
				if (m_LoadTime >= interval)
				{					
	                // A positive bullet ID plays the wind-up and moves to stage 1. Otherwise the
	                // hit lands at once.
	                if (0 < m_UnitInfo.m_BulletID)
	                {
						if (null != m_Animtor)
						{
							m_Animtor.Play ("attack");
							m_Animtor.speed = buff;
						}
	                    m_FireTime = 0;
	                    m_Stage = 1;
	                }
	                else
	                {
	                    _Attack();
	                }		
					
					m_LoadTime = 0;
				}
				else
				{
					m_LoadTime += Time.deltaTime;
				}
			}
		}
		else if (m_Stage == 1)
		{
			// The load timer was already reset when the wind-up began, so the next charge starts
			// from zero after the shot.
			if (m_FireTime > m_UnitInfo.m_FireTime)
			{
				m_Stage = 0;
				_MissleAttack();
				
			}
			else
			{
				m_FireTime += Time.deltaTime;
			}
		}
		else if (m_Stage == 2)
		{
			if (m_UnitInfo.m_SpirtValue > 0)
			{
				m_Stage = 0;
				if (null != m_Animtor)
				{
					m_Animtor.SetInteger("sleep",0);
				}
			}
			else
			{
				// stt keeps the time from before this frame's step, so the effect fires only on
				// the frame that crosses the 8 to 10 s threshold. The timer then restarts.
				float stt = m_SleepLoadTime;
				m_SleepLoadTime +=Time.deltaTime;
				if (stt <= m_SleepEffectTime
				    &&m_SleepLoadTime > m_SleepEffectTime)
				{
					GameTools.PlayVfx(SingletonMonoBehaviour<ConfManager>.Instance.m_EffectSleepPrefabGO,transform.position);
					m_SleepEffectTime = UnityEngine.Random.Range(8f,10f);
					m_SleepLoadTime = 0;
				}
			}
		}
	

		// This check runs after the stage step, so a unit in any stage except 2 sleeps on the same
		// frame its spirit reaches zero, and a pending shot is dropped.
		if (m_Stage != 2
		    &&0 >= m_UnitInfo.m_SpirtValue)
		{
			if (null != m_Animtor)
			{
				m_Animtor.SetInteger("sleep",1);
			}
			m_SleepLoadTime = 0;
			m_SleepEffectTime = UnityEngine.Random.Range(8f,10f);
			m_Stage = 2;
		}
	}


	/// <summary>
	/// 普通攻击
	/// </summary>
    protected virtual void _Attack()
    {

		if (null == FightController.Instance.monster
	  		|| !m_Animtor.gameObject.activeSelf)
		{
			return;
		}
		// The effect is turned to face the monster's attack point. The value PlayVfx returns is
		// passed on to BeAttack.
		Vector3 dd = FightController.Instance.monster.attackWorldPos - transform.position;
		Quaternion q = Quaternion.LookRotation(dd,Vector3.up);


		float atm = GameTools.PlayVfx(m_AttackVFXGO,transform.position,q);
		if (null != m_Animtor)
		{
			m_Animtor.Play ("attack");
		}
		ulong attackPower = m_UnitInfo.attackPower;
		FightController.Instance.monster.BeAttack(attackPower,false,atm);


    }

	/// <summary>
	/// 用子弹攻击 
	/// </summary>
	private void _MissleAttack()
    {
		GameTools.PlayVfx(m_AttackVFXGO,transform.position);

		//子弹意气生成
		Missle ms = SingletonMonoBehaviour<ConfManager>.Instance.Clone<Missle>(GlobalDefine.MISSLE_PATH+m_UnitInfo.m_BulletID,FightController.Instance.containerTF);
        ms.transform.localPosition = firePosition;
		//目标
		ms.m_TargetPos = FightController.Instance.monster.transform.localPosition + Vector3.up * UnityEngine.Random.Range(1.2f,2.1f);
		ms.m_Damage = m_UnitInfo.attackPower;
		
        m_MissleList.Add(ms);
    }
}
/// <summary>
/// 获取渠道信息 和 版本信息
/// </summary>
public class VerInfo : MonoBehaviour {


    public 	string m_ChannelID;
	public  string m_PackageName;
	public  string m_Version;
	public  string m_SignNature;
	public  payType m_payType;
	public  string m_loginType;
	
    public static VerInfo Instance
    {
        get
        {
            return _instance;
        }
    }
	
	void Awake()
	{
		  // Only the first Awake looks up an instance and sets the login type. Every VerInfo
		  // object is kept across scene loads.
		  if (_instance==null)
		   {
		        _instance = FindObjectOfType(typeof(VerInfo)) as VerInfo;
				getLoginIn();
		    }
		   DontDestroyOnLoad(gameObject);

	}
	void Start () {

	}
	void Update () {

	}
	/// <summary>
	/// 设置登录方式
	/// </summary>
	public void getLoginIn()
    {
        // A pay type with no matching case leaves m_loginType unchanged.
        switch(m_payType)
        {
            case payType.支付360:
                m_loginType = "360";
                break;
            case payType.mi:
                m_loginType = "mi";
                break;
            case payType.huawei:
                m_loginType = "huawei";
                break;
            case payType.dangle:   //当乐
                m_loginType = "dangle";
                break;
            case payType.jifeng:  //基峰
                m_loginType = "jifeng";
                break;
            case payType.baidu:  //百度
                m_loginType = "baidu";
                break;
            case payType.xcs:   //小触神
                m_loginType = "xcs";
                break;


        }

    }
	
    private static VerInfo _instance;

    public enum payType
    {
        支付360 = 21,
        mi = 22     ,
        huawei = 23,
        dangle = 24,
        jifeng = 25,
        baidu = 26,
        xcs = 27
    }

}
