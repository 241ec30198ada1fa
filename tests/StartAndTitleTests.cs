/*
 * Checks the game from launch to the title screen using scripted steps passed to Run. Saved
 * PlayerPrefs values must reach Global state at start-up, and the title labels, prompt and
 * background follow a timeline. The start, more-games, about and back-key inputs must lead to
 * their scene, Android call or panel.
 */
using UnityEngine;
using Xunit;

public class StartAndTitleTests : GameTest {
	[Fact]
	public void StartLoadsTheSavedValuesAndGoesThroughTheIntroToTheTitle() {
		// These are seeded before the first step so the start-up load has non-default values to
		// read: 7 gold bars, the flag at achievement index 3, and a music volume of zero that the
		// later log line checks.
		PlayerPrefs.SetInt("total_gold_bar_count", 7);
		PlayerPrefs.SetInt("is_achieved_03", 1);
		PlayerPrefs.SetFloat("bgm_volume", 0f);
		Run("run 1");

		Assert.True(Logged("[Screen] 1136x640"));
		Assert.True(Logged("[Scene] LoadingScene"));
		Assert.True(Logged("[Movie] WatchTower.mp4 plays full screen"));
		Assert.Equal("TitleScene", Engine.sceneName);
		// The first chapter must hold at least 80 stages, because survival mode reads stages 20 to
		// 79 of it.
		Assert.True(Global.chapterInfoList[0].stageInfoList.Count >= 80);
		Assert.Equal(7, Global.totalGoldBarCount);
		Assert.True(Global.isAchieved[3]);
		// Index 4 was never saved, so it stays false; only the seeded flag is read as set.
		Assert.False(Global.isAchieved[4]);
		Assert.True(Logged("bgmAudioSource plays titleMusic looped at volume 0"));
		Assert.Equal("Managers(Clone)", Global.soundManager.gameObject.name);
	}

	[Fact]
	public void TitleShowsItsLabelsAndAnimatesThePromptIn() {
		Run("run 1");
		SpriteText prompt = Field<SpriteText>("touchToStartText");
		Assert.Equal("Ver. 0.5", Field<SpriteText>("versionLabel").Text);
		Assert.Equal(Localize.textTitleTouchToStart, prompt.Text);
		Assert.Equal(Localize.textTitleAskQuit, Field<SpriteText>("askQuitText").Text);
		Assert.Equal(Localize.textAlertYes, Field<SpriteText>("yesAnswerLabel").Text);
		// One step in, the prompt is still hidden, the more-games button is inactive and the
		// background is scaled to 0.95; all three change by 3.5 or 4.
		Assert.True(prompt.IsHidden());
		Assert.False(Field<UIButton>("buttonMoreGame").gameObject.activeInHierarchy);
		Assert.Equal(0.95f, Field<GameObject>("background").transform.localScale.x, 2);

		Run("run 3.5");
		Assert.False(prompt.IsHidden());
		Assert.True(Field<UIButton>("buttonMoreGame").gameObject.activeInHierarchy);
		Run("run 4");
		Assert.Equal(1f, Field<GameObject>("background").transform.localScale.x, 2);
		// At 4 the background has finished its scale to 1 and is centred at x 0.
		Assert.Equal(0f, Field<GameObject>("background").transform.localPosition.x, 1);
	}

	[Fact]
	public void StartButtonFadesOutToTheSlotScene() {
		// buttonStatGame is the button name as it stands.
		Run("run 1", "tap buttonStatGame");
		Assert.True(Logged("fxAudioSource plays buttonCompleted once"));
		Run("run 2");
		Assert.Equal("SlotScene", Engine.sceneName);
	}

	[Fact]
	public void MoreGamesButtonCallsTheAndroidSide() {
		// The more-games button only becomes active after about 3.5, so the test runs to 5 before
		// tapping.
		Run("run 5", "tap buttonMoreGame");
		Assert.Contains("payWrapper.Unity_MoreGame()", AndroidJavaObject.calls);
	}

	[Fact]
	public void AboutPictureDisablesTheButtonsUntilItsExit() {
		Run("run 5", "tap buttonAboutGame");
		Assert.True(Field<GameObject>("gAboutGamePic").activeInHierarchy);
		// While the about picture is up, the more-games tap must reach no Android call.
		Run("tap buttonMoreGame");
		Assert.Empty(AndroidJavaObject.calls);

		Run("tap buttonExitAboutGamePic");
		Assert.False(Field<GameObject>("gAboutGamePic").activeInHierarchy);
		Assert.True(Field<UIButton>("buttonAboutGame").enabled);
		Run("tap buttonMoreGame");
		// Single means exactly one call, the one made after the picture closed.
		Assert.Single(AndroidJavaObject.calls);
	}

	[Fact]
	public void BackKeyOpensTheQuitPanelWhoseAnswersCloseOrQuit() {
		// The back input is sent as the Escape key.
		Run("run 2", "key Escape");
		Assert.True(Field<GameObject>("askQuitPanel").activeInHierarchy);
		Run("tap OnQuitNoButtonClicked");
		Assert.False(Field<GameObject>("askQuitPanel").activeInHierarchy);
		// Declining puts timeScale back to 1, while accepting sets it to 0 and requests a quit.
		Assert.Equal(1f, Time.timeScale);

		Run("key Escape", "tap OnQuitYesButtonClicked");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Engine.quitRequested);
	}
}
