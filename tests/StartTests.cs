using Start;
using UnityEngine;
using Xunit;

// The game runs on one static scene, so its tests run one at a time.
public class StartTests
{
	[Fact]
	public void StartKeepsTheScreenAwake() {
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		Scene.Build();
		Player.Frame();
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
	}
}
