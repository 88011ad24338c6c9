using UnityEngine;

/// <summary>
/// A manager script with one instance in the scene; Instance finds it on first use and again after
/// the old one was destroyed.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_Instance;

	public static T Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType(typeof(T)) as T;
			}
			return m_Instance;
		}
	}
}
