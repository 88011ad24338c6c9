// Stand-in for the CodeStage anti-cheat detectors: they keep the callbacks they are started with; no
// cheating is detected here.
using System;

namespace CodeStage.AntiCheat.Detectors
{
	public static class SpeedHackDetector
	{
		public static Action onDetected { get; private set; }
		public static void StartDetection(Action callback) { onDetected = callback; }
	}

	public static class ObscuredCheatingDetector
	{
		public static Action onDetected { get; private set; }
		public static void StartDetection(Action callback) { onDetected = callback; }
	}
}
