/*
 * Drives the battle itself on day index 2 of a new story slot with no traps. It covers waves, base
 * damage, swipe aiming, shooting and head shots, combos, reloads, weapon switching, stage results,
 * the revive offer, exit and pause. StartFight brings every test to the Battle state. Enemies are
 * then reached through Global.enemyUnitControllerList and aimed at by turning the hero with AimAt,
 * so where a shot lands depends on where the hero looks. Saved progress is read back through
 * PlayerPrefs keys that carry the slot number.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest {
	/// <summary>Day 3 of a new story game, no traps, in Battle.</summary>
	void StartFight() {
		StartBattle(0, 2);
		Run("run 7", "tap OnTrapCompletedButtonClicked", "run 2");
		Assert.Equal(BattleSceneController.States.Battle, Battle.state);
	}

	/// <summary>
	/// Gives the first live enemy, which exists only once a wave has spawned, so tests let time run
	/// first.
	/// </summary>
	static UnitController FirstEnemy { get { return Global.enemyUnitControllerList[0]; } }

	/// <summary>
	/// Points the hero at the enemy's origin raised by the given height; the shooting tests show
	/// that 2 hits the body and 4 hits the head.
	/// </summary>
	void AimAt(UnitController unit, float height) {
		Battle.heroController.transform.LookAt(unit.transform.position + new Vector3(0, height, 0));
	}

	[Fact]
	public void WavesComeInTheStageOrderAndBreakTheDefenseLinesOnce() {
		StartFight();
		Run("run 2");
		WaveInfo first = Global.currentStageInfo.waveInfoList[0];
		Assert.All(Global.enemyUnitControllerList, unit => Assert.Equal(first.unitType, unit.unitType));
		// The whole first wave is of its listed unit type, and its last enemy starts between x
		// -150 and -139.
		Assert.InRange(Global.enemyUnitControllerList.Last().transform.position.x, -150f, -139f);
		Assert.True(Field<GameObject>("miniMapUnitIconList[0]").activeInHierarchy);
		float x = FirstEnemy.transform.position.x;
		Run("run 1");
		// Enemies walk along +x at about 10 units a second; precision 0 allows for rounding.
		Assert.Equal(x + 10f, FirstEnemy.transform.position.x, 0);

		Run("run 20");
		// Twenty seconds later defenseLines[0] is switched off and the broken-line message is
		// shown.
		Assert.Equal(Localize.textBattleSecondDefenseLineBroken, Battle.defenseLineBrokenText.Text);
		Assert.False(Battle.defenseLines[0].activeInHierarchy);
	}

	[Fact]
	public void EnemiesAtTheFrontLineHitTheBase() {
		StartFight();
		Run("run 25.5");
		// By 25.5 s enemies have hit the base, leaving HP between 1 and 99, and the label shows it
		// cut to an integer, so 73.6 shows as 73.
		Assert.InRange(Global.remainBaseHp, 1f, 99f);
		Assert.Equal(((int)Global.remainBaseHp).ToString(), Battle.remainBaseHpLabel.Text);
		Assert.Equal("/ 100", Battle.maxBaseHpLabel.Text);
	}

	[Fact]
	public void BaseHpStaysWithinZeroAndItsValueAndTheShieldBlocksDamage() {
		StartFight();
		// With the shield on, 30 damage leaves HP at 100, but the hit sign still shows.
		Battle.shieldOn = true;
		Battle.OnDamaged(30f);
		Assert.Equal(100f, Global.remainBaseHp);
		Assert.True(Battle.baseHitSignPanel.activeInHierarchy);
		Battle.shieldOn = false;
		// Negative damage cannot raise HP past the 100 maximum, and 500 damage stops at 0 instead
		// of going negative.
		Battle.OnDamaged(-30f);
		Assert.Equal(100f, Global.remainBaseHp);
		Battle.OnDamaged(500f);
		Assert.Equal(0f, Global.remainBaseHp);
		Assert.Equal("0", Battle.remainBaseHpLabel.Text);
	}

	[Fact]
	public void SwipesAimAndTheTriggerKillsTheEnemyInTheAim() {
		StartFight();
		// A swipe begun at (100, 200) in six 5-pixel moves, 30 px in all, turns the aim yaw to
		// 1.2. A second swipe begun at x 700 leaves the yaw unchanged.
		Run("touch 0 Began 100 200");
		for (int i = 1; i <= 6; i++) Run("touch 0 Moved " + (100 + 5 * i) + " 200");
		Assert.Equal(1.2f, Field<float>("heroController.aimYaw"), 2);
		Run("touch 0 Began 700 200", "touch 0 Moved 720 200", "touch 0 Moved 740 200", "touch 0 Moved 760 200", "touch 0 Moved 780 200", "touch 0 Moved 800 200");
		Assert.Equal(1.2f, Field<float>("heroController.aimYaw"), 2);

		Run("run 2");
		UnitController target = FirstEnemy;
		AimAt(target, 2f);
		Run("tap OnTriggerButtonPressed");
		// One shot leaves 29 of the 30 rounds in the magazine, shown as three digits, and 299 in
		// all; a body hit on the Ghoul deals 40.
		Assert.Equal("029", Battle.remainAmmoCountLabel.Text);
		Assert.Equal("/299", Battle.totalAmmoCountLabel.Text);
		Assert.Equal("damage : 40", Battle.damageText.text);
		AimAt(target, 2f);
		Run("tap OnTriggerButtonPressed");
		// The second body hit kills it: the enemy leaves the scene, counts as a kill and joins the
		// nominee list for reuse.
		Assert.False(target.gameObject.activeInHierarchy);
		Assert.Equal(1, Global.totalKillsCount);
		Assert.Contains(target, Global.nomineeUnitControllerList);

		// Firing with 7 rounds left leaves 6 and turns the ammo label red.
		Global.remainWeaponAmmoCount = 7;
		Run("tap OnTriggerButtonPressed");
		Assert.Equal(new Color(1, 0, 0, 1), Battle.remainAmmoCountLabel.color);
	}

	[Fact]
	public void HeadShotsAreCriticalAndCounted() {
		StartFight();
		Run("run 2");
		AimAt(FirstEnemy, 4f);
		Run("tap OnTriggerButtonPressed");
		// Aiming 4 above the origin hits the head, so the hit is critical at double damage, 80
		// against 40. It is counted both for this stage and in the saved total.
		Assert.Equal(1, Field<int>("criticalHitCountInCurrentStage"));
		Assert.Equal(1, PlayerPrefs.GetInt("total_head_shot_count"));
		Assert.Equal("damage : 80", Battle.damageText.text);
	}

	[Fact]
	public void KillsInTheComboWindowChainAndSameFrameKillsCountOnce() {
		StartFight();
		// Two kills in the same frame raise the combo only once.
		Battle.OnEnemyKilled(Global.UnitTypes.Ghoul, 0);
		Battle.OnEnemyKilled(Global.UnitTypes.Ghoul, 0);
		Assert.Equal(1, Field<int>("comboCount"));
		// Kills 0.5 s apart keep the chain going, so nine more make 10, which unlocks the 10-combo
		// achievement but not the 40 one.
		for (int i = 0; i < 9; i++) {
			Run("run 0.5");
			Battle.OnEnemyKilled(Global.UnitTypes.Ghoul, 0);
		}
		Assert.Equal(10, Field<int>("comboCount"));
		Assert.Equal("10", Battle.comboCountLabels[Field<int>("currentComboMsgIdx")].Text);
		Assert.True(Global.isAchieved[(int)Global.AchievementTypes.MaxComboCount10]);
		Assert.False(Global.isAchieved[(int)Global.AchievementTypes.MaxComboCount40]);
		// A 1.6 s gap breaks the chain and the next kill starts it over at 1. The stage kill count
		// still keeps every kill: 2 + 9 + 1 = 12.
		Run("run 1.6");
		Battle.OnEnemyKilled(Global.UnitTypes.Ghoul, 0);
		Assert.Equal(1, Field<int>("comboCount"));
		Assert.Equal(12, Field<int>("totalKillsCountInCurrentStage"));
	}

	[Fact]
	public void ReloadRefillsFromStockOrShowsNoAmmo() {
		StartFight();
		// With 3 rounds loaded and 20 in stock, reloading leaves 20 in the magazine and shows the
		// reload text; with no stock it shows the no-ammo text instead.
		Global.remainWeaponAmmoCount = 3;
		Global.haveWeaponDetailAmmoCounts[0] = 20;
		Run("tap OnReloadAmmoButtonClicked");
		Assert.Equal(20, Global.remainWeaponAmmoCount);
		Assert.True(Battle.reloadText.gameObject.activeInHierarchy);
		Global.haveWeaponDetailAmmoCounts[0] = 0;
		Run("tap OnReloadAmmoButtonClicked");
		Assert.True(Battle.noAmmoText.gameObject.activeInHierarchy);
	}

	[Fact]
	public void WeaponChangeWrapsAroundTheEquippedDetails() {
		StartFight();
		// Previous from the rifle wraps round to the last equipped detail, the submachine gun with
		// 40 rounds, and next wraps back to the rifle.
		Run("tap OnPrevWeaponButtonClicked");
		Assert.Equal(Global.WeaponDetails.SubMachineGun, Global.currentWeaponDetail);
		Assert.Equal("10", Battle.weaponIcon.CurrentAnim);
		Assert.Equal("冲锋枪", Battle.weaponNameLabel.Text);
		Assert.Equal(40, Global.remainWeaponAmmoCount);
		Run("tap OnNextWeaponButtonClicked");
		Assert.Equal(Global.WeaponDetails.Rifle, Global.currentWeaponDetail);

		// Inserting the frag grenade launcher right after the rifle makes it the next pick; on
		// this stage it is refused and the not-allowed-indoors background shows.
		Global.equippedWeaponDetails[3] = 0;
		Global.haveWeaponDetailAmmoCounts[3] = 30;
		Field<System.Collections.Generic.List<Global.WeaponDetails>>("equippedWeaponDetailList").Insert(1, Global.WeaponDetails.FragGrenadeLauncher);
		Run("tap OnNextWeaponButtonClicked");
		Assert.True(Battle.notAllowedIndoorsBackground.activeInHierarchy);
	}

	[Fact]
	public void ClearingTheLastWaveShowsTheResultsAndSavesTheNextDay() {
		StartFight();
		while (Field<int>("currentWaveIdx") < Global.currentStageInfo.waveInfoList.Count) Run("run 1");
		// The loop above runs a second at a time until every wave has started, and then all
		// enemies are killed at once so the stage can end.
		foreach (UnitController unit in Global.enemyUnitControllerList.ToArray()) unit.TakeDamage(9999f);
		Run("run 2");
		Assert.Equal(BattleSceneController.States.Score, Battle.state);
		Assert.True(Battle.scorePanel.activeInHierarchy);
		// The first score line must start with the kill total twice, as in 12 followed by Ghoul
		// x12, so every enemy counted has to be a Ghoul.
		int kills = Global.currentStageInfo.waveInfoList.Sum(wave => wave.unitCount);
		Assert.StartsWith(kills + "  Ghoul x" + kills, Battle.scoreTexts[0].Text);
		Assert.Equal("2 / 2", Battle.scoreTexts[4].Text);
		// The saved stage index moves from 2 to 3, the saved money matches the global total, and
		// that total is at least 10 per kill plus 100.
		Assert.Equal(3, PlayerPrefs.GetInt("current_stage_idx_in_slot_00"));
		Assert.Equal(Global.totalMoneys[0], PlayerPrefs.GetInt("total_money_in_slot_00"));
		Assert.True(Global.totalMoneys[0] >= kills * 10 + 100);
		Run("tap OnContinueButtonClicked", "run 2");
		Assert.Equal("StoreScene", Engine.sceneName);
	}

	[Fact]
	public void ClearingTheLastDayEndsTheChapter() {
		// Day index 79 is the chapter's last day. With its shooting rounds cleared the stage goes
		// straight to Score and saves chapter 1, stage 0 and the all-missions achievement, and
		// continuing opens the chapter ending.
		StartBattle(0, 79);
		Global.currentStageInfo.shootingRangeRoundInfoList.Clear();
		Run("run 7");
		Assert.Equal(BattleSceneController.States.Score, Battle.state);
		Assert.Equal(1, PlayerPrefs.GetInt("current_chapter_idx_in_slot_00"));
		Assert.Equal(0, PlayerPrefs.GetInt("current_stage_idx_in_slot_00"));
		Assert.True(Global.isAchieved[(int)Global.AchievementTypes.CompleteAllMissions]);
		Run("tap OnContinueButtonClicked", "run 2");
		Assert.Equal("ChapterEndingScene", Engine.sceneName);
	}

	[Fact]
	public void AFallenBaseOffersTheReviveAndGivingUpEndsTheStage() {
		StartFight();
		Run("run 25");
		// Forcing base HP to 0 opens the revive panel and stops time. Giving up moves to GameOver,
		// restores time, clears every enemy and shows the game-over reward.
		Global.remainBaseHp = 0f;
		Run("run 0.1");
		Assert.True(Battle.revivePanel.activeInHierarchy);
		Assert.Equal(0f, Time.timeScale);
		Run("tap onGiveUpButtonClicked", "run 3");
		Assert.Equal(BattleSceneController.States.GameOver, Battle.state);
		Assert.True(Battle.gameOverPanel.activeInHierarchy);
		Assert.Equal("$" + Global.gameOverRewardMoney, Battle.gameOverRewardMoneyLabel.Text);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Global.enemyUnitControllerList);
		Run("tap OnTryAgainButtonClicked", "run 2");
		Assert.Equal("StoreScene", Engine.sceneName);
	}

	[Fact]
	public void ExitSavesTheSupportAmmoAndGoesToTheSlots() {
		StartFight();
		// Exiting saves the battle's support ammo into the slot and the swipe sensitivity, 0.8
		// here, then loads the slot list.
		Global.battleSupportAmmoCounts[0] = 2;
		Run("tap OnExitButtonClicked", "run 2");
		Assert.Equal(2, PlayerPrefs.GetInt("have_support_ammo_count_00_in_slot_00"));
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("swipe_rate_sensitivity"));
		Assert.Equal("SlotScene", Engine.sceneName);
	}

	[Fact]
	public void PauseFreezesTimeAndItsTogglesSaveTheSettings() {
		// A BGM volume saved as 0 makes the pause panel show the BGM toggle as Off.
		PlayerPrefs.SetFloat("bgm_volume", 0f);
		StartFight();
		Run("key Escape");
		Assert.True(Battle.pausePanel.activeInHierarchy);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Off", Battle.bgmButton.StateName);
		Assert.Equal("On", Battle.fxButton.StateName);
		// Each toggle is tapped and then its handler is called, which turns BGM on and saves 1,
		// and turns effects off.
		Run("tap bgmButton", "tap OnBgmButtonClicked", "tap fxButton", "tap OnFxButtonClicked");
		Assert.Equal(1f, PlayerPrefs.GetFloat("bgm_volume"));
		Assert.Equal(0f, Global.fxVolume);
		// The slider value is saved when the back key resumes play, and restarting from the pause
		// menu returns the scene to Initialize.
		Battle.swipeRateSensitivitySlider.Value = 0.5f;
		Run("key Escape");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("swipe_rate_sensitivity"));
		Run("tap OnPauseButtonClicked", "tap OnRestartButtonClicked", "run 0.1");
		Assert.Equal(BattleSceneController.States.Initialize, Battle.state);
	}
}
