/*
 * Gathers every events table row, sums their powers and sorts them by power. Once Init has run,
 * Update counts a timer down each frame, and when it reaches zero it makes a weighted random pick
 * of one row.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using static GlobalDefine;

public class EventsLogic  {
	private List<EventsTable> m_EventsTableList = new List<EventsTable>();
	private int m_AllPower;
	private float m_Time = 100;
	private int m_TriggerInterval;
	private bool m_IsInited;
	
	public EventsLogic() {}

	public void Init(JsonData data){
		Dictionary<uint,EventsTable> dict = SingletonMonoBehaviour<TablesManager>.Instance.GetEventsTableDictionary();
		foreach (KeyValuePair<uint,EventsTable> kV in dict) {
			m_EventsTableList.Add(kV.Value);
		}
		m_EventsTableList.ForEach(x=>{m_AllPower += x.m_Power;});
		m_EventsTableList.Sort((x, y) => { 
			if (x.m_Power > y.m_Power) return 1; 
			return x.m_Power < y.m_Power ? -1 : 0;});
		m_TriggerInterval = (int)data["events_interval"];
		m_Time = m_TriggerInterval;
		m_IsInited = true;
	}

	/// <summary>
	/// The frame that fires resets the timer and does not subtract deltaTime. Until Init has run,
	/// nothing happens.
	/// </summary>
	public void  Update () {
		if (!m_IsInited) return;
		if (m_Time <= 0) {
			m_Time = m_TriggerInterval;
			TriggerEvents();
		}else
			m_Time -= Time.deltaTime;
	}

	/// <summary>
	/// Rolls a number in [0, m_AllPower) and walks the rows, subtracting each power. With powers 2,
	/// 3 and 5 and a roll of 4, the first row fails (4 ≥ 2) and leaves 2, and the second row
	/// matches (2 &lt; 3).
	/// </summary>
	private void TriggerEvents(){
		EventsTable ets = null;
		int randPower = UnityEngine.Random.Range(0, m_AllPower);
		for (int i = 0; i < m_EventsTableList.Count; ++i) {
			int power = m_EventsTableList[i].m_Power;
			if (randPower < power) {
				ets = m_EventsTableList[i];
				break;
			}
			randPower -= power;
		}
	}
}
