/*
 * Handles the battle scene's button input, gameplay event callbacks, HUD refreshes and unit
 * spawning for the scene controller. Button handlers check the scene `state`, spend shared
 * `Global` counters such as support ammo and cool times, spawn executer prefabs and freeze or
 * restore play through `Time.timeScale`. The pause and buy panels set the time scale to 0, and
 * their resume or close paths set it back to 1. Event overrides update per-stage counters and play
 * iTween messages, most of them only in the Battle state. Refresh methods redraw labels from
 * `Global` values and turn counts red at or below 20% of their maximum, and `DeployUnit` reuses a
 * pooled controller before it instantiates a prefab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class BattleSceneController : SceneController {
#region OnClickEvent

	/// <summary>
	/// Ignored outside Battle and BattleTutorial. While the support is still cooling down, only an
	/// error sound plays. When it is ready, one ammo is spent if any is left; if none is left, the
	/// buy panel opens. The ammo labels are refreshed in every case that passes the state check.
	/// </summary>
	public void OnSupportButtonClicked(IUIObject obj) {
		if (state != States.Battle && state != States.BattleTutorial) {
			return;
		}
		
		UIButton button = (UIButton)obj;
		// The button's data is the support index. It indexes the cool-time, ammo, button, prefab
		// and gauge arrays alike, so it must be valid for all of them.
		int idx = (int)button.data;
		if (remainSupportCoolTimes[idx] <= 0) {
			if (Global.battleSupportAmmoCounts[idx] > 0) {
				Global.battleSupportAmmoCounts[idx] -= 1;
				Global.totalSupportCallCounts[idx]++;
				// The running total is written to PlayerPrefs straight away. For example, idx 1
				// gives the key "total_support_01_call_count".
				PlayerPrefs.SetInt("total_support_" + string.Format("{0:D2}", idx) + "_call_count", Global.totalSupportCallCounts[idx]);
				
				// Achievements are checked only in a real battle, not in the tutorial. Once a
				// total passes its threshold (20 for index 0, 10 for index 1), every later call
				// checks it again.
				if (state == States.Battle) {
					if (Global.totalSupportCallCounts[0] >= 20) {
						CheckAchievement(Global.AchievementTypes.TotalBombingCount20);
					}
					if (Global.totalSupportCallCounts[1] >= 10) {
						CheckAchievement(Global.AchievementTypes.TotalBlockBusterCount10);
					}	
				}
				
				// The button is disabled and the gauge is restarted. The cool time is reset to its
				// full value from `Global.supportCoolTimes`.
				supportButtons[idx].SetControlState(UIButton.CONTROL_STATE.DISABLED);
				GameObject executer = (GameObject) Instantiate(supportExecuterPrefabs[idx], Vector3.zero, Quaternion.identity);
				executer.GetComponent<ExecuterController>().campType = Global.CampTypes.Player;
				
				remainSupportCoolTimes[idx] = Global.supportCoolTimes[idx];
				// The gauge is reactivated and shown, then its animation is restarted and set to
				// frame 7.
				supportCoolTimeGauges[idx].gameObject.SetActiveRecursively(true);
				supportCoolTimeGauges[idx].Hide(false);
				supportCoolTimeGauges[idx].StopAnim();
				supportCoolTimeGauges[idx].PlayAnim(0);
				supportCoolTimeGauges[idx].SetCurFrame(7);

				Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
			}
			else {
				// With no ammo left, the index is shifted into store-item numbering so that
				// `CallBuySupportPanel` can choose the matching buy panel.
				CallBuySupportPanel(idx + Global.SUPPORT_INDEX);
			}
		}
		else {
			Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
		}
		
		RefreshSupportAmmoInfos();
	}
	
	private void CallBuySupportPanel(int buyIndex) {	
		print("Open buy window" + buyIndex); //buyindex is SUPPORT INDEX + 0/1
		// Gameplay is frozen before the panel appears. Only the close and buy helpers below set
		// the time scale back to 1.
		Time.timeScale = 0f;
		switch(buyIndex) {
			case Global.FABRIC_INDEX: //7
				BuyBombPanel.SetActive(true);
				break;
			case Global.IRON_INDEX: //8
				BuyNukePanel.SetActive(true);
				break;
		}
	}
	
	/// <summary>
	/// Closes the bomb buy panel and resumes time.
	/// </summary>
	private void CloseBuyBomb() {
		Time.timeScale = 1f;
		BuyBombPanel.SetActive(false);
	}
	
	private void CloseBuyNuke() {
		Time.timeScale = 1f;
		BuyNukePanel.SetActive(false);
	}
	
	/// <summary>
	/// Resumes time and starts a store purchase for the bomb item, with `StoreLib.OnResultRecharge`
	/// receiving the result. This method does not hide the panel.
	/// </summary>
	private void CallBuyBomb() {
		Time.timeScale = 1f;
		StoreLib.BuyItem(
			Global.FABRIC_INDEX, 
			new StoreLib.OnResultDelegate(StoreLib.OnResultRecharge)
		);
	}
	
	/// <summary>
	/// Resumes time and starts the nuke purchase through the same recharge callback. The panel is
	/// left as it is.
	/// </summary>
	private void CallBuyNuke() {
		Time.timeScale = 1f;
		StoreLib.BuyItem(
			Global.IRON_INDEX, 
			new StoreLib.OnResultDelegate(StoreLib.OnResultRecharge)
		);
	}
	
	/// <summary>
	/// Fires every TNT in the global list at once. The shake, the achievement check and the ok
	/// sound happen only when at least one TNT exists.
	/// </summary>
	public void OnTntButtonClicked() {
		if (Global.tntControllerList.Count > 0) {
			foreach (TntController controller in Global.tntControllerList) {
				controller.OnTriggered();
			}
		
			ShakeCamera(Global.ShakeTypes.Big);
			if (state == States.Battle) {
				Global.sceneController.CheckAchievement(Global.AchievementTypes.FirstUseTnt);
			}
		
			Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
		}
		else {
			// `ShowNoTntMessage` shows text only in Battle, but the error sound here plays in any
			// state.
			ShowNoTntMessage();
			Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
		}
	}
	
	
	/// <summary>
	/// Has no state check and is gated only by the star-shell cool time, which is reset to
	/// `Global.starShellCoolTime` on use.
	/// </summary>
	public void OnStarShellButtonClicked() {
		if (remainStarShellCoolTime <= 0) {
			GameObject executer = (GameObject) Instantiate(starShellExecuterPrefab, Vector3.zero, Quaternion.identity);
			executer.GetComponent<ExecuterController>().campType = Global.CampTypes.Player;
			
			remainStarShellCoolTime = Global.starShellCoolTime;
			starShellButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			starShellCoolTimeGauge.gameObject.SetActiveRecursively(true);
			starShellCoolTimeGauge.Hide(false);
			starShellCoolTimeGauge.StopAnim();
			starShellCoolTimeGauge.PlayAnim(0);
			starShellCoolTimeGauge.SetCurFrame(7);
			// Stops any tween on the button and restores its unit scale so that the disabled
			// button is left at rest.
			iTween.Stop(starShellButton.gameObject);
			starShellButton.transform.localScale = new Vector3(1f, 1f, 1f);
			
			Global.soundManager.PlayFxSound(Global.soundManager.starShellShotSound);
		}
		else {
			Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
		}
	}
	
	/// <summary>
	/// Works only during the BoobyTrap setup state. The button data is cast to a trap type, and
	/// that type is later used as an index.
	/// </summary>
	public void OnTrapSelectButtonClicked(IUIObject obj) {
		if (state != States.BoobyTrap) {
			return;
		}
		
		UIButton button = (UIButton)obj;
		selectedTrapType = (Global.TrapTypes)button.data;
		
		ShowSelectedTrap();
		
		Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
	}
	
	/// <summary>
	/// Hides every trap picture, then shows the one for the selected type. The same type index must
	/// be valid for `trapPictures`, `trapButtons` and `trapDamageRatings`.
	/// </summary>
	private void ShowSelectedTrap() {
		foreach(PackedSprite trapPicture in trapPictures) {
			trapPicture.Hide(true);
		}
		trapPictures[(int)selectedTrapType].Hide(false);

		// The selection box is moved onto the chosen button, offset by -1 on z.
		trapSelectedBox.transform.position = trapButtons[(int)selectedTrapType].transform.position + new Vector3(0f, 0f, -1f);
		
		// Types other than Mine and Tnt leave the name and comment labels unchanged, but the
		// damage label below still updates.
		switch(selectedTrapType) {
			case Global.TrapTypes.Mine:
				selectedTrapNameLabel.Text = Localize.textBattleMine;
				trapCommentLabel.Text = Localize.textBattleMineNoteComment;
				break;
			case Global.TrapTypes.Tnt:
				selectedTrapNameLabel.Text = Localize.textBattleTnt;
				trapCommentLabel.Text = Localize.textBattleTntNoteComment;
				break;
			default:
				break;
		}
		
		trapDamageLabel.Text = Global.trapDamageRatings[(int)selectedTrapType].ToString();
	}
	
	/// <summary>
	/// Turns the planned trap grid into real traps, then moves the scene to Ready. Grid cells map
	/// to world positions 20 units apart.
	/// </summary>
	public void OnTrapCompletedButtonClicked() {
		if (state != States.BoobyTrap) {
			return;
		}
				
		for (int i = 0; i < TrapRowCount; i++) {
			for (int j = 0; j < TrapColumnCount; j++) {
				if (trapInstallMap[i, j] == true) {
					// x = i*20 - 40 and z = backward spawn z + j*20 + 10. For example, cell (0,0)
					// gives x -40 and z back+10, and cell (2,1) gives x 0 and z back+30.
					Vector3 position = new Vector3((i * 20) - 40, 0f, unitSpawnBackwardPointTransform.position.z + j * 20 + 10);
					
					if (trapInstallTypeMap[i, j] == Global.TrapTypes.Mine) {
						// Mines are placed with a plain Instantiate using the forward spawn
						// point's rotation. TNT goes through `DeployTrap` for the player camp.
						Instantiate(mineFieldPrefab, position, unitSpawnForwardPointTransform.rotation);
					}
					else if (trapInstallTypeMap[i, j] == Global.TrapTypes.Tnt) {
						DeployTrap(
							Global.TrapTypes.Tnt,
							Global.CampTypes.Player,
							position,
							Quaternion.identity
						);
					}
				}
			}
		}
		
		state = States.Ready;
		Global.soundManager.PlayFxSound(Global.soundManager.buttonCompleted);
	}
	
	public void OnToStoreButtonClicked() {
		// Loads the store scene at once, without a transition coroutine.
		Application.LoadLevel("StoreScene");
	}
	
	/// <summary>
	/// Pausing is allowed only in the four play states, and never while a revive is pending.
	/// </summary>
	public void OnPauseButtonClicked() {
		if ((state != States.Battle) 
			&& (state != States.BattleTutorial)
			&& (state != States.TrapShooting)
			&& (state != States.ShootingRange)
		) {
			return;
		}
		
		if (reviving) {
			return;
		}
		
		print("state" + state);
		
		pausePanel.SetActiveRecursively(true);
		// The slider is synced from the stored sensitivity before the panel is used.
		swipeRateSensitivitySlider.Value = Global.swipeRateSensitivity;
		panelFilter.Hide(false);
		panelFilter.gameObject.SetActiveRecursively(true);
		// The fade ignores the time scale and runs over zero time, so the filter is fully opaque
		// even though time is frozen below.
		iTween.FadeTo(panelFilter.gameObject, iTween.Hash("alpha", 1, "ignoretimescale", true, "time", 0));
		
		// Settings are reloaded before the toggles are set. A bgm or fx volume of exactly 1 shows
		// "On", and any other value shows "Off".
		Global.LoadBgmVolume();
		Global.LoadFxVolume();
		Global.LoadVibrate();
		
		if (Global.bgmVolume == 1) {
			bgmButton.SetToggleState("On");
		}
		else {
			bgmButton.SetToggleState("Off");
		}
		
		if (Global.fxVolume == 1) {
			fxButton.SetToggleState("On");
		}
		else {
			fxButton.SetToggleState("Off");
		}
		
		if (Global.isVibrate) {
			vibrateButton.SetToggleState("On");
		}
		else {
			vibrateButton.SetToggleState("Off");
		}
		
		
		// Time is frozen last, after the panel has been set up.
		Time.timeScale = 0;
		Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
	}
	
	/// <summary>
	/// Hides the filter and pause panel, saves the slider's sensitivity, then restores normal time.
	/// </summary>
	public void OnResumeButtonClicked() {
		panelFilter.Hide(true);
		panelFilter.gameObject.SetActiveRecursively(false);
		
		pausePanel.SetActiveRecursively(false);
		saveSwipeRateSensitivity();
		Time.timeScale = 1;
		Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
	}
	
	/// <summary>
	/// A cleared chapter goes to the ending. Otherwise slot index 1 returns to the slot scene and
	/// any other slot goes to the store.
	/// </summary>
	public void OnContinueButtonClicked() {
		if (isChapterCleared) {
			StartCoroutine(ToChapterEndingScene());
		}
		else {
			if (Global.currentSlotIdx == 1) {
				StartCoroutine(ToSlotScene());
			}
			else {
				StartCoroutine(ToStoreScene());
			}
		}
		Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
	}
	
	public void OnSurvivalRertyButtoonClicked() {
		StartCoroutine(ToBattleScene());
		Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
	}
	
	/// <summary>
	/// Starts a store purchase for item 5 with the recharge callback. No scene state is changed
	/// here.
	/// </summary>
	public void OnReviveButtonClicked() {
		Debug.Log("OnReviveButtonClicked");
		
		StoreLib.BuyItem(
			5, 
			new StoreLib.OnResultDelegate(StoreLib.OnResultRecharge) 
		);
		
		Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
	}
	
	/// <summary>
	/// Clearing `reviving` lets the pause button work again, because `OnPauseButtonClicked` returns
	/// early while it is set. The revive overlay is closed and time is resumed.
	/// </summary>
	public void onGiveUpButtonClicked() {
		reviving = false;

		state = States.GameOver;
		
		revivePanel.SetActiveRecursively(false);
		panelFilter.Hide(true);
		panelFilter.gameObject.SetActiveRecursively(false);
		Time.timeScale = 1;
		
		Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
	}
	
	/// <summary>
	/// Stops the loop, restores time and saves both support ammo counts for the current slot before
	/// leaving.
	/// </summary>
	public void OnExitButtonClicked() {
		print("on exit");
		looping = false; 
			
		Time.timeScale = 1f;
		
		for (int i = 0; i < 2; i++) {
			// The key carries both indexes, zero-padded. For example, i 1 in slot 3 gives
			// "have_support_ammo_count_01_in_slot_03".
			PlayerPrefs.SetInt("have_support_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.battleSupportAmmoCounts[i]);
		}

		StartCoroutine(ToSlotScene());
		
		saveSwipeRateSensitivity();
		
		Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
	}

	public void OnRestartButtonClicked() {
		// Time must be reset before the reload, or the new battle would start frozen.
		Time.timeScale = 1;
		saveSwipeRateSensitivity();
		Application.LoadLevel("BattleScene");

		Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
	}
	
	public void OnTryAgainButtonClicked() {
		StartCoroutine(ToStoreScene());
		
		Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
	}
	
	/// <summary>
	/// In BoobyTrap, the lock filter is raised and the scene is left. The pause toggle below still
	/// runs, but `OnPauseButtonClicked` returns early in that state.
	/// </summary>
	public override void OnDeviceBackButtonClicked() {
		
		if (state == States.BoobyTrap) {
			lockFilterButton.SetActiveRecursively(true);
			
			if (Global.currentSlotIdx == 1) {
				StartCoroutine(ToSlotScene());
			}
			else {
				StartCoroutine(ToStoreScene());
			}
		}
		
		// The back button toggles the pause panel: it resumes if the panel is active and pauses
		// otherwise.
		if (pausePanel.gameObject.active == true) {
			OnResumeButtonClicked();
			saveSwipeRateSensitivity();
		}
		else {
			OnPauseButtonClicked();
		}
	}
	
	#endregion

#region Message & Event Handler

	/// <summary>
	/// Only coins react. The coin text fades in from alpha 0 over `ComboWaitTime`, and the stage
	/// coin count goes up. Other item types are ignored.
	/// </summary>
	public override void OnItemGet(Global.ItemTypes itemType) {
		switch(itemType) {
			case Global.ItemTypes.Coin:
				earnedCoinText.Hide(false);
				iTween.Stop(earnedCoinText.gameObject);
				iTween.FadeFrom(earnedCoinText.gameObject, iTween.Hash("alpha", 0, "amount", 1, "easetype", iTween.EaseType.linear, "time", ComboWaitTime));
				
				gainedCoinCountInCurrentStage++;
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Base HP changes only in Battle, and an active shield zeroes the damage. The hit sign is
	/// shown in every state, with its countdown held in `remainHitSignShowTime`.
	/// </summary>
	public override void OnDamaged(float damage) {
		if (state == States.Battle) {
			if (shieldOn) {
				damage = 0;
			}
	
			// The clamp keeps HP between 0 and its current value, so damage cannot heal. For
			// example, 50 HP with 80 damage gives 0, and -10 damage leaves 50.
			Global.remainBaseHp = Mathf.Clamp(Global.remainBaseHp - damage, 0f, Global.remainBaseHp);
			
			RefreshBaseHpInfos();
		}
		
		baseHitSignPanel.SetActiveRecursively(true);
		remainHitSignShowTime = 0.1f;
	}
	
	/// <summary>
	/// Counts critical hits and shows the message, only in Battle.
	/// </summary>
	public override void OnEnemyCriticalHitted() {
		if (state != States.Battle) {
			return;
		}
	
		criticalHitCountInCurrentStage++;
		
		ShowCriticalHitMessage();
	}

	public override void OnEnemyKilled(Global.UnitTypes unitType, int unitLevel) {
		if (state != States.Battle) {
			return;
		}
	
		// Kills are tallied by unit type and level, so `unitLevel` must be in range for the
		// array's second dimension.
		killsCountsInCurrentStage[(int)unitType, unitLevel]++;
		totalKillsCountInCurrentStage++;
		
		// Combo steps advance at most once per frame, so several kills in the same frame count as
		// one step. For example, two kills on frame 100 give one step, and a kill on frame 110
		// inside the wait window makes the combo 2.
		if (lastKilledFrameCount != Time.frameCount) {
			lastKilledFrameCount = Time.frameCount;
			if (remainComboWaitTime > 0f) {
				comboCount += 1;
				// The maximum is updated only when a combo grows, so a lone kill never raises it.
				maxComboCountInCurrentStage = Mathf.Max(comboCount, maxComboCountInCurrentStage);
			}
			else {
				comboCount = 1;
			}

			// Every counted kill refills the combo window. The combo breaks only if
			// `remainComboWaitTime` has run out by the next kill.
			remainComboWaitTime = ComboWaitTime;
			
			// Messages start at a combo of 2. Achievements are checked again on each step from 10
			// and from 40 onward.
			if (comboCount > 1) {
				ShowComboMessage();
				if (comboCount >= 10) {
					Debug.LogWarning("MaxComboCount 10 !!!!!!!!!!");
					CheckAchievement(Global.AchievementTypes.MaxComboCount10);
					
					if (comboCount >= 40) {
						CheckAchievement(Global.AchievementTypes.MaxComboCount40);
					}
				}
			}
		}
	}

	/// <summary>
	/// Tallies flying-target hits by kind, with no state check. Unlisted kinds are ignored.
	/// </summary>
	public override void OnFlyingTargetHitted(Global.FlyingTargetTypes targetType) {
		switch(targetType) {
			case Global.FlyingTargetTypes.Normal:
				normalTargetHitCount++;
				break;
			case Global.FlyingTargetTypes.Bonus:
				bonusTargetHitCount++;
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Same tally for target boards, which also count Danger hits.
	/// </summary>
	public override void OnTargetBoardHitted(Global.TargetBoardTypes targetType) {
		switch(targetType) {
			case Global.TargetBoardTypes.Normal:
				normalTargetHitCount++;
				break;
			case Global.TargetBoardTypes.Bonus:
				bonusTargetHitCount++;
				break;
			case Global.TargetBoardTypes.Danger:
				dangerTargetHitCount++;
				break;
			default:
				break;
		}
	}
	
	public override void OnFlyingTargetMissed() {

	}
	
	/// <summary>
	/// Only in Battle: stops running tweens including children and resets the scale, then punches
	/// the scale for 0.5 s and fades from alpha 0 after a 0.5 s delay over 0.6 s.
	/// </summary>
	public override void ShowOneShotMultiHitMessage(int multiHitCount) {
		if (state != States.Battle) {
			return;
		}
	
		iTween.Stop(multiHitBackground, true);
		multiHitBackground.transform.localScale = new Vector3(1f, 1f, 1f);
		iTween.PunchScale(multiHitBackground,
			iTween.Hash("amount", new Vector3(0.4f, 0.4f, 0f), "time", 0.5f)
		);
		iTween.FadeFrom(multiHitBackground, 
			iTween.Hash("alpha", 0, "amount", 1, "includechildren", true, "delay", 0.5f, "time", 0.6f)
		);
	
	}
	
	/// <summary>
	/// Same animation as the multi-hit message, applied to the critical-hit background.
	/// </summary>
	public override void ShowCriticalHitMessage() {
		if (state != States.Battle) {
			return;
		}
	
		iTween.Stop(criticalHitBackground, true);
		criticalHitBackground.transform.localScale = new Vector3(1f, 1f, 1f);
		iTween.PunchScale(criticalHitBackground,
			iTween.Hash("amount", new Vector3(0.4f, 0.4f, 0f), "time", 0.5f)
		);
		iTween.FadeFrom(criticalHitBackground, 
			iTween.Hash("alpha", 0, "amount", 1, "includechildren", true, "delay", 0.5f, "time", 0.6f)
		);
	}
	
	/// <summary>
	/// Two combo slots take turns. A combo below 3 moves to the other slot (0→1→0), snaps it to x
	/// -25 and slides it to its start x in 0.1 s. From 3 upward the same slot is reused and only
	/// punched, so a chain of 2, 3, 4 stays in one slot.
	/// </summary>
	public override void ShowComboMessage() {
		if (state != States.Battle) {
			return;
		}
	
		if (comboCount < 3) {
			currentComboMsgIdx++;
			if (currentComboMsgIdx >= 2) {
				currentComboMsgIdx = 0;
			}
			iTween.Stop(comboBackgrounds[currentComboMsgIdx]);
			comboBackgrounds[currentComboMsgIdx].transform.localScale = new Vector3(1f, 1f, 1f);
			comboBackgrounds[currentComboMsgIdx].transform.localPosition = 
				new Vector3(
					-25f,
					comboBackgrounds[currentComboMsgIdx].transform.localPosition.y,
					comboBackgrounds[currentComboMsgIdx].transform.localPosition.z
				);
				
			iTween.MoveTo(comboBackgrounds[currentComboMsgIdx], iTween.Hash("x", initialComboMsgLocalPositionX, "islocal", true, "time", 0.1f));	
		}
		else {
			iTween.Stop(comboBackgrounds[currentComboMsgIdx]);
			comboBackgrounds[currentComboMsgIdx].transform.localScale = new Vector3(1f, 1f, 1f);
		}
		iTween.PunchScale(comboBackgrounds[currentComboMsgIdx],
			iTween.Hash("amount", new Vector3(0.2f, 0.2f, 0f), "time", 0.5f)
		);
		
		
		// The count label snaps to x 2 and scale 1.5, shows the new count and slides back. After
		// 1.2 s it is squashed to zero height over 0.2 s, which hides it.
		iTween.Stop(comboCountLabels[currentComboMsgIdx].gameObject);
		comboCountLabels[currentComboMsgIdx].gameObject.transform.localPosition = 
			new Vector3(
				2f,
				comboCountLabels[currentComboMsgIdx].gameObject.transform.localPosition.y,
				comboCountLabels[currentComboMsgIdx].gameObject.transform.localPosition.z
			);
		comboCountLabels[currentComboMsgIdx].transform.localScale = new Vector3(1.5f, 1.5f, 1);
		comboCountLabels[currentComboMsgIdx].Text = comboCount.ToString();
		iTween.MoveTo(comboCountLabels[currentComboMsgIdx].gameObject, iTween.Hash("x", initialComboCountLabelLocalPositionX, "islocal", true, "time", 0.1f));
		iTween.ScaleTo(comboCountLabels[currentComboMsgIdx].gameObject, iTween.Hash("y", 0, "easetype", iTween.EaseType.linear, "delay", 1.2f, "time", 0.2f));
	}
	
	/// <summary>
	/// In Battle only, the landmine text fades in from alpha 0 over 1 s.
	/// </summary>
	public override void ShowLandmineDetectedMessage() {
		if (state != States.Battle) {
			return;
		}
	
		landMineDetectedText.Hide(false);
		iTween.Stop(landMineDetectedText.gameObject);
		iTween.FadeFrom(landMineDetectedText.gameObject, iTween.Hash("alpha", 0, "amount", 1, "time", 1f));
	}
	
	
	/// <summary>
	/// In Battle only, the no-TNT text fades in from alpha 0 over 1 s.
	/// </summary>
	public override void ShowNoTntMessage() {
		if (state != States.Battle) {
			return;
		}

		noTntText.Hide(false);
		iTween.Stop(noTntText.gameObject);
		iTween.FadeFrom(noTntText.gameObject, iTween.Hash("alpha", 0, "amount", 1, "time", 1f));
	}
	
	/// <summary>
	/// Writes the raw damage value into `damageText`.
	/// </summary>
	public override void OnShowDamage(float damage) {
		damageText.text = "damage : " + damage.ToString();
	}
	
	public override void OnShowNukeFlash() {
		print("nuke launched ..");
		StartCoroutine(ShowNukeFlash()); 
	}
	
	/// <summary>
	/// Flashes full white, fades out after 2.5 s over `ComboWaitTime`, then deactivates after 5 s.
	/// `WaitForSeconds` uses scaled time, so a pause lengthens the wait.
	/// </summary>
	private IEnumerator ShowNukeFlash() {
		nukeFlash.SetActiveRecursively(true);
		iTween.Stop(nukeFlash);
		iTween.FadeFrom(nukeFlash, iTween.Hash("alpha", 1, "amount", 0, "time", 1));
		iTween.FadeTo(nukeFlash, iTween.Hash("alpha", 0, "delay", 2.5f, "time", ComboWaitTime));
		yield return new WaitForSeconds(5);
		iTween.Stop(nukeFlash);
		nukeFlash.SetActiveRecursively(false);
	}
	
#endregion

#region Refresh GUI

	/// <summary>
	/// Counts are zero-padded to three digits, so 7 shows "007". The remaining count turns red at
	/// or below 20% of the magazine size: with a size of 30, 6 is red and 7 is white.
	/// </summary>
	public void RefreshWeaponAmmoCounts() {
		int weaponDetailIdx = (int)Global.currentWeaponDetail;
		
		int weaponTypeIdx = getWeaponTypeFromDetail(weaponDetailIdx);
		int weaponLevel = getWeaponLevelFromDetail(weaponDetailIdx);
		
		remainAmmoCountLabel.Text = string.Format("{0:D3}", Global.remainWeaponAmmoCount);
		totalAmmoCountLabel.Text = "/" + string.Format("{0:D3}", Global.haveWeaponDetailAmmoCounts[weaponDetailIdx]);
		
		if (Global.remainWeaponAmmoCount <= Global.weaponMaxAmmoCountInMagazines[weaponTypeIdx, weaponLevel] * 0.2f) {
			remainAmmoCountLabel.SetColor(new Color32(0xff, 0x0, 0x0, 0xff));
		}
		else {
			remainAmmoCountLabel.SetColor(new Color32(0xff, 0xff, 0xff, 0xff));
		}
	}
	
	public void RefreshWeaponIconsAndButtons(Global.WeaponDetails selectedWeaponDetail) {
		weaponIcon.StopAnim();
	
		int weaponDetailIdx = (int)selectedWeaponDetail;
		
		int weaponTypeIdx = getWeaponTypeFromDetail(weaponDetailIdx); 
		int weaponLevel = getWeaponLevelFromDetail(weaponDetailIdx);
		
		// The animation name joins the type and level as text, so type 2 at level 1 plays "21".
		weaponIcon.PlayAnim(weaponTypeIdx + "" + weaponLevel);
		weaponNameLabel.Text = Global.GetWeaponName((Global.WeaponTypes)(weaponTypeIdx), weaponLevel);
		
		// The indoors warning is set only for grenade launchers. Any other weapon type leaves it
		// in its previous state.
		if (weaponTypeIdx == (int)Global.WeaponTypes.GrenadeLauncher) {
			if ((weaponLevel == (int)Global.GrenadeLauncherLevels.FragGrenadeLauncher) || (weaponLevel == (int)Global.GrenadeLauncherLevels.ArrowGrenadeLauncher)) {
				notAllowedIndoorsBackground.SetActiveRecursively(true);
			}
			else {
				notAllowedIndoorsBackground.SetActiveRecursively(false);
			}
		}
	}
	
	/// <summary>
	/// Redraws each trap's count and turns it red at or below 20% of its maximum. It then hides
	/// every install sign and places one per installed trap.
	/// </summary>
	public void RefreshTrapAmmoInfos() {
		for (int i = 0; i < trapButtons.Length; i++) {
			remainTrapCountLabels[i].Text = Global.haveTrapAmmoCounts[i].ToString();
			totalTrapCountLabels[i].Text = "/" + Global.trapMaxAmmoCounts[i].ToString();

			if (Global.haveTrapAmmoCounts[i] <= Global.trapMaxAmmoCounts[i] * 0.2f) {
				remainTrapCountLabels[i].SetColor(new Color32(0xff, 0x0, 0x0, 0xff));
			}
			else {
				remainTrapCountLabels[i].SetColor(new Color32(0xff, 0xff, 0xff, 0xff));
			}
					
		}

		foreach(PackedSprite sprite in trapMineInstallSigns) {
			sprite.Hide(true);
		}
		foreach(PackedSprite sprite in trapTntInstallSigns) {
			sprite.Hide(true);
		}
		
		// Signs are handed out in row-major order, so each sign array needs at least as many
		// entries as there are installed traps of its kind.
		int mineSignIdx = 0;
		int tntSignIdx = 0;
		
		for (int i = 0; i < TrapRowCount; i++) {
			for (int j = 0; j < TrapColumnCount; j++) {
				if (trapInstallMap[i, j] == true) {
					if (trapInstallTypeMap[i, j] == Global.TrapTypes.Mine) {
						PackedSprite sprite = trapMineInstallSigns[mineSignIdx];
						sprite.Hide(false);
						sprite.transform.position = trapInstallButtons[i, j].transform.position + new Vector3(0f, 0f, -1f);
						mineSignIdx++;
					}
					else if (trapInstallTypeMap[i, j] == Global.TrapTypes.Tnt) {
						PackedSprite sprite = trapTntInstallSigns[tntSignIdx];
						sprite.Hide(false);
						sprite.transform.position = trapInstallButtons[i, j].transform.position + new Vector3(0f, 0f, -1f);
						tntSignIdx++;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Fixed to two supports. For example, with a maximum of 5, counts of 1 or less turn red.
	/// </summary>
	public void RefreshSupportAmmoInfos() {
		for (int i = 0; i < 2; i++) {
			supportCountLabels[i].Text = Global.battleSupportAmmoCounts[i].ToString();
			
			if (Global.battleSupportAmmoCounts[i] <= Global.supportMaxAmmoCounts[i] * 0.2f) {
				supportCountLabels[i].SetColor(new Color32(0xff, 0x0, 0x0, 0xff));
			}
			else {
				supportCountLabels[i].SetColor(new Color32(0xff, 0xff, 0xff, 0xff));
			}
		}
	}
	
	public void RefreshBaseHpInfos() {
		// The bar's x is remaining / max * length, past the minimum point. For example, 50 of 200
		// HP with length 4 puts it 1 unit right of that point.
		baseHpBarTransform.position = new Vector3(
			Global.remainBaseHp * baseHpBarLength / Global.maxBaseHps[Global.currentBaseHpLevel] + minBaseHpPointTransform.position.x,
			baseHpBarTransform.position.y,
			baseHpBarTransform.position.z
		);
		// The int cast truncates, so 49.7 HP shows "49".
		remainBaseHpLabel.Text = ((int)Global.remainBaseHp).ToString();
		maxBaseHpLabel.Text = "/ " + Global.maxBaseHps[Global.currentBaseHpLevel].ToString();
	}
	
	/// <summary>
	/// Fades in the reload text over 1 s and punches the reload button after resetting its scale.
	/// </summary>
	public void ShowReloadText() {
		reloadText.gameObject.SetActiveRecursively(true);
		iTween.Stop(reloadText.gameObject);
		iTween.FadeFrom(reloadText.gameObject, iTween.Hash("alpha", 0, "amount", 1, "time", 1));
		iTween.Stop(reloadButton.gameObject);
		reloadButton.transform.localScale = new Vector3(1, 1, 1);
		iTween.PunchScale(reloadButton.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.5f));
	}
	
	public void ShowNoAmmoText() {
		noAmmoText.gameObject.SetActiveRecursively(true);
		iTween.Stop(noAmmoText.gameObject);
		iTween.FadeFrom(noAmmoText.gameObject, iTween.Hash("alpha", 0, "amount", 1, "time", 1));
	}
#endregion
	
	/// <summary>
	/// Takes the first pooled controller of the same unit type if there is one; otherwise it
	/// instantiates a new one. It returns null when neither yields a controller.
	/// </summary>
	public override UnitController DeployUnit(Global.UnitTypes unitType, int level, Global.CampTypes campType, bool isElite, Vector3 position, Quaternion rotation) {
		UnitController entityController = null;
		int idx = 0;
		
		foreach (UnitController controller in Global.nomineeUnitControllerList) {
			if (unitType == controller.unitType) {
				entityController = controller;
				Global.nomineeUnitControllerList.RemoveAt(idx);
				// Breaking right after `RemoveAt` keeps the foreach from going on over the changed
				// list.
				break;
			}
			idx++;
		}
		
		if (entityController == null) {
			GameObject go = InstantiateUnit(unitType, position, rotation);
			
			if (go != null) {
				entityController = go.GetComponent<UnitController>();
			}
		}
		
		// Type, level, camp, elite flag and material are all reset, so a reused controller carries
		// nothing over from its earlier use. `Deploy` then places it.
		if (entityController != null) {
			entityController.entityType = Global.EntityTypes.Unit;
			entityController.unitType = unitType;
			entityController.level = level;
			entityController.campType = campType;
			entityController.isElite = isElite;
			if (isElite) {
				entityController.orgMaterial = eliteUnitMaterial;
			}
			else {
				entityController.orgMaterial = unitMaterial;
			}
			
			entityController.Deploy(position, rotation);
		}
		
		return entityController;
	}
	
	/// <summary>
	/// Maps each unit type to its prefab. Unlisted types return null.
	/// </summary>
	private GameObject InstantiateUnit(Global.UnitTypes unitType, Vector3 position, Quaternion rotation) {
		GameObject go = null;
		
		switch(unitType) {
			case Global.UnitTypes.Warrior:
				go = (GameObject)Instantiate(warriorPrefab, position, rotation);
				break;
			case Global.UnitTypes.Wizard:
				go = (GameObject)Instantiate(wizardPrefab, position, rotation);
				break;
			case Global.UnitTypes.Spider:
				go = (GameObject)Instantiate(spiderPrefab, position, rotation);
				break;
			case Global.UnitTypes.AirCarrier:
				go = (GameObject)Instantiate(airCarrierPrefab, position, rotation);
				break;
			case Global.UnitTypes.Bomberman:
				go = (GameObject)Instantiate(bombermanPrefab, position, rotation);
				break;
			case Global.UnitTypes.Mole:
				go = (GameObject)Instantiate(molePrefab, position, rotation);
				break;
			case Global.UnitTypes.Tron:
				go = (GameObject)Instantiate(tronPrefab, position, rotation);
				break;
			case Global.UnitTypes.Ghoul:
				go = (GameObject)Instantiate(ghoulPrefab, position, rotation);
				break;
			case Global.UnitTypes.Bat:
				go = (GameObject) Instantiate(batPrefab, position, rotation);
				break;
			case Global.UnitTypes.Scorpion:
				go = (GameObject) Instantiate(scorpionPrefab, position, rotation);
				break;
		}
		
		return go;
	}
	
	/// <summary>
	/// Maps each flesh type to its prefab. Unlisted types return null.
	/// </summary>
	private GameObject InstantiateFlesh(Global.FleshTypes fleshType, Vector3 position, Quaternion rotation) {
		GameObject go = null;
		
		switch(fleshType) {
			case Global.FleshTypes.Hand00:
				go = (GameObject)Instantiate(fleshHand00Prefab, position, rotation);
				break;
			case Global.FleshTypes.Hand01:
				go = (GameObject)Instantiate(fleshHand01Prefab, position, rotation);
				break;
			case Global.FleshTypes.Leg00:
				go = (GameObject)Instantiate(fleshLeg00Prefab, position, rotation);
				break;
			case Global.FleshTypes.Leg01:
				go = (GameObject)Instantiate(fleshLeg01Prefab, position, rotation);
				break;
		}
		
		return go;
	}
}
