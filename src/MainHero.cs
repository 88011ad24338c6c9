using UnityEngine;

/// <summary>
/// The player's hero: it does not attack by itself, it hits the monster on each tap.
/// </summary>
public class MainHero : Unitor
{
	public ulong tabAttack
	{
		get { return m_UnitInfo.attackPower; }
	}

	/// <summary>
	/// A tap's hit; the critical-rate buff gives the chance of a critical hit, which does twice the
	/// damage raised by the critical-value buff.
	/// </summary>
	public void Attack()
	{
		if (null != m_Animtor)
		{
			m_Animtor.Play("attack");
		}
		MonsterUnitor monster = FightController.Instance.monster;
		if (null == monster)
		{
			return;
		}
		BuffLogic buffs = PlayerData.Instance.m_BuffLogic;
		ulong damage = tabAttack;
		bool crit = GameMathf.RandomOn(GameMathf.Permillage(buffs.GetBuffValue(GlobalDefine.eBuffType.CritalRate)));
		if (crit)
		{
			damage = (ulong)(damage * (2f + GameMathf.Permillage(buffs.GetBuffValue(GlobalDefine.eBuffType.CritalValue))));
			Calculator.m_CritalTimes++;
			Calculator.DoStatistics(false, GlobalDefine.Statistics.TotalCriticals, 1);
		}
		monster.BeAttack(damage, crit, 0f);
	}
}
