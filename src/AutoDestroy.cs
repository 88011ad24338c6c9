using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
	public float duration;

	void Start()
	{
		Destroy(gameObject, duration);
	}
}
