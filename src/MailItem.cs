using UnityEngine;

/// <summary>
/// A clickable row in the mail list, keyed by mail id.
/// </summary>
public class MailItem : MonoBehaviour 
{
	public int mID = 0;
	public UILabel mTitleLabel;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
