/*
 * Checks that LoadingController keeps its ring root hidden until about one second has passed, then
 * shows it.
 */
using UnityEngine;
using Xunit;

public class LoadingTests
{
	[Fact]
	public void RingIsHiddenAtStartAndShownAfterOneSecond()
	{
		Engine.Reset();
		LoadingController ring = new GameObject("Loading").AddComponent<LoadingController>();
		ring.mLoadRoot = new GameObject("mLoadRoot").transform;
		ring.mLoadRoot.parent = ring.transform;
		Engine.Step();
		Assert.False(ring.mLoadRoot.gameObject.activeSelf);
		Engine.Run(0.8f);
		Assert.False(ring.mLoadRoot.gameObject.activeSelf);
		// 0.8 plus 0.3 seconds crosses the one-second mark.
		Engine.Run(0.3f);
		Assert.True(ring.mLoadRoot.gameObject.activeSelf);
	}
}
