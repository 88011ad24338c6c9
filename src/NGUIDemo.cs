/*
 * On Awake it registers an NGUI device with the HTML engine, sets the link hover colour and caches
 * the NGUIHTML component.
 */
using HTMLEngine.NGUI;
using System.Collections;
using UnityEngine;

public class NGUIDemo : MonoBehaviour {

	public UILabel lastLinkText;
	public UIScrollBar scrollBar;
	public NGUIHTML html;

    public void Awake()
    {
        ZMDebug.Log("Initializing Demo");
        HTMLEngine.HtEngine.RegisterDevice(new NGUIDevice());
        HTMLEngine.HtEngine.LinkHoverColor = HTMLEngine.HtColor.Parse("#FF4444");
        html = GetComponent<NGUIHTML>();
    }

    /// <summary>
    /// Waits one frame before assigning the HTML text.
    /// </summary>
    public IEnumerator setHtml(string text)
    {
        yield return null;
        html.html = text;
    }
}
