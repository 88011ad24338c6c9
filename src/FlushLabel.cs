using UnityEngine;

/// <summary>
/// A number that floats up for a moment: info, then the number when there is one.
/// </summary>
public class FlushLabel : MonoBehaviour
{
	public string info;
	public ulong number;
	public UILabel m_Label;
	public float m_Duration = 1f;

	void Start()
	{
		m_Label.text = number > 0 ? info + GameTools.FormatNum(number) : info;
		Destroy(gameObject, m_Duration);
	}

	void Update()
	{
		transform.localPosition += Vector3.up * 100f * Time.deltaTime;
	}
}
