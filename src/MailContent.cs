/*
 * Shows one opened mail: CreateIcons lays out an icon and count for each attached item, and Accept
 * posts the mail id to the server. A successful reply removes the mail from the manager's list and
 * rebuilds the popup's list. It then adds each returned item to the player's resources, refreshes
 * the matching counters, and destroys this view, plus the whole mail popup once no mails remain.
 * mID must be a key of the manager's list before CreateIcons runs.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class MailContent : MonoBehaviour
{
	public int mID = 0;
	public GameObject mDeleteButtonGO;
	public GameObject mReplyButtonGO;
	public GameObject mAcceptButtonGO;
	public UILabel mTitleLabel;
	public UILabel mContentLabel;
	
	public Transform mIconRoot;
	
	private string mIconPrefabName = "Prefabs/UI/MailContentIcon";
	/// <summary>
	/// Pool of icon views kept across CreateIcons calls and reused by position.
	/// </summary>
	private List<MailContentIcon> mIconList = new List<MailContentIcon>();
	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(mDeleteButtonGO).onClick = OnDeleteBtn;
		UIEventListener.Get(mReplyButtonGO).onClick = OnReplyBtn;
		UIEventListener.Get(mAcceptButtonGO).onClick = OnAcceptBtn;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void CreateIcons()
	{
		if (null != GamePlayUI.Instance && null != GamePlayUI.Instance.mMailManager && null != mIconRoot)
		{
			for (int i = 0; i < mIconList.Count; ++i)
			{
				// Every pooled icon is hidden first, so icons left over from a mail with more
				// items stay hidden; e.g. three pooled icons and two items reuse the first two and
				// leave the third off.
				mIconList[i].gameObject.SetActive(false);
			}
			// The Dictionary indexer throws if mID is not in the list.
			MailInfo info = GamePlayUI.Instance.mMailManager.mMailList[mID];
			if (null != info)
			{
				int IconNumber = 0;
				foreach (KeyValuePair<int, int> keyValue in info.mGoodsDictionary)
				{
					MailContentIcon content = null;
					// A new prefab instance is added only when the items outnumber the pooled
					// icons.
					if (IconNumber < mIconList.Count)
					{
						content = mIconList[IconNumber];
						content.gameObject.SetActive(true);
					}
					else
					{
						GameObject rewardRoot = NGUITools.AddChild(mIconRoot.gameObject, Resources.Load(mIconPrefabName) as GameObject);
						content = rewardRoot.GetComponent<MailContentIcon>();
						mIconList.Add(content);
					}
					// Item types other than the five below keep an empty sprite name.
					string imgName = string.Empty;
					if (keyValue.Key == (int)GlobalDefine.eResourceType.Honor)
					{
						imgName = "rongyuxiongzhang";
					}
					else if (keyValue.Key == (int)GlobalDefine.eResourceType.Diamond )
					{
						imgName = "diamond";
					}
					else if (keyValue.Key == (int)GlobalDefine.eResourceType.Revial)
					{
						imgName = "renascence_icon";
					}
					else if (keyValue.Key == (int)GlobalDefine.eResourceType.Gold)
					{
						imgName = "coin";
					}
					else if (keyValue.Key == (int)GlobalDefine.eResourceType.AwakeSpell)
					{
						imgName = "shop_01";
					}
					content.mIconSprite.spriteName = imgName;
					content.mCountLabel.text = keyValue.Value.ToString ();
					content.mIconSprite.MakePixelPerfect();
					++IconNumber;
				}
			}
			UIGrid grid = mIconRoot.GetComponent <UIGrid>();
			if (null != grid)
			{
				grid.Reposition ();
			}
		}
	}
	
	public void OnDeleteBtn(GameObject go)
	{
	}
	
	public void OnReplyBtn(GameObject go)
	{
		// Closes the view by destroying it.
		NGUITools.Destroy(gameObject);
	}
	
	public void OnAcceptBtn(GameObject go)
	{
		LitJson.JsonData acceptPara = new LitJson.JsonData();
		acceptPara["mail_id"] = mID;
		SingletonMonoBehaviour<ServerManager>.Instance.Post("/mail/accept/", OnAcceptResponse, acceptPara, true);
	}
	
	public void OnAcceptResponse(LitJson.JsonData data)
	{
		if (null == data)
		{
			return;
		}
		// Any nonzero result is logged with the server's error text, and the reply is otherwise
		// ignored.
		if ((int)data["result"] != 0)
		{
			ZMDebug.Log ("onResponseNewMail ERROR! " + data["error"]);
			return;
		}
		// A reply without a "data" key is dropped once its result code has been looked at.
		if (!data.Keys.Contains("data"))
		{
			return;
		}
		
		if (null != GamePlayUI.Instance && null != GamePlayUI.Instance.mMailManager && null != GamePlayUI.Instance.mMailManager.mMailPopup && null != GamePlayUI.Instance.mMailManager.mMailList)
		{
			if (GamePlayUI.Instance.mMailManager.mMailList.ContainsKey(mID))
			{
				// Removing the mail before rebuilding keeps the accepted mail out of the list and
				// lets the count checks below see the new total.
				GamePlayUI.Instance.mMailManager.mMailList.Remove(mID);
			}
			
			GamePlayUI.Instance.mMailManager.mMailPopup.CreateMailList();
		}
		
		
		JsonData mails = data["data"];
		if (mails.IsArray)
		{
			for(int i = 0; i < mails.Count; i++)
			{
				JsonData mail = mails[i];
				// The count is read as int and widened to ulong for the player's resources.
				SingletonMonoBehaviour<PlayerData>.Instance.AddResource((GlobalDefine.eResourceType)((int)mail["item"]), (ulong)(int)mail["count"], GlobalDefine.UmengStatistics.uNull);
				
				int item = (int)mail["item"];
				
				// Only the counter for the granted type is redrawn; diamonds are also reported to
				// the statistics call.
				if (item == (int)GlobalDefine.eResourceType.Diamond)
				{
					GamePlayUI.Instance.DiamondCountLabel.text =  string.Empty + SingletonMonoBehaviour<PlayerData>.Instance.m_Gems;
					Calculator.UmengDoStatistics(GlobalDefine.UmengStatistics.UmengInMail, (int)mail["count"]);
				}
				else if (item == (int)GlobalDefine.eResourceType.Revial)
				{
					GamePlayUI.Instance.revialCountLabel.text = string.Empty +  SingletonMonoBehaviour<PlayerData>.Instance.revialValue;
				}
				else if (item == (int)GlobalDefine.eResourceType.Gold)
				{
					GamePlayUI.Instance.coinsLabel.text = GameTools.FormatNum(SingletonMonoBehaviour<PlayerData>.Instance.ownCoins);
					GamePlayUI.Instance.allCoinsLabel.text = GameTools.FormatNum(SingletonMonoBehaviour<PlayerData>.Instance.ownCoins);
				}
				else if (item == (int)GlobalDefine.eResourceType.AwakeSpell)
				{
					GamePlayUI.Instance.PotionCountLabel.text = SingletonMonoBehaviour<PlayerData>.Instance.GetResourceNum(GlobalDefine.eResourceType.AwakeSpell).ToString();
				}
			}
		}
		if (null != GamePlayUI.Instance && null != GamePlayUI.Instance.mMailManager && null != GamePlayUI.Instance.mMailButtonGO && GamePlayUI.Instance.mMailManager.mMailList.Count > 0)
		{
			GamePlayUI.Instance.mMailButtonGO.SetActive(true);
		}
		
		//如果所有邮件领取完成则删除信件盒
		if (GamePlayUI.Instance.mMailManager.mMailList.Count == 0)
		{
			NGUITools.Destroy(GamePlayUI.Instance.mMailManager.mMailPopup.gameObject);
		}
		
		// Every reply that gets this far also closes this content view.
		NGUITools.Destroy(gameObject);
	}
}
