using Achievement;
using Start;
using UnityEngine;
using Xunit;

public class AchievementTests
{
	static AchievementTracker Start(bool clearPrefs) {
		if (clearPrefs) Player.Reset(true);
		Scene.Build();
		Player.Frame();
		return Player.Lookup("Achievements").GetComponent<AchievementTracker>();
	}

	static GameObject Block { get { return Player.Lookup("Achievements/nGuiRoot/AchCamera/Anchor/Popup/AchBlock"); } }

	[Fact]
	public void CapturingTenBombsEarnsItOnceWithAPopup() {
		AchievementTracker tracker = Start(true);
		for (int i = 0; i < 11; i++) tracker._ach10Bomb.Value++;
		AchievementManager.AchievementState s = AchievementManager.Instance.GetAchievementState("Ach10Bomb");
		Assert.True(s.completed);
		Assert.Equal(11, s.progressValue);
		Assert.Equal("10 Bombs\nCollect 10 bombs", Scene.Text(Block.transform.Find("Label").gameObject));
		Player.Run(6.1f);
		Assert.False(Block.active);
	}

	[Fact]
	public void SavedAchievementsComeBackOnTheNextStart() {
		AchievementTracker tracker = Start(true);
		for (int i = 0; i < 10; i++) tracker._ach10Bomb.Value++;
		tracker._ach50Bomb.Value += 10;
		Player.Lookup("Achievements").GetComponent<AchievementSaveAndLoad>().SaveAchList();
		tracker = Start(false);
		Assert.True(AchievementManager.Instance.GetAchievementState("Ach10Bomb").completed);
		Assert.Equal(10, AchievementManager.Instance.GetAchievementState("Ach50Bomb").progressValue);
		Assert.False(Block.active);
		tracker._ach50Bomb.Value++;
		Assert.Equal(11, AchievementManager.Instance.GetAchievementState("Ach50Bomb").progressValue);
	}
}
