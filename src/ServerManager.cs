/*
 * Every call to Post runs _Post as its own coroutine on this object, so several requests can be in
 * flight and their callbacks may arrive in a different order from the calls. m_Token, m_ConnectID
 * and m_IsEncrypt are read as each request is built, so changing them affects only later requests.
 * Hash and _ToJson build the JSON objects that callers pass as request data.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

/// <summary>
/// Posts JSON to the game server and calls back with the parsed reply, or null when the request
/// fails. The first address comes from m_ServerRequestURL as set on the scene object; the server
/// list replaces it with the chosen game server.
/// </summary>
public class ServerManager : SingletonMonoBehaviour<ServerManager>
{
	public enum eVersionError
	{
		Err_Noerror = 0,
		Err_ForceUpdate,
		Err_Network,
	}

	public static string m_PlatformAccID;

	public string m_ServerRequestURL;
	public int m_ServerID = 0;
	public string m_Token;
	public string m_ConnectID;
	public bool m_IsEncrypt;
	public DateTime now;
	public GameObject m_LoadingPrefab;

	public string UDID
	{
		get
		{
			// The id is made once and stored in PlayerPrefs, so every later read gives the same
			// value.
			string udid = PlayerPrefs.GetString("UDID", string.Empty);
			if (string.IsNullOrEmpty(udid))
			{
				udid = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString("UDID", udid);
			}
			return udid;
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public static JsonData Hash(params object[] keyValues)
	{
		JsonData data = new JsonData();
		data.SetJsonType(JsonType.Object);
		// Keys and values alternate: Hash("level", 4, "cost", 20L) gives {"level":4,"cost":20}; an
		// odd last key without a value is skipped.
		for (int i = 0; i + 1 < keyValues.Length; i += 2)
		{
			data[keyValues[i].ToString()] = _ToJson(keyValues[i + 1]);
		}
		return data;
	}

	private static JsonData _ToJson(object value)
	{
		if (value is JsonData) return (JsonData)value;
		if (value is int || value is Enum) return new JsonData(Convert.ToInt32(value));
		// Convert.ToInt64 throws OverflowException for a ulong above long.MaxValue.
		if (value is long || value is uint || value is ulong) return new JsonData(Convert.ToInt64(value));
		if (value is bool) return new JsonData((bool)value);
		if (value is float || value is double) return new JsonData(Convert.ToDouble(value));
		// A null value is sent as an empty string, and any type not listed above as its ToString
		// text.
		return new JsonData(null == value ? string.Empty : value.ToString());
	}

	public void CheckVersion(Action<int> callback)
	{
		Post("/version/check/", (data) => {
			// No reply, or a result other than 0, is reported as a network error.
			if (null == data || !data["result"].ToString().Equals("0"))
			{
				callback((int)eVersionError.Err_Network);
			}
			else
			{
				callback((bool)data["data"]["force_update"] ? (int)eVersionError.Err_ForceUpdate : (int)eVersionError.Err_Noerror);
			}
		}, Hash("version", VerInfo.Instance.m_Version));
	}

	public void Post(string path, Action<JsonData> callback, JsonData data = null, bool showLoading = false)
	{
		StartCoroutine(_Post(path, callback, data, showLoading));
	}

	private IEnumerator _Post(string path, Action<JsonData> callback, JsonData data, bool showLoading)
	{
		GameObject loading = null;
		if (showLoading && null != m_LoadingPrefab)
		{
			loading = NGUITools.AddChild(gameObject, m_LoadingPrefab);
		}
		// Without data the body is an empty JSON object.
		string body = null == data ? "{}" : data.ToJson();
		Dictionary<string, string> headers = new Dictionary<string, string>();
		if (!string.IsNullOrEmpty(m_Token)) headers["token"] = m_Token;
		if (!string.IsNullOrEmpty(m_ConnectID)) headers["connect_id"] = m_ConnectID;
		if (m_IsEncrypt)
		{
			body = GameMathf.EncryptDES(body);
			headers["encrypt"] = "1";
		}
		WWW www = new WWW(m_ServerRequestURL + path, Encoding.UTF8.GetBytes(body), headers);
		yield return www;

		if (null != loading)
		{
			Destroy(loading);
		}
		JsonData reply = null;
		// A failed request and unparseable reply text both leave reply null, and the callback
		// still runs with it.
		if (string.IsNullOrEmpty(www.error))
		{
			try
			{
				reply = JsonMapper.ToObject(www.text);
			}
			catch (Exception e)
			{
				ZMDebug.Log(path + ": " + e.Message);
			}
		}
		else
		{
			ZMDebug.Log(path + ": " + www.error);
		}
		if (null != callback)
		{
			callback(reply);
		}
	}
}
