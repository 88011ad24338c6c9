using UnityEngine;

/// <summary>
/// The dice beside the name input on sign-up: draws a random name into it.
/// </summary>
public class RandomName : MonoBehaviour
{
	public UIInput m_NameInput;
	private string[] m_Syllables = { "ka", "ri", "to", "mu", "sa", "ne", "lo", "vi" };

	public bool isVisible
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}

	void Start()
	{
		UIEventListener.Get(gameObject).onClick = (go) => { rndName(); };
	}

	public void rndName()
	{
		string name = string.Empty;
		for (int i = 0; i < 3; i++)
		{
			name += m_Syllables[Random.Range(0, m_Syllables.Length)];
		}
		m_NameInput.value = char.ToUpper(name[0]) + name.Substring(1);
	}
}
