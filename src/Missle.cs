using UnityEngine;

/// <summary>
/// A partner's bullet: flies to its target and hits the monster there.
/// </summary>
public class Missle : MonoBehaviour
{
	public Vector3 m_TargetPos;
	public ulong m_Damage;
	public float m_Speed = 20f;

	void Update()
	{
		transform.localPosition = Vector3.MoveTowards(transform.localPosition, m_TargetPos, m_Speed * Time.deltaTime);
		if (transform.localPosition == m_TargetPos)
		{
			if (null != FightController.Instance.monster)
			{
				FightController.Instance.monster.BeAttack(m_Damage, false, 0f);
			}
			Destroy(gameObject);
		}
	}
}
