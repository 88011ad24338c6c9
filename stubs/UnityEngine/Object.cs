// Stand-in for Unity's engine core (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour):
// objects with Unity's null test for destroyed objects, Instantiate that deep-copies a tree, delayed
// Destroy, and the script lifecycle found by name. Written from the scripts' calls, not Unity's source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute {}

	public class Object
	{
		internal bool m_Destroyed;
		public string name;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.m_Destroyed, bNull = b is null || b.m_Destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && m_Destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original)
		{
			if (original is GameObject go) return Cloner.CloneTree(go);
			if (original is Component c)
			{
				GameObject copy = Cloner.CloneTree(c.gameObject);
				return copy.GetComponent(c.GetType());
			}
			// Other Object kinds throw in this stub, whereas Unity's Instantiate also copies
			// objects that are neither GameObjects nor Components.
			throw new ArgumentException("Instantiate: " + original);
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (obj is null || obj.m_Destroyed) return;
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj is Component c ? c.gameObject : obj as GameObject;
			if (go != null) go.transform.root.gameObject.m_KeepOnLoad = true;
		}
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject root in Engine.Roots())
			{
				Component c = root.FindInChildren(type, false);
				if (c != null) return c;
			}
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_Active = true;
		internal bool m_KeepOnLoad;
		internal bool m_IsAsset;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") {}
		public GameObject(string name)
		{
			this.name = name;
			m_IsAsset = Engine.s_BuildingAssets > 0;
			transform = new Transform();
			transform.Attach(this);
			m_Components.Add(transform);
			Engine.AddRoot(this);
		}

		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy
		{
			get { return m_Active && !m_Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public GameObject gameObject { get { return this; } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			if (!m_IsAsset && was != activeInHierarchy) Engine.ActivationChanged(this, !was);
		}

		/// <summary>Calls the named method, with the value when it takes one, on every script here.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (Component c in m_Components.ToArray())
			{
				// The options argument is ignored, so a missing receiver passes silently here,
				// whereas Unity with RequireReceiver logs an error.
				MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m != null) Engine.Guard(() => m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }));
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.Attach(this);
			m_Components.Add(c);
			if (!m_IsAsset && activeInHierarchy) Engine.Awaken(c);
			return c;
		}

		public Component GetComponent(Type type) { return m_Components.Find(x => type.IsInstanceOfType(x) && !x.m_Destroyed); }
		public T GetComponent<T>() { return (T)(object)m_Components.Find(x => x is T && !x.m_Destroyed); }
		public T GetComponentInChildren<T>() { return (T)(object)FindInChildren(typeof(T), false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		internal Component FindInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in transform.m_Children)
			{
				c = child.gameObject.FindInChildren(type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}
		internal void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_Components) if (c is T t && !c.m_Destroyed) list.Add(t);
			foreach (Transform child in transform.m_Children) child.gameObject.Collect(list, includeInactive);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; private set; }
		public Transform transform { get { return gameObject.transform; } }
		public Collider collider { get { return gameObject.GetComponent<Collider>(); } }
		internal virtual void Attach(GameObject go) { gameObject = go; name = go.name; }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool m_Awoken, m_Started;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (m_Awoken && gameObject.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal float m_WaitUntil;
		internal WWW m_WaitWWW;
		internal Coroutine m_WaitFor;
		internal bool m_Done;
	}

	public class YieldInstruction {}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	/// <summary>Copies a GameObject tree as Unity's Instantiate does: the serialized fields of each
	/// component (public or [SerializeField], not [NonSerialized]) are copied, and references into the
	/// copied tree point to the copies.</summary>
	internal static class Cloner
	{
		public static GameObject CloneTree(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			// Every copy keeps its original's name in this stub, whereas Unity names the root copy
			// with "(Clone)" appended.
			GameObject copy = CopyObjects(original, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, src.GetType(), map);
			}
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			if (copy.activeInHierarchy) Engine.AwakenTree(copy);
			return copy;
		}

		private static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			Engine.s_BuildingAssets++;
			GameObject go = new GameObject(src.name);
			Engine.s_BuildingAssets--;
			go.m_Active = src.m_Active;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType());
				cc.Attach(go);
				if (c is Behaviour b) ((Behaviour)cc).m_Enabled = b.m_Enabled;
				go.m_Components.Add(cc);
				map[c] = cc;
			}
			if (parent != null) go.transform.SetParentLocal(parent);
			foreach (Transform child in src.transform.m_Children)
			{
				GameObject cgo = CopyObjects(child.gameObject, go.transform, map);
				cgo.transform.localPosition = child.localPosition;
				cgo.transform.localRotation = child.localRotation;
				cgo.transform.localScale = child.localScale;
			}
			go.m_IsAsset = false;
			if (parent == null) Engine.AddRoot(go);
			return go;
		}

		private static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
					if (!IsSerializable(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		private static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			return t.IsValueType || t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type t = value.GetType();
			if (t.IsValueType || value is string) return value;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			object obj = Activator.CreateInstance(t, true);
			CopyFields(value, obj, t, map);
			return obj;
		}
	}
}
