using UnityEngine;
using System.Collections;
using LitJson;

/// <summary>
/// Checks the player's own values before a PVP result counts, and reports the result.
/// </summary>
public class PVPLogic
{
	public bool m_CheatConfirm;

	/// <summary>
	/// Sets m_CheatConfirm at once from the local check; a frame later a failed check sends the
	/// player back to login.
	/// </summary>
	public IEnumerator AccountCheckLocal(int checkType)
	{
		m_CheatConfirm = !PlayerData.Instance.IsAccountValid();
		yield return null;
		if (m_CheatConfirm)
		{
			PlayerData.Instance.AccountCheck();
		}
	}

	public void OnPVPResult(bool win, int playerID, int taps, int crits)
	{
		JsonData request = ServerManager.Hash("win", win, "player_id", playerID, "taps", taps, "crits", crits);
		SingletonMonoBehaviour<ServerManager>.Instance.Post("/pvp/result/", (data) => { _OnPVPResponse(win, data); }, request, true);
	}

	private void _OnPVPResponse(bool win, JsonData data)
	{
		Calculator.DoStatistics(false, GlobalDefine.Statistics.TotalPvpTimes, 1);
		if (win)
		{
			Calculator.DoStatistics(false, GlobalDefine.Statistics.TotalPvpWins, 1);
		}
		if (null != data && data["result"].ToString().Equals("0") && win)
		{
			ulong reward = ulong.Parse(data["data"]["honor"].ToString());
			PlayerData.Instance.AddResource(GlobalDefine.eResourceType.Honor, reward, GlobalDefine.UmengStatistics.uNull);
			GameTools.AddRewardFlyLabel(reward);
		}
		FightController.Instance.ExitPVP();
	}
}
