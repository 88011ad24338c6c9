/*
 * Runs a carrier that flies in with a chest hanging from it. A tap drops the chest, which triggers
 * a weighted random reward. The reward is granted, reported to the server and shown with pickup
 * visuals. Tween-finished callbacks, OnZiplinFlyFinished and OnChestFlyFinished, move the sequence
 * forward. If nobody taps within m_FlyTime after arrival, the carrier flies back out with the
 * chest and the object is destroyed. m_NotSeperate, m_ZiplinFlyingIn and m_ZiplinFlyingAway hold
 * the shared state.
 */
using System.Collections;
using LitJson;
using UnityEngine;

public class ZiplinController : MonoBehaviour
{
	public bool m_Test;
	public Transform m_ZiplinTF;
	public Transform m_ChestTF;
	public Vector3 m_ZiplinStartPos;
	public Vector3 m_ZiplinAnimStartPos;
	public Vector3 m_ChestAnimStartPos;
	public TweenPosition m_ZiplinTP;
	public TweenPosition m_ChestTP;
	public TweenRotation m_ChestTR;
	public Animator m_ZiplinAnimator;
	public Animator m_ChestAnimator;
	public float m_FlyTime;
	
	private float m_ShowTime;
	private bool m_ZiplinFlyingAway;
	private bool m_NotSeperate = true;
	private bool m_ZiplinFlyingIn = true;
	
	void Start ()
	{
		UIEventListener.Get(m_ZiplinTF.gameObject).onClick = _OnClick;
		_InitializingZiplinNChest();
	}
	
	private void _InitializingZiplinNChest()
	{
		// zipline init transform
		m_ZiplinTF.localPosition = m_ZiplinStartPos;	
		// zipline tween
		m_ZiplinTP.ResetToBeginning();
		m_ZiplinTP.from = m_ZiplinStartPos;
		m_ZiplinTP.to = m_ZiplinAnimStartPos;
		m_ZiplinTP.duration = 1.5f;
		// The carrier flies in over 1.5 s. Its collider stays off until OnZiplinFlyFinished, so it
		// cannot be tapped in mid-flight.
		m_ZiplinTP.Play(true);
		// zipline animator
		m_ZiplinAnimator.enabled = false;
		// zipline collider
		m_ZiplinTF.collider.enabled = false;

		// chest init transform
		m_ChestTF.localPosition = m_ZiplinTF.localPosition;
		// chest tween
		m_ChestTP.ResetToBeginning();
		m_ChestTP.from = m_ChestAnimStartPos;
		m_ChestTP.Play(false);
		// chest rotate
		m_ChestTR.Play(false);
		// chest animator
		m_ChestAnimator.enabled = false;

		m_ZiplinFlyingIn = true;

		m_NotSeperate = true;
		m_ShowTime = Time.time;
	}
	
	void Update ()
	{
		if (m_NotSeperate == true) {
			// While attached, the chest follows the carrier's position exactly and eases toward
			// its rotation. At 60 fps it closes about a sixth of the remaining angle each frame.
			m_ChestTF.localPosition = m_ZiplinTF.localPosition;
			m_ChestTF.rotation = Quaternion.Slerp(m_ChestTF.rotation, m_ZiplinTF.rotation, Time.deltaTime * 10f);

			// The timeout counts only after the fly-in tween finishes, because m_ZiplinFlyingIn is
			// cleared and m_ShowTime set in OnZiplinFlyFinished; it releases the carrier once.
			if (m_ZiplinFlyingIn == false && m_ZiplinFlyingAway == false && Time.time > m_ShowTime + m_FlyTime) {
				m_ZiplinFlyingAway = true;
				_ReleaseZiplin();
			}
		}

		// m_Test restarts the fly-in with the animator on, then clears itself so it runs only
		// once.
		if (m_Test == true) {
			_FlyZiplin();
			m_Test = false;
			m_ShowTime = Time.time;
		}
	}
	
	private void _FlyZiplin()
	{
		_InitializingZiplinNChest();
		m_ZiplinAnimator.enabled = true;
	}
	
