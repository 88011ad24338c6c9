using UnityEngine;

/// <summary>
/// The first-run comic: each click shows the next page; after the last it ends, hides, and shows the
/// sign-up button for a new account or the login button.
/// </summary>
public class ComicController : MonoBehaviour
{
	public GameObject[] m_Pages;
	public GameObject m_LoginButtonGO;
	public GameObject m_SignButtonGO;
	public bool m_IfComicEnd;
	public bool m_IfNewAccount;
	private int m_PageIndex;

	void Start()
	{
		UIEventListener.Get(gameObject).onClick = _OnClick;
		_ShowPage(0);
	}

	private void _OnClick(GameObject go)
	{
		if (m_PageIndex + 1 < m_Pages.Length)
		{
			_ShowPage(m_PageIndex + 1);
			return;
		}
		m_IfComicEnd = true;
		(m_IfNewAccount ? m_SignButtonGO : m_LoginButtonGO).SetActive(true);
		gameObject.SetActive(false);
	}

	private void _ShowPage(int index)
	{
		m_PageIndex = index;
		for (int i = 0; i < m_Pages.Length; i++)
		{
			m_Pages[i].SetActive(i == index);
		}
	}
}
