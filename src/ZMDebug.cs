/*
 * Passes messages straight to Unity's Debug.Log and Debug.LogWarning.
 */
using UnityEngine;

public class ZMDebug
{
	public static void Log(object message)
	{
		Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		Debug.LogWarning(message);
	}
}