	private void _OnClick(GameObject btn)
	{
		// Taps after release, or while the carrier leaves, are ignored, so the chest can drop only once.
		if (m_NotSeperate == true && m_ZiplinFlyingAway == false) {
			// The flag is set before the release, so the timeout in Update cannot also release the
			// carrier.
			m_ZiplinFlyingAway = true;
			_ReleaseChest();
			StartCoroutine(_ReleaseZiplinInSeconds(1f));
		}
	}
	private IEnumerator _ReleaseZiplinInSeconds(float sec)
	{
		yield return new WaitForSeconds(sec);
		_ReleaseZiplin();
	}
	private void _ReleaseChest()
	{
		m_NotSeperate = false;
		m_ChestTP.from = m_ChestTF.localPosition;
		// The chest drops straight down to y = -3.75 and keeps its x and z.
		m_ChestTP.to = new Vector3(m_ChestTF.localPosition.x, -3.75f, m_ChestTF.localPosition.z);
		m_ChestTP.Play(true);
		// The rotation tween runs only when local yaw is beyond 45 either way; Unity reports euler
		// angles in 0 to 360, so the yaw is first brought into -180 to 180.
		float yaw = m_ChestTF.localEulerAngles.y > 180f ? m_ChestTF.localEulerAngles.y - 360f : m_ChestTF.localEulerAngles.y;
		if (-45f > yaw || 45f < yaw) {
			m_ChestTR.from = new Vector3(m_ChestTF.localEulerAngles.x, yaw, m_ChestTF.localEulerAngles.z);
			m_ChestTR.to = new Vector3(0f, 0f, 0f);
			m_ChestTR.Play(true);
		}
		// The root is destroyed 5 s after the drop. OnChestFlyFinished moves the chest out from
		// under it first.
		Destroy(gameObject, 5f);
	}
	private void _ReleaseZiplin()
	{
		m_ZiplinAnimator.enabled = false;
		m_ZiplinTP.from = m_ZiplinTF.localPosition;
		m_ZiplinTP.to = m_ZiplinStartPos;
		// Leaving while still carrying the chest, after a timeout, takes 3 s. Leaving after a drop
		// takes 2 s.
		if (m_NotSeperate == true) {
			m_ZiplinTP.duration = 3f;
		} else {
			m_ZiplinTP.duration = 2f;
		}
		m_ZiplinTP.Play(true);
	}
	public void OnZiplinFlyFinished()
	{
		// When the leaving tween ends, the object is removed after 7 s. Otherwise this is the
		// arrival: the carrier becomes tappable, and the timeout clock starts on the first arrival
		// only.
		if (m_ZiplinFlyingAway == true) {
			Destroy(gameObject, 7f);
		} else {
			m_ZiplinAnimator.enabled = true;
			m_ZiplinTF.collider.enabled = true;
			if (m_ZiplinFlyingIn) m_ShowTime = Time.time;
			m_ZiplinFlyingIn = false;
			
			m_ZiplinTP.ResetToBeginning();
			m_ZiplinTP.Play(false);
		}
	}
	public void OnChestFlyFinished()
	{
		if (m_NotSeperate == false)
		{
			m_ChestAnimator.enabled = true;
			// The chest is reparented under the effect container so it outlives this object. It is
			// destroyed on its own after 2 s.
			m_ChestTF.parent = FightController.Instance.effectContainerTF;
			_GameplayEvent();
			Destroy(gameObject, 7f);
			Destroy(m_ChestTF.gameObject, 2f);
		}
	}

