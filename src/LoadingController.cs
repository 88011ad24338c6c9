using UnityEngine;
using System.Collections;

public class LoadingController : MonoBehaviour 
{
	public Transform mLoadRoot;//显示等待时候的根目录
	// Use this for initialization
	void Start () 
	{
		if (null != mLoadRoot)
		{
			mLoadRoot.gameObject.SetActive(false);
		}
		
		// The ring is hidden at start and only appears after one second, so short waits never show
		// it.
		StartCoroutine(ShowLoadingRing(1.0f));
	}
	
	IEnumerator ShowLoadingRing(float waitTimer)
	{
		yield return new WaitForSeconds(waitTimer);
		if (null != mLoadRoot)
		{
			mLoadRoot.gameObject.SetActive(true);
		}
	}
	// Update is called once per frame
	void Update () 
	{
	}
}
