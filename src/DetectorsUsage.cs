/*
 * Starts two anti-cheat detectors when the component starts and registers callbacks whose only
 * response to a detection is logging a warning.
 */
using UnityEngine;
using CodeStage.AntiCheat.Detectors;

public class DetectorsUsage : SingletonMonoBehaviour<DetectorsUsage> {

	// Use this for initialization
	void Start () {
        SpeedHackDetector.StartDetection(_OnSpeedHackDetected);
        ObscuredCheatingDetector.StartDetection(_OnObscuredTypeCheatingDetected);
	}
	
    private void _OnSpeedHackDetected()
    {
        ZMDebug.LogWarning("Speed hack detected!");
    }

    private void _OnObscuredTypeCheatingDetected()
    {
        ZMDebug.LogWarning("Obscured type cheating detected!");
    }
}
