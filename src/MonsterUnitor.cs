using UnityEngine;
using System.Collections;

/// <summary>
/// The monster being fought: its HP falls with each hit; m_IsRefrshHP tells the HP bar to redraw.
/// </summary>
public class MonsterUnitor : MonoBehaviour
{
	public const string MONSTER_PREFAB = "Prefabs/monsters/Monster";

	public MonsterInfo m_MonsterInfo;
	public bool m_IsBoss;
	public ulong m_CurrentHP;
	public bool m_IsRefrshHP;

	public string monsterName
	{
		get { return m_MonsterInfo.name; }
	}

	public Vector3 attackWorldPos
	{
		get { return transform.position + Vector3.up * 1.5f; }
	}

	public static MonsterUnitor Create(MonsterInfo info)
	{
		MonsterUnitor monster = SingletonMonoBehaviour<ConfManager>.Instance.Clone<MonsterUnitor>(MONSTER_PREFAB, FightController.Instance.containerTF);
		monster.m_MonsterInfo = info;
		monster.m_CurrentHP = info.hp;
		monster.m_IsRefrshHP = true;
		return monster;
	}

	/// <summary>
	/// Takes the damage after delay seconds (at once for 0); a boss takes more with the boss damage
	/// buff.
	/// </summary>
	public void BeAttack(ulong damage, bool crit, float delay)
	{
		if (delay > 0)
		{
			StartCoroutine(_BeAttack(damage, crit, delay));
			return;
		}
		if (m_IsBoss)
		{
			damage = (ulong)(damage * (1f + GameMathf.Permillage(PlayerData.Instance.m_BuffLogic.GetBuffValue(GlobalDefine.eBuffType.Dmg2Boss))));
		}
		m_CurrentHP = GameTools.SubNum(m_CurrentHP, damage);
		m_IsRefrshHP = true;
		GameTools.AddFlyLabel(damage);
		AudioManager.Instance.PlayAudio(GlobalDefine.AudioType.MonsterTapHit);
	}

	private IEnumerator _BeAttack(ulong damage, bool crit, float delay)
	{
		yield return new WaitForSeconds(delay);
		BeAttack(damage, crit, 0f);
	}

	public void Destroy(bool isBoss)
	{
		AudioManager.Instance.PlayAudio(isBoss ? GlobalDefine.AudioType.BossDeath : GlobalDefine.AudioType.MonsterDeath);
		Destroy(gameObject);
	}
}
