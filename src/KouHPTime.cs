using UnityEngine;

/// <summary>
/// On an attack effect: how long after it starts the hit lands.
/// </summary>
public class KouHPTime : MonoBehaviour
{
	public float m_Time;
}
