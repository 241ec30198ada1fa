using UnityEngine;
using System.Collections;

/// <summary>
/// The battle's states and touch kinds, its results (ScoreState), the scene changes, the weapon-detail
/// mapping and the revive.
/// </summary>
public partial class BattleSceneController : SceneController {
	/// <summary>
	/// Each value V runs the coroutine VState; the scene starts in Initialize.
	/// </summary>
	public enum States {
		Initialize,
		Ready,
		BoobyTrap,
		Battle,
		BattleTutorial,
		TrapShooting,
		ShootingRange,
		Score,
		GameOver
	}

	protected enum TouchTypes {
		Aiming,
		Others
	}

	// Score panel rows: scoreLabels[i] names the row and scoreTexts[i] shows its value.
	private const int ScoreRowKills = 0, ScoreRowMaxCombo = 1, ScoreRowCriticalHits = 2, ScoreRowCoins = 3,
		ScoreRowDefenseLines = 4, ScoreRowTargetHits = 5, ScoreRowReward = 6;

	/// <summary>
	/// Weapon detail i is type i at level 0 for i below 6; details 6 to 8 are types 1 to 3 at level 1,
	/// 9 is type 3 at level 2, and 10 and 11 are types 4 and 5 at level 1 (as SlotSceneController spells
	/// it out).
	/// </summary>
	public int getWeaponTypeFromDetail(int weaponDetailIdx) {
		if (weaponDetailIdx > 5) {
			return (weaponDetailIdx >= 9) ? weaponDetailIdx - 6 : weaponDetailIdx - 5;
		}
		return weaponDetailIdx;
	}

	public int getWeaponLevelFromDetail(int weaponDetailIdx) {
		if (weaponDetailIdx == 9) {
			return 2;
		}
		return (weaponDetailIdx > 5) ? 1 : 0;
	}

	protected void saveSwipeRateSensitivity() {
		Global.swipeRateSensitivity = swipeRateSensitivitySlider.Value;
		PlayerPrefs.SetFloat("swipe_rate_sensitivity", Global.swipeRateSensitivity);
	}

	private IEnumerator ToScene(string sceneName) {
		yield return StartCoroutine(FadeOutScene());
		Application.LoadLevel(sceneName);
	}

	protected IEnumerator ToSlotScene() {
		return ToScene("SlotScene");
	}

	protected IEnumerator ToStoreScene() {
		return ToScene("StoreScene");
	}

	protected IEnumerator ToBattleScene() {
		return ToScene("BattleScene");
	}

	protected IEnumerator ToChapterEndingScene() {
		return ToScene("ChapterEndingScene");
	}

	/// <summary>
	/// The money a stage earns: each kill is worth a tenth of the unit's HP rating per level, plus the
	/// max combo, critical hits, coins, defense lines held and target hits (danger boards cost).
	/// </summary>
	protected int GetStageRewardMoney() {
		int money = 0;
		for (int unitType = 0; unitType < 10; unitType++) {
			for (int level = 0; level < Global.unitLevelCount; level++) {
				money += killsCountsInCurrentStage[unitType, level] * Global.unitHpRatings[unitType] / 10 * (level + 1);
			}
		}
		money += maxComboCountInCurrentStage * 10 + criticalHitCountInCurrentStage * 5 + gainedCoinCountInCurrentStage * 100 + GetDefenseLinesHeld() * 50;
		money += normalTargetHitCount * 20 + bonusTargetHitCount * 50 - dangerTargetHitCount * 30;
		return Mathf.Max(money, 0);
	}

	private int GetDefenseLinesHeld() {
		if (Global.currentSlotIdx == 1 || (Global.currentStageInfo.stageType != Global.StageTypes.Normal && Global.currentStageInfo.stageType != Global.StageTypes.NightBattle)) {
			return 0;
		}
		return (isFirstDefenseLineBroken ? 0 : 1) + (isSecondDefenseLineBroken ? 0 : 1);
	}

