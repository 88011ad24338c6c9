/*
 * Builds the mail list from the manager's dictionary, one clickable row per mail, and opens a
 * content view for the clicked one. MailContent calls CreateMailList again after an accept, so the
 * list is rebuilt from scratch each time. Closing shows the mail button again when mails remain
 * and destroys the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class MailPopup : MonoBehaviour
{
	public Transform mMailListRoot;
	public Transform mMailContentRoot;
	public GameObject mCloseButtonGO;
	private string mMailItemPrefabName = "Prefabs/UI/MailListItem";
	private string mMailContentPrefabName = "Prefabs/UI/MailContent";
	
	// Use this for initialization
	void Start () 
	{
		//创建信件列表
		CreateMailList();
		UIEventListener.Get(mCloseButtonGO).onClick = OnBtnClose;
	}
	
	public void OnBtnClose(GameObject go)
	{
		if (null != GamePlayUI.Instance && null != GamePlayUI.Instance.mMailManager && null != GamePlayUI.Instance.mMailButtonGO && GamePlayUI.Instance.mMailManager.mMailList.Count > 0)
		{
			GamePlayUI.Instance.mMailButtonGO.SetActive(true);
		}
		NGUITools.Destroy(gameObject);
	}
	
	public void CreateMailList()
	{
		if (null != GamePlayUI.Instance && null != GamePlayUI.Instance.mMailManager && null != mMailListRoot)
		{
			// Existing rows are destroyed first so a rebuild does not stack new rows on old ones.
			MailItem[] items = mMailListRoot.GetComponentsInChildren<MailItem>();
			if (items != null)
			{
				foreach (MailItem item in items)
				{
					NGUITools.Destroy(item.gameObject);
				}
			}
			int  LineNumber = 1;
			
			foreach (KeyValuePair<int, MailInfo> keyValue in GamePlayUI.Instance.mMailManager.mMailList)
			{
				GameObject itemGO = NGUITools.AddChild(mMailListRoot.gameObject, Resources.Load(mMailItemPrefabName) as GameObject);
				MailItem item = itemGO.GetComponent<MailItem>();
				if (null != item)
				{
					item.mID = keyValue.Key;
					item.mTitleLabel.text = keyValue.Value.mTitle;
					// Each row keeps its mail id, which onOpenMail reads to find the mail.
					UIEventListener.Get(itemGO).onClick = onOpenMail;
					++LineNumber;
				}
			}
			UIGrid grid = mMailListRoot.GetComponent <UIGrid>();
			if (null != grid)
			{
				// Repositioning lays out the new rows in the grid.
				grid.Reposition ();
			}
		}
	}
	
	public void onOpenMail(GameObject go)
	{
		MailItem mailItem = go.GetComponent<MailItem>();
		if (null == mailItem)
		{
			return;
		}
		// Clicks on mails no longer in the list are ignored.
		if (null == GamePlayUI.Instance || null == GamePlayUI.Instance.mMailManager || !GamePlayUI.Instance.mMailManager.mMailList.ContainsKey(mailItem.mID))
		{
			return;
		}
		GameObject mailContent = NGUITools.AddChild(mMailContentRoot.gameObject, Resources.Load(mMailContentPrefabName) as GameObject);
		if (null != mailContent)
		{
			MailContent content = mailContent.GetComponent<MailContent>();
			MailInfo info = GamePlayUI.Instance.mMailManager.mMailList[mailItem.mID];
			if (null != content && info != null)
			{
				content.mID = mailItem.mID;
				content.mTitleLabel.text = info.mTitle;
				content.mContentLabel.text = info.mContent;
				content.CreateIcons();
			}
			else
			{
				// The instance is removed when it lacks MailContent or the mail entry is null, so
				// no empty view stays open.
				NGUITools.Destroy(mailContent);
			}
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
