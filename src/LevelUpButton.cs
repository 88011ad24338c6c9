/*
 * Keeps a level-up button's collider and highlight sprite in step with two flags: enabled, and
 * loading, which greys the sprite and blocks clicks until it is cleared.
 */
using UnityEngine;

public class LevelUpButton : MonoBehaviour {
	public GameObject activeTrans;
	public UILabel costlabel;
	public ulong lvupcost;
	public ulong gold;
	private bool _loadingStatus = false;
	private bool _isEnabled = true;
	
	private Color buttonRedCor = new Color(0.79111111f, 0.053333335f, 0.053333335f);
	private Color buttonGrayCor = new Color(0.30666667f, 0.30666667f, 0.30666667f);
	
	public bool isEnabled {
		get { return _isEnabled;}
		set {
			// Clearing loading first turns the collider back on, so the lines below then set the
			// final enabled state.
			loadingStatus = false;
			_isEnabled = value;
			collider.enabled = value;
			activeTrans.SetActive(_isEnabled);
			activeTrans.GetComponent<UISprite>().color = buttonRedCor;
		}
	}	
	
	public bool loadingStatus {
		get { return _loadingStatus;}
		set {
			// Repeated sets of the same value are ignored.
			if (_loadingStatus == value) { return;}
			_loadingStatus = value;
			if (_loadingStatus) {
				collider.enabled = false;
				activeTrans.SetActive(true);
				activeTrans.GetComponent<UISprite>().color = buttonGrayCor;
			} else {
				collider.enabled = true;
				activeTrans.SetActive(true);
				activeTrans.GetComponent<UISprite>().color = buttonRedCor;
			}
		}
	}
}