	/// <summary>
	/// The results panel. A story stage saves the slot's progress (next day, or the next chapter when
	/// the chapter is cleared), money, play time, base HP, ammo, traps and supports; survival saves
	/// its best kills.
	/// </summary>
	protected IEnumerator ScoreState() {
		heroController.StopPlay();
		ShowPlayPanel(false);
		for (int idx = Global.enemyUnitControllerList.Count - 1; idx >= 0; idx--) {
			Global.enemyUnitControllerList[idx].WorkOut();
		}

		int reward = GetStageRewardMoney();
		string kills = totalKillsCountInCurrentStage.ToString();
		for (int unitType = 0; unitType < 10; unitType++) {
			int count = 0;
			for (int level = 0; level < Global.unitLevelCount; level++) {
				count += killsCountsInCurrentStage[unitType, level];
			}
			if (count > 0) {
				kills += "  " + (Global.UnitTypes)unitType + " x" + count;
			}
		}
		string[] labels = { Localize.textBattleScoreKills, Localize.textBattleMaxCombo, Localize.textBattleCriticalHits, Localize.textBattleCoins,
			Localize.textBattleDefenseLines, Localize.textBattleTargetHits, Localize.textBattleReward };
		string[] values = { kills, maxComboCountInCurrentStage.ToString(), criticalHitCountInCurrentStage.ToString(), gainedCoinCountInCurrentStage.ToString(),
			GetDefenseLinesHeld() + " / 2", normalTargetHitCount + " / " + bonusTargetHitCount + " / " + dangerTargetHitCount, "$" + reward };
		for (int row = ScoreRowKills; row <= ScoreRowReward; row++) {
			scoreLabels[row].Text = labels[row];
			scoreTexts[row].Text = values[row];
		}

		string slot = string.Format("{0:D2}", Global.currentSlotIdx);
		Global.totalMoneys[Global.currentSlotIdx] += reward;
		PlayerPrefs.SetInt("total_money_in_slot_" + slot, Global.totalMoneys[Global.currentSlotIdx]);
		if (Global.currentSlotIdx == 1) {
			if (totalKillsCountInCurrentStage > Global.bestKillsCount[1]) {
				Global.bestKillsCount[1] = totalKillsCountInCurrentStage;
				PlayerPrefs.SetInt("best_kills_count_in_slot_" + slot, Global.bestKillsCount[1]);
			}
		} else {
			SaveStageProgress(slot);
		}
		PlayerPrefs.Save();

		panelFilter.Hide(false);
		panelFilter.gameObject.SetActiveRecursively(true);
		scorePanel.SetActiveRecursively(true);
		continueButton.Hide(Global.currentSlotIdx == 1);
		survivalRetryButton.Hide(Global.currentSlotIdx != 1);
		yield return null;
	}

	private void SaveStageProgress(string slot) {
		int chapterIdx = Global.currentChapterIdxs[Global.currentSlotIdx];
		int day = Global.currentStageIdxs[Global.currentSlotIdx] + 1;
		if (day % 10 == 0 && day <= 70) {
			CheckAchievement(Global.AchievementTypes.ClearDay10 + (day / 10 - 1));
		}
		isChapterCleared = day >= Global.chapterInfoList[chapterIdx].stageInfoList.Count;
		if (isChapterCleared) {
			Global.currentChapterIdxs[Global.currentSlotIdx] = chapterIdx + 1;
			Global.currentStageIdxs[Global.currentSlotIdx] = 0;
			if (chapterIdx + 1 >= Global.chapterInfoList.Count) {
				CheckAchievement(Global.AchievementTypes.CompleteAllMissions);
			}
		} else {
			Global.currentStageIdxs[Global.currentSlotIdx] = day;
		}
		PlayerPrefs.SetInt("current_chapter_idx_in_slot_" + slot, Global.currentChapterIdxs[Global.currentSlotIdx]);
		PlayerPrefs.SetInt("current_stage_idx_in_slot_" + slot, Global.currentStageIdxs[Global.currentSlotIdx]);

		Global.totalPlayTimes[Global.currentSlotIdx] += currentPlayTime;
		PlayerPrefs.SetFloat("total_play_time_in_slot_" + slot, Global.totalPlayTimes[Global.currentSlotIdx]);
		PlayerPrefs.SetInt("play_time_in_slot_" + slot, (int)Global.totalPlayTimes[Global.currentSlotIdx]);
		PlayerPrefs.SetFloat("remain_base_hp_in_slot_" + slot, Global.remainBaseHp);
		PlayerPrefs.SetInt("last_weapon_detail_in_slot_" + slot, (int)Global.lastWeaponDetail);
		PlayerPrefs.SetInt("current_weapon_detail_in_slot_" + slot, (int)Global.currentWeaponDetail);
		for (int i = 0; i < 12; i++) {
			PlayerPrefs.SetInt("have_weaponDetail_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + slot, Global.haveWeaponDetailAmmoCounts[i]);
		}
		for (int i = 0; i < 2; i++) {
			PlayerPrefs.SetInt("have_trap_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + slot, Global.haveTrapAmmoCounts[i]);
			PlayerPrefs.SetInt("have_support_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + slot, Global.battleSupportAmmoCounts[i]);
		}
	}

	/// <summary>
	/// A paid revive closes the revive panel, restores time and puts the base back to full; a
	/// support bought in battle shows in its label.
	/// </summary>
	public override void PurchaseInAppItemSucceeded(Global.InAppItemTypes p_type) {
		base.PurchaseInAppItemSucceeded(p_type);
		if (p_type == Global.InAppItemTypes.Revive) {
			reviving = false;
			revivePanel.SetActiveRecursively(false);
			panelFilter.Hide(true);
			panelFilter.gameObject.SetActiveRecursively(false);
			Time.timeScale = 1f;
			Global.remainBaseHp = Global.maxBaseHps[Global.currentBaseHpLevel];
			RefreshBaseHpInfos();
		}
		RefreshSupportAmmoInfos();
	}
}
