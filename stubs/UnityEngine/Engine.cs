// Stand-in for the Unity player loop: the frame (Start, Update, coroutines, Invoke, delayed Destroy),
// game time, and the scene and prefab tables that the host (the Player, or a test) fills.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every Step moves game time forward by exactly this fixed amount, so Time.deltaTime is
		/// always 0.1, while in Unity it varies with the real frame rate.
		/// </summary>
		public const float FrameTime = 0.1f;
		internal static int s_BuildingAssets;
		private static List<GameObject> s_SceneObjects;
		private static readonly List<GameObject> s_Roots = new List<GameObject>();
		private static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<float, Action>> s_Timers = new List<KeyValuePair<float, Action>>();
		private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		private static readonly List<KeyValuePair<string, bool>> s_PendingLoads = new List<KeyValuePair<string, bool>>();
		private static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		internal static long s_Frame;
		public static bool quitRequested { get; internal set; }
		public static string loadedLevelName { get; private set; }

		/// <summary>Registers the code that builds a scene's objects; their Awake runs once all exist.</summary>
		public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }

		/// <summary>Builds objects that are assets (prefabs): no lifecycle runs on them.</summary>
		public static GameObject Asset(Func<GameObject> build)
		{
			List<GameObject> sceneObjects = s_SceneObjects;
			s_SceneObjects = null;
			s_BuildingAssets++;
			try { return build(); } finally { s_BuildingAssets--; s_SceneObjects = sceneObjects; }
		}

		/// <summary>Ends every object, timer and table, and sets game time back to zero.</summary>
		public static void Reset()
		{
			foreach (GameObject root in new List<GameObject>(s_Roots)) DestroyNow(root);
			s_Roots.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Timers.Clear();
			s_Scenes.Clear(); s_PendingLoads.Clear();
			Resources.s_Assets.Clear();
			PlayerPrefs.s_Values.Clear();
			s_Frame = 0; Time.time = 0; Time.deltaTime = 0;
			Random.InitState(0);
			quitRequested = false; loadedLevelName = null;
		}

		public static IEnumerable<GameObject> Roots() { return new List<GameObject>(s_Roots); }

		/// <summary>The first active object with this name, searching the scene in order.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject root in Roots())
			{
				GameObject go = Find(root, name);
				if (go != null) return go;
			}
			return null;
		}
		private static GameObject Find(GameObject go, string name)
		{
			if (!go.activeInHierarchy) return null;
			if (go.name == name) return go;
			foreach (Transform child in go.transform.m_Children)
			{
				GameObject found = Find(child.gameObject, name);
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>Runs frames until the given game time has passed (or the game quits).</summary>
		public static void Run(float seconds)
		{
			long frames = (long)Math.Round(seconds / FrameTime);
			for (long i = 0; i < frames && !quitRequested; i++) Step();
		}

		public static void Step()
		{
			s_Frame++;
			Time.deltaTime = FrameTime;
			Time.time = (float)(s_Frame * (double)FrameTime);
			foreach (Behaviour b in s_Behaviours.ToArray())
			{
				if (b.m_Destroyed || b.m_Started || !b.isActiveAndEnabled) continue;
				b.m_Started = true;
				object r = Call(b, "Start");
				if (r is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e);
			}
			foreach (Behaviour b in s_Behaviours.ToArray())
			{
				if (!b.m_Destroyed && b.m_Started && b.isActiveAndEnabled) Call(b, "Update");
			}
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (!co.m_Done && Ready(co)) Advance(co);
			}
			s_Coroutines.RemoveAll(x => x.m_Done);
			RunTimers();
			foreach (KeyValuePair<string, bool> load in s_PendingLoads.ToArray())
			{
				s_PendingLoads.Remove(load);
				LoadNow(load.Key, load.Value);
			}
		}

		private static void RunTimers()
		{
			while (true)
			{
				int i = s_Timers.FindIndex(x => x.Key <= Time.time + 0.0001f);
				if (i < 0) return;
				Action a = s_Timers[i].Value;
				s_Timers.RemoveAt(i);
				Guard(a);
			}
		}

		internal static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				Console.WriteLine("Exception: " + inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace);
			}
		}

		// ---- objects and lifecycle
		internal static void AddRoot(GameObject go)
		{
			if (s_BuildingAssets > 0) { s_SceneObjects?.Add(go); return; }
			if (!s_Roots.Contains(go)) s_Roots.Add(go);
		}
		internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }

		internal static void Awaken(Component c)
		{
			if (!(c is Behaviour b) || b.m_Awoken || b.m_Destroyed) return;
			b.m_Awoken = true;
			s_Behaviours.Add(b);
			Call(b, "Awake");
			if (b.enabled && b.gameObject.activeInHierarchy && !b.m_Destroyed) Call(b, "OnEnable");
		}

		internal static void AwakenTree(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.m_Components.ToArray()) Awaken(c);
			foreach (Transform child in go.transform.m_Children.ToArray()) AwakenTree(child.gameObject);
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is Behaviour b)) continue;
				if (active)
				{
					if (!b.m_Awoken) Awaken(b);
					else if (b.enabled) Call(b, "OnEnable");
				}
				else if (b.m_Awoken && b.enabled)
				{
					Call(b, "OnDisable");
					if (b is MonoBehaviour mb) StopCoroutines(mb);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				if (child.gameObject.m_Active) ActivationChanged(child.gameObject, active);
			}
		}

		internal static object Call(Behaviour b, string method)
		{
			MethodInfo m = FindMethod(b.GetType(), method);
			if (m == null) return null;
			object result = null;
			Guard(() => result = m.Invoke(b, null));
			return result;
		}

		private static MethodInfo FindMethod(Type type, string method)
		{
			string key = type.FullName + "." + method;
			if (s_Methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			}
			s_Methods[key] = m;
			return m;
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_Timers.Add(new KeyValuePair<float, Action>(Time.time + Math.Max(t, 0f), () => DestroyNow(obj)));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.m_Components.ToArray()) EndComponent(c);
				go.m_Destroyed = true;
				if (go.transform.parent != null) go.transform.parent.m_Children.Remove(go.transform);
				s_Roots.Remove(go);
			}
			else if (obj is Component c)
			{
				EndComponent(c);
				c.gameObject.m_Components.Remove(c);
			}
		}

		private static void EndComponent(Component c)
		{
			if (c is Behaviour b && b.m_Awoken && !b.m_Destroyed)
			{
				if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
				Call(b, "OnDestroy");
				s_Behaviours.Remove(b);
				if (b is MonoBehaviour mb) StopCoroutines(mb);
			}
			c.m_Destroyed = true;
		}

		// ---- coroutines and Invoke
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive");
				return null;
			}
			Coroutine co = new Coroutine { m_Owner = owner };
			co.m_Stack.Push(routine);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_Coroutines) if (co.m_Owner == (object)owner) co.m_Done = true;
		}

		private static bool Ready(Coroutine co)
		{
			if (co.m_WaitWWW != null) return co.m_WaitWWW.isDone;
			if (co.m_WaitFor != null) return co.m_WaitFor.m_Done;
			return Time.time + 0.0001f >= co.m_WaitUntil;
		}

		private static void Advance(Coroutine co)
		{
			co.m_WaitWWW = null; co.m_WaitFor = null; co.m_WaitUntil = 0;
			while (co.m_Stack.Count > 0 && !co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool more = false;
				Guard(() => more = top.MoveNext());
				if (!more) { co.m_Stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
				if (y is WaitForSeconds w) co.m_WaitUntil = Time.time + w.m_Seconds;
				else if (y is WWW www) co.m_WaitWWW = www;
				else if (y is Coroutine other) co.m_WaitFor = other;
				else co.m_WaitUntil = Time.time + FrameTime / 2;
				return;
			}
			co.m_Done = true;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			s_Timers.Add(new KeyValuePair<float, Action>(Time.time + time, () =>
			{
				if (owner.m_Destroyed) return;
				MethodInfo m = FindMethod(owner.GetType(), method);
				if (m != null) m.Invoke(owner, null);
			}));
		}

		// ---- scenes
		internal static void QueueLoad(string name, bool additive)
		{
			s_PendingLoads.Add(new KeyValuePair<string, bool>(name, additive));
		}

		private static void LoadNow(string name, bool additive)
		{
			if (!s_Scenes.TryGetValue(name, out Action build)) { Debug.LogError("Scene not found: " + name); return; }
			if (!additive)
			{
				foreach (GameObject root in Roots()) if (!root.m_KeepOnLoad) DestroyNow(root);
				loadedLevelName = name;
			}
			List<GameObject> created = new List<GameObject>();
			s_SceneObjects = created;
			s_BuildingAssets++;
			try { Guard(build); }
			finally { s_BuildingAssets--; s_SceneObjects = null; }
			foreach (GameObject go in created) go.m_IsAsset = false;
			List<GameObject> roots = created.FindAll(x => x.transform.parent == null);
			foreach (GameObject go in roots) if (!s_Roots.Contains(go)) s_Roots.Add(go);
			foreach (GameObject go in roots) AwakenTree(go);
		}
	}
}
