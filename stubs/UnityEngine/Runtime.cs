// Stand-in for Unity's runtime services and built-in components: Debug, Application (Android unless a
// test sets another, the built game's folder), Resources, PlayerPrefs (in memory), WWW (real HTTP;
// jar:file:// read from the folder), Animator, Collider, ParticleSystem, Camera, RenderSettings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer }

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Application
	{
		/// <summary>
		/// Settable, and Android until a test sets another; Unity's Application.platform is
		/// read-only and reports the platform that is actually running.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "assets"); } }
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }
		public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.QueueLoad(name, true); }
		public static void Quit() { Engine.quitRequested = true; }
		/// <summary>
		/// Only prints the address, while Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
		/// <summary>Host side: makes an asset loadable under its path.</summary>
		public static void Register(string path, Object asset) { s_Assets[path] = asset; }
		public static Object Load(string path) { return s_Assets.TryGetValue(path, out Object o) ? o : null; }
		public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
		/// <summary>
		/// Does nothing, while Unity unloads assets that nothing references.
		/// </summary>
		public static void UnloadUnusedAssets() {}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in this dictionary and are gone when the process ends, while Unity
		/// writes PlayerPrefs to persistent storage.
		/// </summary>
		internal static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) { return s_Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { s_Values[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return s_Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { s_Values[key] = value; }
	}

	/// <summary>Finishes its request in the constructor: a GET, or a POST when data is given.</summary>
	public class WWW
	{
		private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string url { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }

		public WWW(string url) : this(url, null, null) {}
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("jar:file://"))
				{
					string[] parts = url.Substring("jar:file://".Length).Split(new[] { "!/" }, 2, StringSplitOptions.None);
					bytes = File.ReadAllBytes(Path.Combine(parts[0], parts[1]));
					return;
				}
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) request.Content = new ByteArrayContent(postData);
				if (headers != null) foreach (KeyValuePair<string, string> h in headers) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
				HttpResponseMessage response = s_Client.Send(request);
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
				bytes = null;
			}
		}
	}

	public class AudioClip : Object {}

	public class AudioSource : Behaviour
	{
		public AudioClip lastPlayed { get; private set; }
		/// <summary>
		/// Only records the clip and plays no sound, unlike Unity.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { lastPlayed = clip; }
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		public string currentState { get; private set; }
		private readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
		public void Play(string stateName) { currentState = stateName; }
		public void SetInteger(string name, int value) { m_Ints[name] = value; }
		public int GetInteger(string name) { return m_Ints.TryGetValue(name, out int v) ? v : 0; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.position + center, Vector3.Scale(size, transform.lossyScale)); } }
	}

	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Sets a flag that nothing clears, while in Unity a system that does not loop stops
		/// playing once its duration has passed.
		/// </summary>
		public void Play() { isPlaying = true; }
	}

	public class Camera : Behaviour
	{
		/// <summary>The screen is the world plane: a screen point maps to the same coordinates.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public static class RenderSettings
	{
		public static Color fogColor;
		public static float fogEndDistance;
		public static float fogDensity;
	}
}
