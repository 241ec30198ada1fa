/*
 * Covers the slot scene reached from the title. It checks what the scene shows for saved and empty
 * slots and in the achievement list, starting or continuing a story, the paid survival unlock,
 * deleting slots, the gift pack, and the exit, restore, back and reset controls. Each test seeds
 * PlayerPrefs keys before ToSlots opens the scene, then reads its fields by path. Billing requests
 * appear in AndroidJavaObject.calls, and an order comes back paid only where
 * AndroidJavaObject.answersPaid is set.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SlotTests : GameTest {
	/// <summary>
	/// From the title it waits 2 s, taps the start button, then waits 3 s for the slot scene.
	/// </summary>
	static void ToSlots() { Run("run 2", "tap buttonStatGame", "run 3"); }

	/// <summary>
	/// Slot keys end in a two-digit slot number, built here as 0 followed by the slot, so this only
	/// works for slots 0 to 9.
	/// </summary>
	static void SaveSlot(int slot, int chapter, int stage) {
		PlayerPrefs.SetInt("current_chapter_idx_in_slot_0" + slot, chapter);
		PlayerPrefs.SetInt("current_stage_idx_in_slot_0" + slot, stage);
	}

	static string Text(string field) { return Field<SpriteText>(field).Text; }

	static bool Hidden(string field) { return Field<SpriteText>(field).IsHidden(); }

	static bool Active(string field) { return Field<GameObject>(field).activeInHierarchy; }

	/// <summary>
	/// The survival slot counts as locked while its button is disabled.
	/// </summary>
	static bool Locked() { return Field<UIButton>("slotButtons[1]").controlState == UIButton.CONTROL_STATE.DISABLED; }

	[Fact]
	public void OpeningShowsTheSavedSlotTheNewSlotAndTheAchievementList() {
		PlayerPrefs.SetInt("total_gold_bar_count", 42);
		PlayerPrefs.SetInt("is_achieved_11", 1);
		PlayerPrefs.SetInt("total_kills_count", 321);
		SaveSlot(0, 0, 4);
		// 90061 s of play is 25 h, 1 min and 1 s, shown as 25:01:01 with the hours not wrapped at
		// 24.
		PlayerPrefs.SetInt("play_time_in_slot_00", 90061);
		ToSlots();

		Assert.True(Logged("bgmAudioSource plays slotMusic looped"));
		Assert.Equal("42", Text("totalGoldBarCountLabel"));
		Assert.Equal("第1章", Text("chapterNumberLabels[0]"));
		Assert.Equal("第5天", Text("stageNumberLabels[0]"));
		Assert.Equal("25:01:01", Text("timeLabels[0]"));
		Assert.Equal("42", Text("goldBarCountLabels[0]"));
		// Slot 0 has a save, so its new-game text is hidden, while slot 1 has none and shows it.
		Assert.True(Hidden("newGameTexts[0]") && Hidden("allMissionCompletedText"));
		Assert.True(!Hidden("newGameTexts[1]") && Text("newGameTexts[1]") == Localize.textSlotNewGame);

		// The list holds 22 achievements, and only index 11 is saved as achieved. Kill progress
		// reads 321 of 5000, and index 11 has no progress text at all.
		Assert.Equal(22, Field<UIScrollList>("achievementScrollList").Count);
		Assert.Equal("Lock", Field<PackedSprite>("achievementAchievedPackedSprites[0]").CurrentAnim);
		Assert.Equal("UnLock", Field<PackedSprite>("achievementAchievedPackedSprites[11]").CurrentAnim);
		Assert.Equal(Localize.textSlotProgress + " : 321 / 5000", Text("achievementProgressSpriteTextes[0]"));
		Assert.Null(Field<SpriteText>("achievementProgressSpriteTextes[11]"));
	}

	[Fact]
	public void NewStoryGameSavesTheStartingKitAndLoadsTheBattle() {
		ToSlots();
		SpriteText tip = Field<SpriteText>("tipText");
		Run("tap slotButtons[0]");
		// A new story game saves its starting kit before loading: weapon 01_00 owned, detail 0 in
		// equip slot 1 and -1 in slot 2, support ammo 5 and 3, and base HP level 0 at 100 HP.
		Assert.Equal(1, PlayerPrefs.GetInt("have_weapon_01_00_in_slot_00"));
		Assert.Equal(0, PlayerPrefs.GetInt("equip_weaponDetail_01_in_slot_00"));
		Assert.Equal(-1, PlayerPrefs.GetInt("equip_weaponDetail_02_in_slot_00"));
		Assert.Equal(5, PlayerPrefs.GetInt("have_support_ammo_count_00_in_slot_00"));
		Assert.Equal(3, PlayerPrefs.GetInt("have_support_ammo_count_01_in_slot_00"));
		Assert.Equal(0, PlayerPrefs.GetInt("base_hp_level_in_slot_00"));
		Assert.Equal(100f, PlayerPrefs.GetFloat("remain_base_hp_in_slot_00"));

		// The slot scene stays for 1.5 s and has switched to BattleScene a second later, with the
		// tip text showing the current tip.
		Run("run 1.5");
		Assert.Equal("SlotScene", Engine.sceneName);
		Run("run 1");
		Assert.Equal("BattleScene", Engine.sceneName);
		Assert.Equal(Localize.textTipList[Global.currentTipIdx], tip.Text);
	}

	[Fact]
	public void ContinueLoadsTheSavedStoryAndLoadsTheBattle() {
		SaveSlot(0, 0, 7);
		PlayerPrefs.SetInt("total_money_in_slot_00", 1234);
		PlayerPrefs.SetInt("have_support_ammo_count_01_in_slot_00", 2);
		PlayerPrefs.SetInt("have_trap_ammo_count_00_in_slot_00", 4);
		PlayerPrefs.SetInt("have_assistance_01_in_slot_00", 1);
		PlayerPrefs.SetInt("base_hp_level_in_slot_00", 2);
		PlayerPrefs.SetFloat("remain_base_hp_in_slot_00", 180f);
		ToSlots();
		// Continuing loads each saved key into the globals. Keys never saved read as 0 or false,
		// as with support ammo 0 and trap ammo 1.
		Run("tap slotButtons[0]");

		Assert.True(Logged("fxAudioSource plays buttonCompleted"));
		Assert.Equal(7, Global.currentStageIdxs[0]);
		Assert.Equal(1234, Global.totalMoneys[0]);
		Assert.Equal(new[] { 0, 2 }, Global.haveSupportAmmoCounts);
		Assert.Equal(new[] { 4, 0 }, Global.haveTrapAmmoCounts);
		Assert.Equal(new[] { false, true }, Global.haveAssistances);
		Assert.Equal(2, Global.currentBaseHpLevel);
		Assert.Equal(180f, Global.remainBaseHp);
		Run("run 3");
		Assert.Equal("BattleScene", Engine.sceneName);
	}

	[Fact]
	public void StoryPastChapter0IsCompletedAndPastTheLastChapterToBeContinued() {
		// Chapter index 1, with only one chapter in the list, is past the end, so the slot shows
		// the completed texts and hides its button.
		SaveSlot(0, 1, 0);
		ToSlots();
		Assert.False(Field<PackedSprite>("toBeContinuedTexts[0]").IsHidden());
		Assert.False(Hidden("allMissionCompletedText"));
		Assert.True(Hidden("chapterNumberLabels[0]") && Hidden("stageNumberLabels[0]"));
		Assert.True(Field<UIButton>("slotButtons[0]").IsHidden());

		Host.Start(null);
		SaveSlot(0, 1, 0);
		Run("run 2");
		// Adding a second chapter puts chapter 2 in the labels, yet tapping the slot plays the
		// error sound and stays in the slot scene.
		Global.chapterInfoList.Add(new ChapterInfo());
		Run("tap buttonStatGame", "run 3");
		Assert.Equal("第2章", Text("chapterNumberLabels[0]"));
		Run("tap slotButtons[0]", "run 3");
		Assert.True(Logged("fxAudioSource plays buttonErrorSound"));
		Assert.False(Active("lockFilterButton"));
		Assert.Equal("SlotScene", Engine.sceneName);
	}

	[Fact]
	public void SurvivalStaysLockedWhileTheOrderIsUnpaid() {
		ToSlots();
		Assert.True(Locked() && Active("purchaseSurvivalUnlockPanel"));
		// Buying the survival unlock sends order 4. Left unpaid, the slot stays disabled and no
		// unlock key is saved.
		Run("tap slotButtons[1]", "tap OnPurchaseSurvivalUnlockButtonClicked", "run 0.1");
		Assert.Contains("payWrapper.Unity_Order(4)", AndroidJavaObject.calls);
		Assert.True(Locked() && Active("purchaseSurvivalUnlockPanel"));
		Assert.False(PlayerPrefs.HasKey("survival_mode_unlocked"));
	}

	[Fact]
	public void PaidUnlockOpensSurvivalWhoseNewGameSavesTheFullArsenal() {
		AndroidJavaObject.answersPaid = true;
		ToSlots();
		// A paid order saves the unlock key and hides the purchase panel.
		Run("tap OnPurchaseSurvivalUnlockButtonClicked", "run 0.1");
		Assert.Equal(1, PlayerPrefs.GetInt("survival_mode_unlocked"));
		Assert.False(Active("purchaseSurvivalUnlockPanel"));

		// A new survival game saves a fuller kit than a story game, for example weapon 03_02, 40
		// rounds for detail 09, $5000, 300 HP and 5 charges of trap 1.
		Run("tap slotButtons[1]");
		Assert.Equal(1, PlayerPrefs.GetInt("have_weapon_03_02_in_slot_01"));
		Assert.Equal(40, PlayerPrefs.GetInt("have_weaponDetail_ammo_count_09_in_slot_01"));
		Assert.Equal(5000, PlayerPrefs.GetInt("total_money_in_slot_01"));
		Assert.Equal(300f, PlayerPrefs.GetFloat("remain_base_hp_in_slot_01"));
		Assert.Equal(5, PlayerPrefs.GetInt("have_trap_ammo_count_01_in_slot_01"));
		Run("run 3");
		Assert.Equal("BattleScene", Engine.sceneName);
	}

	[Fact]
	public void DeletingAFinishedStoryStartsANewGameFromTheFirstChapter() {
		SaveSlot(0, 1, 0);
		PlayerPrefs.SetInt("total_money_in_slot_00", 1234);
		ToSlots();
		// Deleting a completed story brings its button back, and the next tap starts chapter 0,
		// day 0 with the money reset to 0.
		Run("tap deleteButtons[0]", "tap OnDeleteYesButtonClicked");
		Assert.False(Field<UIButton>("slotButtons[0]").IsHidden());
		Run("tap slotButtons[0]", "run 3");
		Assert.Equal("BattleScene", Engine.sceneName);
		Assert.Same(Global.chapterInfoList[0].stageInfoList[0], Global.currentStageInfo);
		Assert.Equal(0, Global.totalMoneys[0]);
	}

	[Fact]
	public void DeleteAsksThenNoKeepsAndYesClearsTheSlot() {
		SaveSlot(0, 0, 3);
		ToSlots();
		// Delete asks first, with the fade filter up behind the panel. No keeps the save. Yes
		// removes the slot's keys, shows the new-game text, hides the delete button and drops the
		// filter.
		Run("tap deleteButtons[0]");
		Assert.True(Active("askDeletePanel"));
		Assert.True(Field<UIButton>("mainFadeFilter").gameObject.activeSelf);
		Run("tap OnDeleteNoButtonClicked");
		Assert.False(Active("askDeletePanel"));
		Assert.True(PlayerPrefs.HasKey("current_stage_idx_in_slot_00"));

		Run("tap deleteButtons[0]", "tap OnDeleteYesButtonClicked");
		Assert.False(PlayerPrefs.HasKey("current_stage_idx_in_slot_00"));
		Assert.False(Hidden("newGameTexts[0]"));
		Assert.True(Field<UIButton>("deleteButtons[0]").IsHidden());
		Assert.False(Field<UIButton>("mainFadeFilter").gameObject.activeSelf);
	}

	[Fact]
	public void DeletingTheSurvivalSlotKeepsTheStorySlotAndLocksSurvivalAgain() {
		SaveSlot(0, 0, 3);
		SaveSlot(1, 0, 9);
		PlayerPrefs.SetInt("best_kills_count_in_slot_01", 77);
		ToSlots();
		// The survival slot shows its best kill count, 77.
		Assert.Equal("杀敌77", Text("bestKillsCountLabel"));
		// Deleting slot 1 leaves slot 0's keys and labels alone and locks survival again.
		Run("tap deleteButtons[1]", "tap OnDeleteYesButtonClicked");
		Assert.True(PlayerPrefs.HasKey("current_stage_idx_in_slot_00"));
		Assert.Equal("第4天", Text("stageNumberLabels[0]"));
		Assert.False(Hidden("newGameTexts[1]"));
		Assert.True(Locked());
	}

	[Fact]
	public void AchievementsButtonOpensTheListAndBackClosesIt() {
		ToSlots();
		Run("tap OnAchievementsButtonClicked");
		Assert.True(Active("achievementPanel"));
		Run("tap OnAchievementBackButtonClicked");
		Assert.False(Active("achievementPanel"));
	}

	[Fact]
	public void GiftPackFreezesTimeGoesToTheUnpaidBillingAndCloses() {
		// The gift button needs the tutorial to have been played, and opening the gift panel stops
		// time.
		PlayerPrefs.SetInt("is_tutorial_played", 1);
		ToSlots();
		Assert.False(Field<UIButton>("giftButton").IsHidden());
		Run("tap OnShowGiftClicked");
		Assert.True(Active("giftPanel"));
		Assert.Equal(0f, Time.timeScale);
		// Buying sends order 6. Left unpaid, no purchase flag is saved, and closing the panel
		// restores time.
		Run("tap OnBuyGiftClicked", "run 0.1", "tap OnCloseGiftClicked");
		Assert.Contains("payWrapper.Unity_Order(6)", AndroidJavaObject.calls);
		Assert.False(PlayerPrefs.HasKey("giftPack_flag"));
		Assert.False(Active("giftPanel"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void GiftButtonIsHiddenBeforeTheTutorialAndOnceThePackIsBought() {
		ToSlots();
		// Without the tutorial flag, or once the pack is bought, the gift button stays hidden.
		Assert.True(Field<UIButton>("giftButton").IsHidden());
		Host.Start(null);
		PlayerPrefs.SetInt("is_tutorial_played", 1);
		PlayerPrefs.SetInt("giftPack_flag", 1);
		ToSlots();
		Assert.True(Field<UIButton>("giftButton").IsHidden());
	}

	[Fact]
	public void ExitCallsAndroidRestoreLocksTheBackKeyAndBackOrToTitleLeave() {
		ToSlots();
		// Restore from the exit menu calls the billing exit and raises the in-app lock filter, and
		// while it is up the back key leaves the slot scene in place.
		Run("tap buttonExitGame", "tap OnRestoreButtonClicked");
		Assert.Contains("payWrapper.Unity_Exit()", AndroidJavaObject.calls);
		Assert.True(Active("inAppLockFilter"));
		Run("key Escape", "run 2");
		Assert.Equal("SlotScene", Engine.sceneName);
		// Once CloseLoading drops the lock, back leads to the title. With the first start and the
		// to-title button, that makes three title loads.
		Run("tap CloseLoading", "key Escape", "run 2", "tap buttonStatGame", "run 3", "tap OnToTitleButtonClicked", "run 2");
		Assert.Equal(3, Engine.log.Count(line => line.Contains("[Scene] TitleScene")));
	}

	[Fact]
	public void ResetDeletesEverySavedValueAndQuits() {
		SaveSlot(0, 0, 3);
		ToSlots();
		// Reset wipes every saved key, not only this slot's, and asks the game to quit.
		Run("tap OnResetButtonClicked");
		Assert.Empty(PlayerPrefs.Lines());
		Assert.True(Engine.quitRequested);
	}
}
