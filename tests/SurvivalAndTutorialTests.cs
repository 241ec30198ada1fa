/*
 * Covers survival mode and the first-stage tutorial. Survival, started as StartBattle(1, 0),
 * gathers its waves from stages 20 to 79 of the first chapter in shuffled order, loops back to
 * wave 0 past the end and scores when the base falls. A second test restarts the host on the same
 * save file to check that the best record and arsenal carry over. The tutorial test plays through
 * each prompt in turn using Fire and checks that the tutorial is not repeated after a restart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SurvivalAndTutorialTests : GameTest {
	[Fact]
	public void SurvivalReplaysShuffledWavesUntilTheBaseFallsAndKeepsTheBest() {
		StartBattle(1, 0);
		// Skip(20).Take(60) covers stages 20 to 79, so the survival stage holds all of their
		// waves. The next line checks that the shuffle moved stage 20's first wave away from the
		// front.
		Assert.Equal(Global.chapterInfoList[0].stageInfoList.Skip(20).Take(60).Sum(stage => stage.waveInfoList.Count), Global.currentStageInfo.waveInfoList.Count);
		Assert.NotEqual(Global.chapterInfoList[0].stageInfoList[20].waveInfoList[0], Global.currentStageInfo.waveInfoList[0]);
		Assert.All(Battle.enemyButtons, button => Assert.False(button.IsHidden()));
		// The best-record label starts at 0 kills and, after the first kill, changes to mark a new
		// record.
		Assert.Equal("最佳记录 :杀敌 0", Battle.bestRecordLabel.Text);
		Run("run 4", "tap OnTrapCompletedButtonClicked", "run 5");
		Assert.Equal(BattleSceneController.States.Battle, Battle.state);
		Global.enemyUnitControllerList[0].TakeDamage(9999f);
		Run("run 0.2");
		Assert.Equal("杀敌: 1", Battle.currentRecordLabel.Text);
		Assert.Equal("最佳记录 : 新记录 !", Battle.bestRecordLabel.Text);
		// currentWaveIdx is private, so reflection sets it past the last wave; one step later it
		// must wrap to 0, so survival never runs out of waves.
		typeof(BattleSceneController).GetField("currentWaveIdx", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Battle, Global.currentStageInfo.waveInfoList.Count);
		Run("run 0.1");
		Assert.Equal(0, Field<int>("currentWaveIdx"));

		Global.remainBaseHp = 0f;
		Run("run 0.2");
		Assert.Equal(BattleSceneController.States.Score, Battle.state);
		Assert.Equal("0 / 2", Battle.scoreTexts[4].Text);
		// With the base at zero, survival goes straight to the score panel with no revive panel,
		// and saves the 1 kill as the best for slot 01.
		Assert.False(Battle.revivePanel.activeInHierarchy);
		Assert.True(Battle.scorePanel.activeInHierarchy);
		Assert.Equal(1, PlayerPrefs.GetInt("best_kills_count_in_slot_01"));
		// OnSurvivalRertyButtoonClicked is the handler name as it stands; the retry goes back to
		// Initialize with the new best shown.
		Run("tap OnSurvivalRertyButtoonClicked", "run 2");
		Assert.Equal(BattleSceneController.States.Initialize, Battle.state);
		Assert.Equal("最佳记录 :杀敌 1", Battle.bestRecordLabel.Text);
	}

	[Fact]
	public void ALaterSessionContinuesSurvivalWithItsSavedArsenalAndBest() {
		// Host.Start runs twice on the same temporary file, so the second session reads what the
		// first saved, including the best of 12 written between them.
		string save = System.IO.Path.GetTempFileName();
		Host.Start(save);
		StartBattle(1, 0);
		PlayerPrefs.SetInt("best_kills_count_in_slot_01", 12);
		PlayerPrefs.Save();
		Host.Start(save);
		Run("run 1", "load SlotScene", "run 1", "tap slotButtons[1]", "run 2");
		// The file is deleted before the asserts, which read values that are already loaded.
		System.IO.File.Delete(save);
		Assert.Equal("最佳记录 :杀敌 12", Battle.bestRecordLabel.Text);
		Assert.Equal(30, Global.remainWeaponAmmoCount);
		Assert.Equal(12, Field<System.Collections.IList>("equippedWeaponDetailList").Count);
	}

	[Fact]
	public void TheFirstStageTeachesEachControlInTurnOnce() {
		StartBattle(0, 0);
		Run("run 11");
		Assert.Equal(BattleSceneController.States.BattleTutorial, Battle.state);
		Assert.Equal(Localize.textTutorialAimAndShotEnemyText, Battle.tutorialText.Text);
		// Fires until the clip is empty to reach the reload prompt, and then until every enemy is
		// gone.
		Run("run 10");
		while (Global.remainWeaponAmmoCount > 0) Fire(Global.enemyUnitControllerList.FirstOrDefault());
		Run("run 0.1");
		Assert.Equal(Localize.textTutorialReloadAndShotEnemyText, Battle.tutorialText.Text);
		Run("tap OnReloadAmmoButtonClicked");
		while (Global.enemyUnitControllerList.Count > 0) Fire(Global.enemyUnitControllerList[0]);
		// Steps at most 30 times waiting for the TNT prompt, which pauses time; the TNT press must
		// then lower the first enemy's HP.
		for (int i = 0; i < 30 && Battle.tutorialText.Text != Localize.textTutorialTriggerTntText; i++) Run("run 1");
		Assert.Equal(0f, Time.timeScale);
		UnitController tron = Global.enemyUnitControllerList[0];
		float hp = tron.hp;
		Run("tap OnTntButtonClicked", "run 0.1");
		Assert.True(tron.hp < hp);
		Run("run 7");
		Assert.Equal(Localize.textTutorialCallBlockBusterText, Battle.tutorialText.Text);
		Run("tap supportButtons[1]", "run 10.1");
		Assert.Equal(Localize.textTutorialChangeNextWeaponText, Battle.tutorialText.Text);
		Run("tap OnNextWeaponButtonClicked", "run 3.1");
		Assert.Equal(Localize.textTutorialChangePreviousWeaponText, Battle.tutorialText.Text);
		Run("tap OnPrevWeaponButtonClicked", "run 3.1");
		Assert.Equal(Localize.textTutorialUsePauseText, Battle.tutorialText.Text);
		// Pausing and resuming completes the last lesson and saves is_tutorial_played.
		Run("tap OnPauseButtonClicked", "tap OnResumeButtonClicked", "run 1");
		Assert.Equal(1, PlayerPrefs.GetInt("is_tutorial_played"));
		Assert.Equal(Localize.textTutorialGoodLuckText, Battle.tutorialText.Text);
		Run("run 1");
		Assert.Equal(BattleSceneController.States.Battle, Battle.state);
		Assert.False(Battle.helpBattlePanels[2].activeSelf);

		// After a restart the stage reaches Battle by 13 without entering the tutorial again,
		// since the flag is now saved.
		Run("tap OnRestartButtonClicked", "run 13");
		Assert.Equal(BattleSceneController.States.Battle, Battle.state);
	}

	/// <summary>
	/// Aims 2 above the unit's position, presses the trigger and waits 0.05; a null unit leaves the
	/// aim as it is.
	/// </summary>
	void Fire(UnitController unit) {
		if (unit != null) Battle.heroController.transform.LookAt(unit.transform.position + new Vector3(0, 2, 0));
		Run("tap OnTriggerButtonPressed", "run 0.05");
	}
}
