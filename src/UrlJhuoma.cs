using UnityEngine;

/// <summary>
/// The link on sign-up to the page that gives activation codes.
/// </summary>
public class UrlJhuoma : MonoBehaviour
{
	public string m_Url;

	void Start()
	{
		UIEventListener.Get(gameObject).onClick = (go) => { Application.OpenURL(m_Url); };
	}
}
