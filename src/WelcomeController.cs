/*
 * Drives the welcome screen from platform login to loading the Game scene. Start asks the platform
 * SDK to log in, and HandleonLoginIn stores the account ID and starts _Launch. On a first launch
 * _Launch checks the version, fetches the server list and then logs in; otherwise it logs in at
 * once. _OnLoginCallback sorts the server's result code. Success loads player data and either
 * waits for the start button or loads the game. Codes 101 and 102 switch to account creation,
 * whose sign button posts back to the same callback. Other failures reload the Welcome scene after
 * ten seconds. The isLoading property keeps the login, sign and loading objects in step.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class WelcomeController : MonoBehaviour {

	[SerializeField]
	private UIInput				m_NameInput;
	[SerializeField]
	private UIInput				m_JHMInput;
	[SerializeField]
	private GameObject			m_LoginButtonGO;
	[SerializeField]
	private GameObject			m_SignButtonGO;
	[SerializeField]
	private GameObject			m_ButtonEffectGO;
	[SerializeField]
	private UILabel				m_LoginLabel;
	[SerializeField]
	private UILabel				m_InfoLabel;
	[SerializeField]
	private UILabel				m_VersionLabel;
	[SerializeField]
	private GameObject	m_ComicGO;
	
	private string				m_PlatformAccID;
	private bool				m_IsFirstLaunch;

	[SerializeField]
	private GameObject			m_LoadingGO;

	[SerializeField]
	private Transform m_UpdateUITF = null;

	[SerializeField]
	private RandomName m_RandomName = null;
	[SerializeField]
	private UrlJhuoma m_UrlJhuoma = null;

	[SerializeField]
	private Transform m_EverydayUITF = null;
	[SerializeField]
	private Transform m_EveryDataUICloseButtonGO = null;
	[SerializeField]
	private HtmlLable m_HtmlLable = null;
	[SerializeField]
	private string m_HtmlUrl;
	private bool    m_IsSign = false;

	/// <summary>
	/// When true, it hides the effect and disables both buttons, and, if a loading object exists,
	/// swaps the buttons for it. When false, it shows the sign button if m_IsSign is set and the
	/// login button otherwise.
	/// </summary>
	private bool isLoading
	{
		get{
			return m_IsLoading;
		}
		set{
			m_IsLoading = value;
			if (m_IsLoading)
			{
				m_ButtonEffectGO.SetActive(false);
				m_LoginLabel.text = "载入中...";
				m_LoginButtonGO.GetComponent<UIButton>().isEnabled = false;
				m_SignButtonGO.GetComponent<UIButton>().isEnabled = false;
				if (null != m_LoadingGO)
				{
					m_LoginButtonGO.SetActive(false);
					m_SignButtonGO.SetActive(false);
					m_LoadingGO.SetActive(true);
				}
			}
			else
			{
				m_ButtonEffectGO.SetActive(true);
				if (m_IsSign)
				{
					m_LoginButtonGO.SetActive(false);
					m_SignButtonGO.SetActive(true);
					m_SignButtonGO.GetComponent<UIButton>().isEnabled = true;
				}
				else
				{
					m_LoginButtonGO.SetActive(true);
					m_SignButtonGO.SetActive(false);
					m_LoginButtonGO.GetComponent<UIButton>().isEnabled = true;
					m_LoginLabel.text = "进入副本";
				}
				if (null != m_LoadingGO)
				{
					m_LoadingGO.SetActive(false);
				}
			}
		}
	}
	private bool				m_IsLoading;

	void Awake() {
		m_UpdateUITF.gameObject.SetActive(false);

		_InitPlayComic();
		
		// ComicPlayed is a three-stage flag. _InitPlayComic turns 0 into 10 on a fresh install, 10
		// shows the comic once and writes 100, and from then on the comic object is destroyed.
		if (PlayerPrefs.GetInt("ComicPlayed") == 10) {
			m_ComicGO.SetActive(true);
			PlayerPrefs.SetInt("ComicPlayed", 100);
		}else{
			Destroy(m_ComicGO);
		}
		
		m_InfoLabel.text = string.Empty;

		m_JHMInput.gameObject.SetActive(false);
		m_UrlJhuoma.gameObject.SetActive(false);
		m_RandomName.isVisible = false;
	}

	void Start () {
		UIEventListener.Get(m_LoginButtonGO).onClick = _OnStartHandler;

		UIEventListener.Get(m_SignButtonGO).onClick = _OnSignHandler;
		
		m_NameInput.enabled = false;
		
		m_PlatformAccID = null;
		
		// Config is loaded additively only when player data was not yet created; m_IsFirstLaunch
		// also picks version check versus direct login in _Launch.
		if (!PlayerData.m_IsCreated) {
			m_IsFirstLaunch = true;
			Application.LoadLevelAdditive("Config");
		}else {
			m_IsFirstLaunch = false;
		}
		
		isLoading = true;

		SDK360Binding.InitAndroid();
		// The handler is attached before DoLogin so the login result is caught.
		SDK360Listener.onLoginIn += HandleonLoginIn;

		SDK360Binding.DoLogin();
	}

	void HandleonLoginIn (string usrinfo)
	{
		// An empty result quits the app. The handler is detached only after a non-empty result
		// arrives.
		if(string.IsNullOrEmpty(usrinfo))
		{
			Application.Quit();
			return;
		}
		
		SDK360Listener.onLoginIn -= HandleonLoginIn;

		m_PlatformAccID = usrinfo;

		ZMDebug.Log("dbg m_PlatformAccID=" + m_PlatformAccID);

		ServerManager.m_PlatformAccID = m_PlatformAccID;
		Umeng.GA.ProfileSignIn(ServerManager.m_PlatformAccID,VerInfo.Instance.m_loginType);
		StartCoroutine(_Launch());
	}
	
	private IEnumerator _Launch() {

		yield return null;

		string channel    = VerInfo.Instance.m_ChannelID;
		string package    = VerInfo.Instance.m_PackageName;
		string sign       = VerInfo.Instance.m_SignNature;
		
		// The package name and signature must match VerInfo; otherwise a toast is shown and the
		// app quits. A configured signature of "0" instead shows the device's current signature.
		if(!SDK360Binding.PackageName().Equals(package) )
		{
			 SDK360Binding.ShowToast("游戏出错1");

			 Application.Quit();
		}

		if(!sign.Equals(SDK360Binding.SigNature()) && VerInfo.Instance.m_payType != VerInfo.payType.dangle )
		{
			if(sign.Equals("0") )
			{
				 SDK360Binding.ShowToast("当前签名：" + SDK360Binding.SigNature());
			}
			else{
				SDK360Binding.ShowToast("游戏出错2");
				 Application.Quit();
			}
		}

		if(string.IsNullOrEmpty(channel))
		{
			channel = "zm";
		}

		Umeng.Analytics.StartWithAppKeyAndChannelId("UMENG_APP_KEY",channel);
		Umeng.Analytics.SetLogEnabled(false);

		ZMDebug.Log("dbg AndChannelId=" + channel);

		// The daily notice appears after 1 s, or after 2 s while an unfinished comic is playing.
		if(null != m_ComicGO){
			if(!m_ComicGO.activeSelf || m_ComicGO.GetComponent<ComicController>().m_IfComicEnd){
				Invoke("_ShowAD",1);
			}else{
				Invoke("_ShowAD",2);
			}
		}else{
			Invoke("_ShowAD",1);
		}

		// The session token and connection ID are cleared and encryption is off before the first
		// request; _LoginInServer turns encryption on.
		ServerManager.Instance.m_Token = null;
		ServerManager.Instance.m_ConnectID = null;
		ServerManager.Instance.m_IsEncrypt = false;
		
		m_VersionLabel.text = VerInfo.Instance.m_Version;
		
		if (m_IsFirstLaunch) {
			// A forced update shows the update UI, no error moves on to the server list, and any
			// other status reloads the scene after 10 s.
			ServerManager.Instance.CheckVersion((status) => {
				if (status == (int)ServerManager.eVersionError.Err_ForceUpdate) {
					_ShowForceUpdate();
				} else if(status == (int)ServerManager.eVersionError.Err_Noerror){
					_SelectGameServer();
				}else {
					Invoke("ReStart", 10);
					return;
				}
			});
			
			if (null != m_ComicGO && m_ComicGO.activeSelf) {
				m_ComicGO.GetComponent<ComicController>().m_IfNewAccount = false;
			}
			else
			{
				m_LoginButtonGO.SetActive(true);
				m_SignButtonGO.SetActive(false);
			}
			

		}else {
			m_LoginButtonGO.collider.enabled = true;
			_LoginInServer();
		}
	}

	private void _ShowForceUpdate() {
		m_UpdateUITF.gameObject.SetActive(true);
	}

	private void _SelectGameServer() {
		ServerManager.Instance.Post("/server/list/", _ResponseServerList);
	}
	
	private void _ResponseServerList(JsonData data) {
		if (null == data || !data["result"].ToString().Equals("0")) {
			Invoke("ReStart", 10);
			return;
		}
		
		// The server entry is picked by m_ServerID, and its IP and port form the base request URL.
		JsonData serverList = data["data"][ServerManager.Instance.m_ServerID];
		ServerManager.Instance.m_ServerRequestURL = "http://" + serverList["server_ip"].ToString() + ":" + serverList["server_port"].ToString();
		
		_LoginInServer();
	}
	
	private void _LoginInServer() {

		// When there is no platform account ID, the device UDID is used.
		string logPlatRoleID = string.IsNullOrEmpty(m_PlatformAccID) ? ServerManager.Instance.UDID : m_PlatformAccID;
		Umeng.GA.ProfileSignIn(logPlatRoleID);

		ServerManager.Instance.m_IsEncrypt = true;
		ServerManager.Instance.Post("/account/login/", _OnLoginCallback, JsonMapper.ToObject("{\"udid\":\"" + logPlatRoleID + "\"}"));

		ZMDebug.Log("udid:" + logPlatRoleID);
	}
	
	private void _OnLoginCallback(JsonData data) {

		ZMDebug.Log("dbg data:"+data);

		if (null == data) {
			Invoke("ReStart", 10);
			return;
		}

		if(data["result"].ToString().Equals("0")){
			m_IsSign = false;
			
			string datetime = data["data"]["server_date_time"].ToString();
			
			ServerManager.Instance.now = GameTools.Parse2DateTime(datetime);
			
			PlayerData.Instance.InitData(data["data"]);

			ServerManager.Instance.m_Token = data["data"]["token"].ToString();
			
			ServerManager.Instance.m_ConnectID = data["data"]["connect_id"].ToString();
			
			m_NameInput.defaultText = data["data"]["name"].ToString();
			
			if (null != m_ComicGO && m_ComicGO.activeSelf) {
				m_ComicGO.GetComponent<ComicController>().m_IfNewAccount = false;
			}
			else{
				m_LoginButtonGO.SetActive(true);
				m_SignButtonGO.SetActive(false);
			}
			
			// A first launch waits for the player's tap, while a relaunch goes straight into the
			// game.
			if (m_IsFirstLaunch) {
				isLoading = false;
			}else {
				_OnStartHandler(null);
			}
			m_JHMInput.gameObject.SetActive(false);
			m_UrlJhuoma.gameObject.SetActive(false);

		}else if(data["result"].ToString().Equals("101")||
		         data["result"].ToString().Equals("102")){
			m_IsSign = true;
			_ShowCreateUser();
			if (null != m_ComicGO && m_ComicGO.activeSelf) {
				m_ComicGO.GetComponent<ComicController>().m_IfNewAccount = true;
			}

			isLoading = false;

			m_JHMInput.gameObject.SetActive(true);
			m_UrlJhuoma.gameObject.SetActive(true);
		}
		else if(data["result"].ToString().Equals("107")||
		        data["result"].ToString().Equals("108")){
			m_InfoLabel.text = "无效的激活码~";
			m_InfoLabel.gameObject.SetActive(true);
		}
		else{
			ZMDebug.Log("onLoginCallback::"+data["result"].ToString());
			Invoke("ReStart", 10);
		}
		
		// Every non-null response, success included, passes its numeric result code to
		// DisplayErrorCode.
		int errorcode = int.Parse(data["result"].ToString());
		ConfManager.Instance.DisplayErrorCode(errorcode);

		// The logout handler is taken off first, so repeated calls subscribe it only once.
		if(VerInfo.Instance.m_payType == VerInfo.payType.dangle)
		{
			SDK360Listener.onLogOut -= HandleonLogOut;
			SDK360Listener.onLogOut += HandleonLogOut;
		}
	}
	
	/// <summary>
	/// Posts the login ID, the chosen name and the m_JHMInput code. The reply goes to
	/// _OnLoginCallback, so a successful signup then continues like a login.
	/// </summary>
	private void _OnSignHandler(GameObject button) {
		m_InfoLabel.gameObject.SetActive(false);
		
		string logPlatRoleID = string.IsNullOrEmpty(m_PlatformAccID) ? ServerManager.Instance.UDID : m_PlatformAccID;
		string playerName = m_NameInput.value;
		
		JsonData signupPara = new JsonData();
		signupPara["udid"] = logPlatRoleID;
		signupPara["name"] = playerName;
		signupPara["cdkey"] = m_JHMInput.value;
		signupPara["source"] = "lordanor";
		signupPara["source"] = VerInfo.Instance.m_loginType;
		
		ServerManager.Instance.Post("/account/signup/", _OnLoginCallback, signupPara, true);
	}
	
	private void _OnStartHandler(GameObject button) {
		StartCoroutine(_Start());
	}
	
	/// <summary>
	/// Waits one frame before loading the Game scene.
	/// </summary>
	private IEnumerator _Start() {
		yield return null;
		
		Application.LoadLevel("Game");
	}
	
	private void _ShowCreateUser() {
		m_RandomName.isVisible = true;
		m_RandomName.rndName();
		m_NameInput.enabled = true;
	}
	
	private void _InitPlayComic()
	{
		if(PlayerPrefs.GetInt("ComicPlayed")==0){
			PlayerPrefs.SetInt("ComicPlayed",10);
		}
	}
	
	/// <summary>
	/// Downloads m_HtmlUrl. A non-empty body is rendered through m_HtmlLable and shown with its
	/// close button wired up; an empty body keeps the panel hidden.
	/// </summary>
	public IEnumerator _ShowEveryData() {

		WWW www = new WWW(m_HtmlUrl);
		yield return www;

		ZMDebug.Log("dbg text="+www.text);
		
		if (!string.IsNullOrEmpty(www.text)) {
			StartCoroutine(m_HtmlLable.setHtml(www.text));
			m_EverydayUITF.gameObject.SetActive(true);

			UIEventListener.Get(m_EveryDataUICloseButtonGO.gameObject).onClick = (GameObject go) => { 
				m_EverydayUITF.gameObject.SetActive(false);
			};
		}
		else{
			m_EverydayUITF.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the notice once per calendar day by comparing today with the stored timestamp. If
	/// parsing fails, the default DateTime remains and its date never matches today, so the notice
	/// shows.
	/// </summary>
	void _ShowAD() {
		//每天只提示一次
		string lastdatetime = PlayerPrefs.GetString("lastdatetimestampt", string.Empty);
		System.DateTime lastdatetimestampt = new System.DateTime();
		try
		{
			lastdatetimestampt = GameTools.Parse2DateTime(lastdatetime);
		}catch(System.Exception ex)
		{
			ZMDebug.Log(ex.Message);
		}

		if (System.DateTime.Now.Date != lastdatetimestampt.Date) {
			PlayerPrefs.SetString("lastdatetimestampt", System.DateTime.Now.ToString("yyyy-MM-d HH:mm:ss"));
			StartCoroutine(_ShowEveryData());
		}
		else{
			m_EverydayUITF.gameObject.SetActive(false);
		}
	}

	void HandleonLogOut (string result)
	{
		// Only the result "true" detaches the handler and returns to the Welcome scene.
		if(string.Equals(result,"true"))
		{
			SDK360Listener.onLogOut -= HandleonLogOut;
			Application.LoadLevel("Welcome");
		}
	}

	/// <summary>
	/// Reloading Welcome restarts the whole login flow from Awake.
	/// </summary>
	void ReStart()
	{
		 SDK360Binding.ShowToast("连接失败,正在重新进入。。。");
	
		Application.LoadLevel("Welcome");
	}
}
