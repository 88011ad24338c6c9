using UnityEngine;

/// <summary>
/// Holds one reward icon and its count label inside a mail.
/// </summary>
public class MailContentIcon : MonoBehaviour
{
	public UISprite mIconSprite;
	public UILabel mCountLabel;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
