using UnityEngine;
using System;

/// <summary>
/// The player's statistics, the achievement levels collected for each, and the game's formulas.
/// </summary>
public class Calculator
{
	public static ulong[] m_Statistics = new ulong[(int)GlobalDefine.Statistics.TotalMax];
	public static int[] m_AchievementProgress = new int[(int)GlobalDefine.Statistics.TotalMax];
	public static int m_CritalTimes;

	/// <summary>
	/// With get, answers the statistic; otherwise a Highest... statistic keeps the larger value and
	/// the others add it.
	/// </summary>
	public static ulong DoStatistics(bool get, GlobalDefine.Statistics type, ulong value)
	{
		int index = (int)type;
		if (!get)
		{
			if (type.ToString().Contains("Highest"))
			{
				m_Statistics[index] = Math.Max(m_Statistics[index], value);
			}
			else
			{
				m_Statistics[index] += value;
			}
		}
		return m_Statistics[index];
	}

	public static int GetAchievementProgress(GlobalDefine.Statistics type)
	{
		return m_AchievementProgress[(int)type];
	}

	public static void SetAchievementProgress(GlobalDefine.Statistics type, int add)
	{
		m_AchievementProgress[(int)type] += add;
	}

	/// <summary>
	/// Fills lvNums with the five thresholds of achievement type and answers how many current reaches.
	/// </summary>
	public static int CheckCurrentAchievementProgress(ulong[] lvNums, ulong current, int type)
	{
		AchievementTable table = SingletonMonoBehaviour<TablesManager>.Instance.GetTableByID<AchievementTable>((uint)type);
		int reached = 0;
		for (int i = 0; i < lvNums.Length && i < table.m_RewardInfoArray.Length; i++)
		{
			lvNums[i] = (ulong)table.m_RewardInfoArray[i].m_Value;
			if (current >= lvNums[i])
			{
				reached = i + 1;
			}
		}
		return reached;
	}

	public static float NormalDistribution(float mean, float sigma)
	{
		float u1 = 1f - UnityEngine.Random.Range(0f, 1f);
		float u2 = UnityEngine.Random.Range(0f, 1f);
		return mean + sigma * (float)(Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Cos(2.0 * Math.PI * u2));
	}

	public static void UmengDoStatistics(GlobalDefine.UmengStatistics type, int value)
	{
		Umeng.GA.Event(type.ToString(), value.ToString());
	}

	/// <summary>
	/// The boss time (in 0.1 s) lengthened by the challenge time buff.
	/// </summary>
	public static int calRealChallengeCD(int challengeCD)
	{
		int buff = PlayerData.Instance.m_BuffLogic.GetBuffValue(GlobalDefine.eBuffType.ChallengeTimeRate);
		return (int)(challengeCD * (1f + GameMathf.Permillage(buff)));
	}
}