	private void _GameplayEvent()
	{
		// PowerSumShot holds running totals of the weights of events 1 to 4. For weights 50, 30,
		// 15 and 5 it is [0, 50, 80, 95, 100]. The integer Random.Range excludes its upper bound,
		// so the roll falls in 0 to 99, and a roll of 85 picks event 3.
		int sum = 0;
		int[] PowerSumShot = new int[5];
		PowerSumShot[0] = 0;
		for (int i = 1; i < 5; ++i)
		{
			sum = TablesManager.Instance.GetTableByID<EventsTable>((uint)i).m_Power;
			PowerSumShot[i] = sum + PowerSumShot[i - 1];
		}
		int roll = UnityEngine.Random.Range(PowerSumShot[0], PowerSumShot[4]);
		// If the total weight is 0 the roll is 0, no bucket matches, and the warning branch runs
		// with zero reward.
		int eventType = 0;
		for (int i = 1; i < 5; ++i)
		{
			if ((roll >= PowerSumShot[i - 1]) && (roll < PowerSumShot[i]))
			{
				eventType = i;
				break;
			}
		}

		// random 
		ulong addReward = 0;
		ulong addGold = 0;

		if (eventType == 1)
		{
			// Gold equals the event's table value times the current level's monster coins, for
			// example 20 × 15 = 300.
			roll = TablesManager.Instance.GetTableByID<EventsTable>((uint)eventType).m_Value;
			addGold = TablesManager.Instance.GetTableByID<LevelTable>(PlayerData.Instance.currentLevelID).m_MonsterCoins;
			addReward = (ulong)roll * addGold;
			ZMDebug.Log("eventType " + eventType + ", drop gold");
			PlayerData.Instance.AddResource(GlobalDefine.eResourceType.Gold, addReward, GlobalDefine.UmengStatistics.uNull);
		}
		else if (eventType == 2)
		{
			addReward = 1;
			PlayerData.Instance.AddResource(GlobalDefine.eResourceType.Diamond, addReward, GlobalDefine.UmengStatistics.UmengInAirshipDrop);
			ZMDebug.Log("eventType " + eventType + ", drop diamond");
		}
		else if (eventType == 3)
		{
			roll = TablesManager.Instance.GetTableByID<EventsTable>((uint)eventType).m_Value;
			addGold = TablesManager.Instance.GetTableByID<LevelTable>(PlayerData.Instance.currentLevelID).m_MonsterCoins;
			addReward = (ulong)roll * addGold;
			ZMDebug.Log("eventType " + eventType + ", watch ad drop gold");
			PlayerData.Instance.AddResource(GlobalDefine.eResourceType.Gold, addReward, GlobalDefine.UmengStatistics.uNull);
		}
		else if (eventType == 4)
		{
			addReward = 5;
			PlayerData.Instance.AddResource(GlobalDefine.eResourceType.Diamond, addReward, GlobalDefine.UmengStatistics.UmengInAirshipDrop);
			ZMDebug.Log("eventType " + eventType + ", watch ad drop diamond");
		}
		else
		{
			ZMDebug.Log("Warning: No ziplin event found!");
		}

		// The outcome is posted for every event type, including 0. The callback only logs a result
		// other than "0".
		JsonData post = ServerManager.Hash("reward_type", eventType, "add_value", addReward);
		ZMDebug.Log(post.ToJson());
		SingletonMonoBehaviour<ServerManager>.Instance.Post("/reward/random_reward/", _ValidateEvent, post, true);

		Vector3 tmpPos = new Vector3(m_ChestTF.localPosition.x, m_ChestTF.localPosition.y - 40f, m_ChestTF.localPosition.z);

		// Event 1 scatters ten coin drops, each worth addGold. Every other type shows one diamond,
		// built with addGold, which is 0 for diamond events.
		if (eventType == 1)
		{
			for (int i = 0; i < 10; ++i)
			{
				CoinDropItem.Create(addGold, tmpPos);
			}
		}
		else
		{	
			StartCoroutine(_CollectDiamond(CoinDropItem.CreateDiamond(addGold, tmpPos).transform));
		}

		Calculator.DoStatistics(false, GlobalDefine.Statistics.TotalChests, 1);
		StartCoroutine(GamePlayUI.Instance.ZiplinEventControl(eventType, addReward, 2f));
	}

	private void _ValidateEvent(JsonData data)
	{
		if (null != data)
		{
			if (false == data["result"].ToString().Equals("0"))
			{
				ZMDebug.Log("result = " + data["result"]);
			}
		}
	}
	
	private IEnumerator _CollectDiamond(Transform tf)
	{
		// After 2.4 s a vanish effect is placed at the diamond's position and scale. It is then
		// moved under the effect container so it no longer follows the diamond, and it is
		// destroyed after 2 s.
		yield return new WaitForSeconds(2.4f);
		GameObject go = Instantiate(SingletonMonoBehaviour<ConfManager>.Instance.m_EffectDiamondDisappearGO) as GameObject;
		go.transform.parent = tf;
		go.transform.localScale = tf.localScale;
		go.transform.localPosition = Vector3.zero;
		go.transform.parent = FightController.Instance.effectContainerTF;
		Destroy(go, 2f);
	}
}
