// Stand-in for the NGUI interface kit: widgets that keep their values (labels, sprites, sliders,
// inputs, buttons), a grid that lays out its children, the click listener, NGUITools, tweens that run
// over their duration and then call their finish callbacks, EventDelegate and UICamera's touch.
// Written from the scripts' calls, not from NGUI's source.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public float alpha = 1f;
}

public class UILabel : UIWidget
{
	public string text;
}

public class UISprite : UIWidget
{
	public string spriteName;
	public void MakePixelPerfect() {}
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UIScrollBar : UISlider {}
public class UIScrollView : MonoBehaviour {}

public class UIInput : MonoBehaviour
{
	public string value = string.Empty;
	public string defaultText = string.Empty;
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }
	public State state { get; private set; }
	public void SetState(State value, bool instant) { state = value; }
}

public class UIButton : UIButtonColor
{
	/// <summary>A disabled button does not take clicks: its collider follows this flag.</summary>
	public bool isEnabled
	{
		get { Collider c = collider; return enabled && (c == null || c.enabled); }
		set
		{
			Collider c = collider;
			if (c != null) c.enabled = value;
			SetState(value ? State.Normal : State.Disabled, true);
		}
	}
}

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 100f;
	/// <summary>Places the active children in a column, in their order.</summary>
	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(0, -cellHeight * i++, 0);
		}
	}
}

public class UISpriteData
{
	public string name;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public UISpriteData GetSprite(string name) { return spriteList.Find(x => x.name == name); }
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}
}

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
	}
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	private static Camera s_Camera;
	public static Camera currentCamera
	{
		get
		{
			if (s_Camera == null) s_Camera = new GameObject("UICamera").AddComponent<Camera>();
			return s_Camera;
		}
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}
	public static void Destroy(UnityEngine.Object obj) { UnityEngine.Object.Destroy(obj); }
}

/// <summary>A handler in a list: either a method named on a script (as a prefab wires it) or a
/// delegate added from code, with or without one argument.</summary>
[Serializable]
public class EventDelegate
{
	public delegate void Callback();
	public MonoBehaviour target;
	public string methodName;
	[NonSerialized] private Delegate m_Callback;

	public EventDelegate() {}
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	public static void Add(List<EventDelegate> list, Callback callback) { list.Add(new EventDelegate { m_Callback = callback }); }
	public static void Add(List<EventDelegate> list, Delegate callback) { list.Add(new EventDelegate { m_Callback = callback }); }

	public static void Execute(List<EventDelegate> list, params object[] args)
	{
		foreach (EventDelegate d in list.ToArray())
		{
			if (d.m_Callback != null)
			{
				if (d.m_Callback.Target is UnityEngine.Object o && o == null) continue;
				d.m_Callback.DynamicInvoke(d.m_Callback.Method.GetParameters().Length == 0 ? null : args);
			}
			else if (d.target != null)
			{
				d.target.GetType().GetMethod(d.methodName).Invoke(d.target, null);
			}
		}
	}
}

public class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	private float m_Factor;
	private float m_Direction = 1f;

	/// <summary>Back to the start of the direction it plays in: the start playing forward, the end in reverse.</summary>
	public void ResetToBeginning()
	{
		m_Factor = m_Direction < 0 ? 1f : 0f;
		Sample(m_Factor);
	}

	public void Play(bool forward)
	{
		m_Direction = forward ? 1f : -1f;
		enabled = true;
	}

	protected virtual void Sample(float factor) {}

	void Update()
	{
		m_Factor += m_Direction * (duration > 0 ? Time.deltaTime / duration : 1f);
		bool done = m_Factor >= 1f || m_Factor <= 0f;
		m_Factor = Mathf.Clamp01(m_Factor);
		Sample(m_Factor);
		if (done)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void Sample(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;
	protected override void Sample(float factor) { transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor)); }
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;
	protected override void Sample(float factor) { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.alpha = Mathf.Lerp(from, to, factor); }
}
