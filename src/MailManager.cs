/*
 * Holds mails received from the server as MailInfo entries keyed by mail id. UpdateMailList merges
 * a JSON array into that dictionary, and the mail views read and remove entries from it.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class MailInfo
{
	public int mPlayerID = 0;
	public int mID = 0;
	public string mContent;
	public int mType = 0;
	public string mTitle;
	public string mCreateTime;
	public bool mIsAccept = false;
	/// <summary>
	/// Maps item type to count; it is filled only for mails of type 2.
	/// </summary>
	public Dictionary<int, int> mGoodsDictionary = new Dictionary<int, int>();
}

public class MailManager : MonoBehaviour 
{
	public MailPopup mMailPopup;
	public Dictionary<int, MailInfo> mMailList = new Dictionary<int, MailInfo>();
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public void UpdateMailList(JsonData data)
	{
		if (data.IsArray)
		{
			for(int i = 0; i < data.Count; i++)
			{
				JsonData mail = data[i];
				MailInfo info = new MailInfo();
				info.mPlayerID = (int)mail["player_id"];
				info.mID = (int)mail["id"];
				info.mContent = (string)mail["content"];
				info.mType = (int)mail["type"];
				if (info.mType == 2)
				{
					//道具信件
					//format such as {item:4, count:1}
					JsonData goods = mail["goods"];
					if (goods.IsArray)
					{
						for (int j = 0; j < goods.Count; j++)
						{
							JsonData good = goods[j];
							// Dictionary.Add throws if one mail lists the same item twice.
							info.mGoodsDictionary.Add((int)good["item"], (int)good["count"]);
						}
					}
				}
				info.mTitle = (string)mail["title"];
				info.mCreateTime = (string)mail["createtime"];
				info.mIsAccept = (bool)mail["is_accept"];
				// A mail id already present is replaced whole, so repeated updates do not
				// duplicate entries.
				if (mMailList.ContainsKey(info.mID))
				{
					mMailList[info.mID] = info;
				}
				else
				{
					mMailList.Add(info.mID, info);
				}
			}
		}
	}
}
