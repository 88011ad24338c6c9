using UnityEngine;

public class GiftPanel : MonoBehaviour {
	public GameObject btnClose;
	// Use this for initialization
	void Start () {
		UIEventListener.Get(btnClose).onClick = onButtonClickHandler;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Only the close button is wired to this handler; any other sender is ignored.
	/// </summary>
	void onButtonClickHandler(GameObject button)
	{
		if (button == btnClose)
		{
			GamePlayUI.Instance.ClosePopup(gameObject);
		}
	}
}
