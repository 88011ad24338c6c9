/*
 * Registers the NGUI device and link hover color with the HTML engine on Awake; setHtml waits one
 * frame before handing text to the NGUIHTML component.
 */
using UnityEngine;
using System.Collections;

public class HtmlLable : MonoBehaviour
{

	public UILabel lastLinkText;

	public UIScrollBar scrollBar;

	public NGUIHTML html;

	public void Awake ()
	{
		ZMDebug.Log ("Initializing Demo");

		HTMLEngine.HtEngine.RegisterDevice (new HTMLEngine.NGUI.NGUIDevice ());

		HTMLEngine.HtEngine.LinkHoverColor = HTMLEngine.HtColor.Parse ("#FF4444");

		html = this.GetComponent<NGUIHTML> ();
	}
	
	public IEnumerator setHtml(string text)
	{
		yield return null;
		html.html = text;
	}

}
