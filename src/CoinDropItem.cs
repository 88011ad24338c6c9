using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A coin or diamond dropped on the scene; a tap on it, or its life running out, collects it.
/// </summary>
public class CoinDropItem : MonoBehaviour
{
	public const string COIN_PREFAB = "Prefabs/CoinDropItem";
	public const string DIAMOND_PREFAB = "Prefabs/DiamondDropItem";

	public static List<CoinDropItem> dropItemList = new List<CoinDropItem>();

	public ulong m_Number;
	public bool m_IsDiamond;
	public float m_LifeTime = 5f;

	public static CoinDropItem Create(ulong number, Vector3 pos)
	{
		return _Create(COIN_PREFAB, number, pos);
	}

	public static CoinDropItem CreateDiamond(ulong number, Vector3 pos)
	{
		return _Create(DIAMOND_PREFAB, number, pos);
	}

	private static CoinDropItem _Create(string path, ulong number, Vector3 pos)
	{
		CoinDropItem item = SingletonMonoBehaviour<ConfManager>.Instance.Clone<CoinDropItem>(path, FightController.Instance.effectContainerTF);
		item.transform.localPosition = pos;
		item.m_Number = number;
		dropItemList.Add(item);
		return item;
	}

	void Update()
	{
		m_LifeTime -= Time.deltaTime;
		if (m_LifeTime <= 0)
		{
			OnClick();
		}
	}

	public void OnClick()
	{
		if (!dropItemList.Remove(this))
		{
			return;
		}
		AudioManager.Instance.PlayAudio(m_IsDiamond ? GlobalDefine.AudioType.DiamondSound : GlobalDefine.AudioType.CollectCoin);
		GameTools.AddCoinFlyLabel(SingletonMonoBehaviour<ConfManager>.Instance.m_EffectLabelPrefabGO, transform.position, m_Number);
		Destroy(gameObject);
	}
}
