using UnityEngine;

/// <summary>
/// Plays the game's sounds, one clip for each GlobalDefine.AudioType, unless sound is switched off.
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
	public AudioSource m_AudioSource;
	public AudioClip[] m_AudioClips;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void PlayAudio(GlobalDefine.AudioType type)
	{
		int index = (int)type;
		if (PlayerPrefs.GetInt(GlobalDefine.SOUNDONOFF, 1) == 0 || null == m_AudioClips || index >= m_AudioClips.Length)
		{
			return;
		}
		m_AudioSource.PlayOneShot(m_AudioClips[index]);
	}
}
