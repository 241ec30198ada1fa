/*
 * Sets up a battle scene when it starts and handles the battle screen's buttons. Start clears the
 * shared Global object lists and resets UI widgets, reads the stage bounds from tagged scene
 * markers, and loads a stage background chosen by stage type. For night and ordinary battle stages
 * it also builds the trap-install grid and hidden trap markers, then enters the current state
 * through NextState. The two ChangeMaterialColorType overloads only set toUnitColor and
 * toBackgroundColor and raise isMaterialColorChanged; they never touch materials themselves. Each
 * input handler checks state first, and trap placement keeps trapInstallMap, trapInstallTypeMap,
 * trapInstalledCounts and Global.haveTrapAmmoCounts in step.
 */
using UnityEngine;
using System.Collections;

public partial class BattleSceneController : SceneController {
	/// <summary>
	/// Runs as a coroutine. IsInBattleScene is set before base.Start runs, so anything base.Start
	/// reads already sees it as true.
	/// </summary>
	protected override IEnumerator Start()
	{
		IsInBattleScene = true;
		
        base.Start();
		
		// These lists are static on Global and so outlive scene loads. They are emptied here so
		// controllers from an earlier stage are not carried into this one.
		Global.nomineeUnitControllerList.Clear();
		Global.nomineeWarheadControllerList.Clear();
		Global.nomineeFleshControllerList.Clear();
		Global.nomineeEffectControllerList.Clear();
		Global.nomineeFlyingTargetControllerList.Clear();
		Global.nomineeTargetBoardControllerList.Clear();
		Global.nomineeItemControllerList.Clear();
		Global.enemyUnitControllerList.Clear();
		Global.tntControllerList.Clear();
		Global.barrelControllerList.Clear();
		Global.mineFieldControllerList.Clear();
		Global.flyingTargetControllerList.Clear();
		Global.targetBoardControllerList.Clear();
		Global.itemControllerList.Clear();
		
		shieldOn = false;
		remainUnitSpawnTime = 0.0f;
		
		// The loading text and a tip stay visible while the stage builds. Global.currentTipIdx
		// must be a valid index into Localize.textTipList.
		loadingText.SetActiveRecursively(true);
		
		tipBackground.gameObject.SetActiveRecursively(true);
		tipText.gameObject.SetActiveRecursively(true);
		tipText.Text = Localize.textTipList[Global.currentTipIdx];
		
		// Each panel is moved to its parent's origin on x and y, but its own z is kept, so the
		// panels keep their depth order.
		pausePanel.transform.localPosition = new Vector3(0.0f, 0.0f, pausePanel.transform.localPosition.z);
		bonusPanel.transform.localPosition = new Vector3(0.0f, 0.0f, bonusPanel.transform.localPosition.z);
		scorePanel.transform.localPosition = new Vector3(0.0f, 0.0f, scorePanel.transform.localPosition.z);
		gameOverPanel.transform.localPosition = new Vector3(0.0f, 0.0f, gameOverPanel.transform.localPosition.z);
		
		alertPanel.transform.localPosition = new Vector3(0.0f, 0.0f, alertPanel.transform.localPosition.z);
		
		chapterNameLabel.Hide(true);
		stageNameLabel.Hide(true);
		
		bonusStageText.Hide(true);
		
		defenseLineBrokenText.Hide(true);
		
		// Each hit background is made invisible three ways: scale zero, running tweens stopped
		// (children included), and an instant fade to alpha 0.
		criticalHitBackground.transform.localScale = Vector3.zero;
		iTween.Stop(criticalHitBackground, true);
		iTween.FadeTo(criticalHitBackground, iTween.Hash("alpha", 0, "time", 0.0f));
		multiHitBackground.transform.localScale = Vector3.zero;
		iTween.Stop(multiHitBackground, true);
		iTween.FadeTo(multiHitBackground, iTween.Hash("alpha", 0, "time", 0.0f));
		
		dropCoinText.Hide(true);
		earnedCoinText.Hide(true);
		
		// Assumes comboBackgrounds, comboTexts and comboCountLabels each hold at least two
		// entries.
		for (int idx = 0; idx < 2; idx++) {
			iTween.Stop(comboBackgrounds[idx]);
			comboBackgrounds[idx].transform.localScale = Vector3.zero;
			iTween.Stop(comboTexts[idx]);
			iTween.Stop(comboCountLabels[idx].gameObject);
			comboCountLabels[idx].transform.localScale = Vector3.zero;
		}
		
		landMineDetectedText.Hide(true);
		iTween.Stop(landMineDetectedText.gameObject);
		iTween.FadeTo(landMineDetectedText.gameObject, iTween.Hash("alpha", 0, "time", 0.0f));
		noTntText.Hide(true);
		iTween.Stop(noTntText.gameObject);
		iTween.FadeTo(noTntText.gameObject, iTween.Hash("alpha", 0, "time", 0.0f));
		notAllowedIndoorsBackground.SetActiveRecursively(false);
		
		currentPlayTime = 0.0f;

		// The stage bounds come from tagged marker objects. FindGameObjectWithTag returns null
		// when no object has the tag, and reading .transform then throws, so every tag used here
		// must be present in the scene.
		Global.stageOutUpperPositionY = GameObject.FindGameObjectWithTag("StageOutUpperPoint").transform.position.y;
		Global.stageOutBottomPositionY = GameObject.FindGameObjectWithTag("StageOutBottomPoint").transform.position.y;
		Global.stageOutForwardPositionZ = GameObject.FindGameObjectWithTag("StageOutForwardPoint").transform.position.z;
		Global.stageOutBackwardPositionZ = GameObject.FindGameObjectWithTag("StageOutBackwardPoint").transform.position.z;
		Global.stageOutLeftPositionX = GameObject.FindGameObjectWithTag("StageOutLeftPoint").transform.position.x;
		Global.stageOutRightPositionX = GameObject.FindGameObjectWithTag("StageOutRightPoint").transform.position.x;
		
        Global.starShellDeployBasePosition = GameObject.FindGameObjectWithTag("StarShellDeployBasePoint").transform.position;
		Global.nukeDeployPointTransform = GameObject.FindGameObjectWithTag("NukeDeployPoint").transform;
		
		// Trap shooting takes the battle stage as it is: no lightmap, fog or defense-line changes.
		if (Global.currentStageInfo.stageType == Global.StageTypes.TrapShooting) {
			// No position or rotation is set here, so the background keeps the prefab's own
			// transform. This branch builds no trap grid and no trap markers.
			stageBackground = (GameObject)Instantiate(Resources.Load("StageBackgrounds/BattleStage"));
		} else if (Global.currentStageInfo.stageType == Global.StageTypes.ShootingRange) {
			// Shooting range: fog is off, both defense lines are hidden, lightmap index 1 is used,
			// an extra block prefab is added at the origin, and the camera uses the shooting-range
			// field-of-view pair.
			RenderSettings.fog = false;
			defenseLines[0].SetActiveRecursively(false);
			defenseLines[1].SetActiveRecursively(false);
			
			stageBackground = (GameObject)Instantiate(Resources.Load("StageBackgrounds/ShootingRangeStage"));
			stageBackground.transform.position = Vector3.zero;
			stageBackground.transform.rotation = Quaternion.identity;
			SetLightmap(stageBackground.transform, 1);
			
			GameObject shootingRangeBlocks = (GameObject)Instantiate(Resources.Load("StageBackgrounds/ShootingRangeBlocks"));
			shootingRangeBlocks.transform.position = Vector3.zero;
			shootingRangeBlocks.transform.rotation = Quaternion.identity;
			
			Global.zoomInMainCameraFieldOfView = Global.mainCameraShootingRangeZoomInFieldOfView;
			Global.zoomOutMainCameraFieldOfView = Global.mainCameraShootingRangeZoomOutFieldOfView;
		} else if (Global.currentStageInfo.stageType == Global.StageTypes.NightBattle) {
			// Night battle always uses lightmap index 1. The field-of-view pair is still picked by
			// the parity of the current slot's stage index, so stage 5 takes entry 1 and stage 4
			// takes entry 0.
			ChangeMaterialColorType(Global.MaterialColorTypes.Night);
			defenseLines[0].SetActiveRecursively(true);
			defenseLines[1].SetActiveRecursively(true);
			
			stageBackground = (GameObject)Instantiate(Resources.Load("StageBackgrounds/BattleStage"));
			stageBackground.transform.position = Vector3.zero;
			stageBackground.transform.rotation = Quaternion.identity;
			SetLightmap(stageBackground.transform, 1);
			
			Global.zoomInMainCameraFieldOfView = Global.mainCameraBattleZoomInFieldOfViews[Global.currentStageIdxs[Global.currentSlotIdx] % 2];
			Global.zoomOutMainCameraFieldOfView = Global.mainCameraBattleZoomOutFieldOfViews[Global.currentStageIdxs[Global.currentSlotIdx] % 2];
			
			// Lays out a TrapRowCount by TrapColumnCount grid of buttons 1.95 units apart, at x =
			// 1.95 * col - 3.0 and y = -1.95 * row + 4.45. For example, row 0 col 0 lands at
			// (-3.0, 4.45), and row 1 col 2 lands at (0.9, 2.5). A z of -1 puts the buttons in
			// front of fieldGrid.
			for (int rowIdx = 0; rowIdx < TrapRowCount; rowIdx++) {
				for (int colIdx = 0; colIdx < TrapColumnCount; colIdx++) {
					UIButton button = ((GameObject)Instantiate(trapInstallButtonPrefab, Vector3.zero, Quaternion.identity)).GetComponent<UIButton>();
					button.renderCamera = uiCamera;
					button.transform.parent = fieldGrid.transform;
					button.transform.localPosition = new Vector3(1.95f * colIdx - 3.0f, -1.95f * rowIdx + 4.45f, -1.0f);
					// The cell index is packed as row * TrapColumnCount + col, so the click handler
					// recovers the cell with / and % TrapColumnCount. Example: with 4 columns, row 2,
					// col 3 gives 11, and 11 / 4 = 2, 11 % 4 = 3.
					button.data = rowIdx * TrapColumnCount + colIdx;
					button.AddValueChangedDelegate(OnTrapInstallButtonClicked);
					trapInstallButtons[rowIdx, colIdx] = button;
				}
			}
			
			// Creates one hidden marker for each unit of Global.trapMaxAmmoCounts: entry 0 fills
			// trapMineInstallSigns and entry 1 fills trapTntInstallSigns. Every marker starts at
			// the grid origin.
			for (int idx = 0; idx < Global.trapMaxAmmoCounts[0]; idx++) {
				PackedSprite trapMark = ((GameObject)Instantiate(trapMarkPrefabs[0], Vector3.zero, Quaternion.identity)).GetComponent<PackedSprite>();
				trapMark.renderCamera = uiCamera;
				trapMark.transform.parent = fieldGrid.transform;
				trapMark.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
				trapMark.Hide(true);
				
				trapMineInstallSigns.Add(trapMark);
			}
			for (int idx = 0; idx < Global.trapMaxAmmoCounts[1]; idx++) {
				PackedSprite trapMark = ((GameObject)Instantiate(trapMarkPrefabs[1], Vector3.zero, Quaternion.identity)).GetComponent<PackedSprite>();
				trapMark.renderCamera = uiCamera;
				trapMark.transform.parent = fieldGrid.transform;
				trapMark.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
				trapMark.Hide(true);
				
				trapTntInstallSigns.Add(trapMark);
			}
		} else {
			// Every other stage type is treated as a day battle. It builds the same trap grid and
			// markers as the night branch.
			ChangeMaterialColorType(Global.MaterialColorTypes.Day);
			defenseLines[0].SetActiveRecursively(true);
			defenseLines[1].SetActiveRecursively(true);
			
			stageBackground = (GameObject)Instantiate(Resources.Load("StageBackgrounds/BattleStage"));
			stageBackground.transform.position = Vector3.zero;
			stageBackground.transform.rotation = Quaternion.identity;
			// Unlike night, the lightmap index follows the parity of the stage index, the same as
			// the field-of-view choice. Stage 4 uses lightmap 0 and stage 7 uses lightmap 1.
			SetLightmap(stageBackground.transform, Global.currentStageIdxs[Global.currentSlotIdx] % 2);
			
			Global.zoomInMainCameraFieldOfView = Global.mainCameraBattleZoomInFieldOfViews[Global.currentStageIdxs[Global.currentSlotIdx] % 2];
			Global.zoomOutMainCameraFieldOfView = Global.mainCameraBattleZoomOutFieldOfViews[Global.currentStageIdxs[Global.currentSlotIdx] % 2];
			
			for (int rowIdx = 0; rowIdx < TrapRowCount; rowIdx++) {
				for (int colIdx = 0; colIdx < TrapColumnCount; colIdx++) {
					UIButton button = ((GameObject)Instantiate(trapInstallButtonPrefab, Vector3.zero, Quaternion.identity)).GetComponent<UIButton>();
					button.renderCamera = uiCamera;
					button.transform.parent = fieldGrid.transform;
					button.transform.localPosition = new Vector3(1.95f * colIdx - 3.0f, -1.95f * rowIdx + 4.45f, -1.0f);
					button.data = rowIdx * TrapColumnCount + colIdx;
					button.AddValueChangedDelegate(OnTrapInstallButtonClicked);
					trapInstallButtons[rowIdx, colIdx] = button;
				}
			}
			
			for (int idx = 0; idx < Global.trapMaxAmmoCounts[0]; idx++) {
				PackedSprite trapMark = ((GameObject)Instantiate(trapMarkPrefabs[0], Vector3.zero, Quaternion.identity)).GetComponent<PackedSprite>();
				trapMark.renderCamera = uiCamera;
				trapMark.transform.parent = fieldGrid.transform;
				trapMark.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
				trapMark.Hide(true);
				
				trapMineInstallSigns.Add(trapMark); 
			}
			for (int idx = 0; idx < Global.trapMaxAmmoCounts[1]; idx++) {
				PackedSprite trapMark = ((GameObject)Instantiate(trapMarkPrefabs[1], Vector3.zero, Quaternion.identity)).GetComponent<PackedSprite>();
				trapMark.renderCamera = uiCamera;
				trapMark.transform.parent = fieldGrid.transform;
				trapMark.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
				trapMark.Hide(true);
				
				trapTntInstallSigns.Add(trapMark);
			}
		}
		
		// FindChild returns null when the background has no obstacle root, and the guard skips it.
		// foreach over a Transform visits only direct children, so one collider entry is added per
		// direct child.
		Transform stageObstacleRoot = stageBackground.transform.FindChild("StageObstacleRoot");
		
		if (stageObstacleRoot != null) {
			foreach (Transform child in stageObstacleRoot.transform) {
				Global.stageObstacleColliderList.Add(child.GetComponent<Collider>());
			}
		}
		
		// Runs after the background and grid exist, so these calls see the finished layout.
		RelocateAllUIs();
		ReScaleAllUIs();
		UnloadUnusedAssets();
		
		// Read after RelocateAllUIs, so the stored x positions are the relocated ones.
		initialComboMsgLocalPositionX = comboBackgrounds[0].transform.localPosition.x;
		initialComboCountLabelLocalPositionX = comboCountLabels[0].transform.localPosition.x;
		
		iTween.Stop(nukeFlash);
		nukeFlash.SetActiveRecursively(false);
		
        ShowFadeFilter(true);
		
		// Enters whatever state is current by passing its enum name as a string. The coroutine
		// then yields once and ends.
		NextState(state.ToString());
		
		yield return null;
	}
	
	/// <summary>
	/// Sets the target colors at once, with no blend. A value outside the four cases leaves the
	/// previous targets in place but still raises isMaterialColorChanged.
	/// </summary>
	public void ChangeMaterialColorType(Global.MaterialColorTypes colorType)
	{
		switch (colorType)
		{
			case Global.MaterialColorTypes.Day:
				toUnitColor = Global.unitDayColor;
				toBackgroundColor = Global.backgroundDayColor;
				break;
			case Global.MaterialColorTypes.Night:
				toUnitColor = Global.unitNightColor;
				toBackgroundColor = Global.backgroundNightColor;
				break;
			case Global.MaterialColorTypes.NightVision:
				toUnitColor = Global.nightVisionColor;
				toBackgroundColor = Global.nightVisionColor;
				break;
			case Global.MaterialColorTypes.NightStarShell:
				toUnitColor = Global.nightStarShellColor;
				toBackgroundColor = Global.nightStarShellColor;
				break;
		}
		
		isMaterialColorChanged = true;
	}
	
	/// <summary>
	/// Blends from one color type toward another. step is clamped to 0..1 by Color.Lerp: 0 gives
	/// the from colors and 1 gives the to colors. For example, Day to Night at 0.25 moves a quarter
	/// of the way. If fromColorType matches no case, the blend starts from transparent black
	/// (0,0,0,0). If toColorType matches no case, the targets are left unchanged, but the flag is
	/// still raised.
	/// </summary>
	public void ChangeMaterialColorType(Global.MaterialColorTypes fromColorType, Global.MaterialColorTypes toColorType, float step)
	{
		Color32 fromUnitColor = new Color32(0, 0, 0, 0);
		Color32 fromBackgroundColor = new Color32(0, 0, 0, 0);
		
		switch (fromColorType)
		{
			case Global.MaterialColorTypes.Day:
				fromUnitColor = Global.unitDayColor;
				fromBackgroundColor = Global.backgroundDayColor;
				break;
			case Global.MaterialColorTypes.Night:
				fromUnitColor = Global.unitNightColor;
				fromBackgroundColor = Global.backgroundNightColor;
				break;
			case Global.MaterialColorTypes.NightVision:
				fromUnitColor = Global.nightVisionColor;
				fromBackgroundColor = Global.nightVisionColor;
				break;
			case Global.MaterialColorTypes.NightStarShell:
				fromUnitColor = Global.nightStarShellColor;
				fromBackgroundColor = Global.nightStarShellColor;
				break;
		}
		
		switch (toColorType)
		{
			case Global.MaterialColorTypes.Day:
				toUnitColor = Color.Lerp(fromUnitColor, Global.unitDayColor, step);
				toBackgroundColor = Color.Lerp(fromBackgroundColor, Global.backgroundDayColor, step);
				break;
			case Global.MaterialColorTypes.Night:
				toUnitColor = Color.Lerp(fromUnitColor, Global.unitNightColor, step);
				toBackgroundColor = Color.Lerp(fromBackgroundColor, Global.backgroundNightColor, step);
				break;
			case Global.MaterialColorTypes.NightVision:
				toUnitColor = Color.Lerp(fromUnitColor, Global.nightVisionColor, step);
				toBackgroundColor = Color.Lerp(fromBackgroundColor, Global.nightVisionColor, step);
				break;
			case Global.MaterialColorTypes.NightStarShell:
				toUnitColor = Color.Lerp(fromUnitColor, Global.nightStarShellColor, step);
				toBackgroundColor = Color.Lerp(fromBackgroundColor, Global.nightStarShellColor, step);
				break;
		}
		
		isMaterialColorChanged = true;
	}
	
	/// <summary>
	/// Showing snaps each panel to local zero, then MoveFrom slides it in over 1 second from 10
	/// units away: top from above, bottom from below, right from the right. Hiding moves each panel
	/// 10 units away from its current spot, with no reset first. Only the top panel is linear; the
	/// others use easeInOutBack. Each tween is stopped first so a new move never stacks on one
	/// still running.
	/// </summary>
	private void ShowPlayPanel(bool isShow)
	{
		if (isShow) {
			playPanelTop.transform.localPosition = Vector3.zero;
			iTween.Stop(playPanelTop);
			iTween.MoveFrom(playPanelTop, iTween.Hash("y", 10, "islocal", true, "easetype", iTween.EaseType.linear, "time", 1.0f));
			
			playPanelBottom.transform.localPosition = Vector3.zero;
			iTween.Stop(playPanelBottom);
			iTween.MoveFrom(playPanelBottom, iTween.Hash("y", -10, "islocal", true, "easetype", iTween.EaseType.linear, "time", 1.0f));
			
			playPanelRight.transform.localPosition = Vector3.zero;
			iTween.Stop(playPanelRight);
			iTween.MoveFrom(playPanelRight, iTween.Hash("x", 10, "islocal", true, "easetype", iTween.EaseType.linear, "time", 1.0f));
		} else {
			iTween.Stop(playPanelTop);
			iTween.MoveBy(playPanelTop, iTween.Hash("y", 10, "islocal", true, "easetype", iTween.EaseType.linear, "time", 1.0f));
			
			iTween.Stop(playPanelBottom);
			iTween.MoveBy(playPanelBottom, iTween.Hash("y", -10, "islocal", true, "easetype", iTween.EaseType.easeInOutBack, "time", 1.0f));
			
			iTween.Stop(playPanelRight);
			iTween.MoveBy(playPanelRight, iTween.Hash("x", 10, "islocal", true, "easetype", iTween.EaseType.easeInOutBack, "time", 1.0f));
		}
	}
	
	public void OnBgmButtonClicked()
	{
		// Reads the toggle's state name after the click. "On" means full volume; any other name
		// means 0. The value is saved and also applied to the sound manager at once.
		if (bgmButton.StateName == "On") {
			Global.bgmVolume = 1.0f;
			Global.SaveBgmVolume();
			Global.soundManager.SetBgmVolume(1.0f);
		} else {
			Global.bgmVolume = 0.0f;
			Global.SaveBgmVolume();
			Global.soundManager.SetBgmVolume(0.0f);
		}
	}
	
	public void OnFxButtonClicked()
	{
		// Only stores and saves the effects volume; unlike the BGM handler, it makes no sound
		// manager call.
		if (fxButton.StateName == "On") {
			Global.fxVolume = 1.0f;
			Global.SaveFxVolume();
		} else {
			Global.fxVolume = 0.0f;
			Global.SaveFxVolume();
		}
	}
	
	public void OnVibrateButtonClicked()
	{
		// Any state name other than "On" turns vibration off, and the setting is saved either way.
		if (vibrateButton.StateName == "On") {
			Global.isVibrate = true;
			Global.SaveVibrate();
		} else {
			Global.isVibrate = false;
			Global.SaveVibrate();
		}
	}
	
	public void OnControlButtonClicked()
	{
	}

	/// <summary>
	/// Closes the alert panel opened by the trap, no-money and other alert paths.
	/// </summary>
	public void OnAlertOKButtonClicked()
	{
		alertPanel.SetActiveRecursively(false);
		Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
	}
	
	public void OnPrevWeaponButtonClicked()
	{
		// Unlike firing and reloading, weapon switching is also allowed in the Ready state.
		if (state != States.Battle && state != States.TrapShooting && state != States.ShootingRange && state != States.Ready && state != States.BattleTutorial) {
			return;
		}
		
		// Steps back and wraps around. With 3 weapons, index 0 goes to 2. equippedWeaponDetailList
		// must not be empty.
		if (selectedIdxInEquippedWeaponList > 0) {
			selectedIdxInEquippedWeaponList--;
			ChangeWeapon(equippedWeaponDetailList[selectedIdxInEquippedWeaponList]);
		} else {
			selectedIdxInEquippedWeaponList = equippedWeaponDetailList.Count - 1;
			ChangeWeapon(equippedWeaponDetailList[selectedIdxInEquippedWeaponList]);
		}
	}
	
	public void OnNextWeaponButtonClicked()
	{
		if (state != States.Battle && state != States.TrapShooting && state != States.ShootingRange && state != States.Ready && state != States.BattleTutorial) {
			return;
		}
		
		// Steps forward and wraps around. With 3 weapons, index 2 goes back to 0.
		if (selectedIdxInEquippedWeaponList < equippedWeaponDetailList.Count - 1) {
			selectedIdxInEquippedWeaponList++;
			ChangeWeapon(equippedWeaponDetailList[selectedIdxInEquippedWeaponList]);
		} else {
			selectedIdxInEquippedWeaponList = 0;
			ChangeWeapon(equippedWeaponDetailList[selectedIdxInEquippedWeaponList]);
		}
	}
	
	private void ChangeWeapon(Global.WeaponDetails weaponDetail)
	{
		// The previous weapon is stored before it is overwritten. heroController.ChangeWeapon
		// takes no argument, so it must run after Global.currentWeaponDetail holds the new weapon.
		Global.lastWeaponDetail = Global.currentWeaponDetail;
		Global.currentWeaponDetail = weaponDetail;
		heroController.ChangeWeapon();
		
		RefreshWeaponIconsAndButtons(weaponDetail);
	}
	
	public void ShowSniperScope(bool isShow)
	{
		// Opening the scope uses NightVision on night stages and Day elsewhere.
		if (isShow) {
			sniperGunScopePanel.SetActiveRecursively(true);
			if (Global.currentStageInfo.stageType == Global.StageTypes.NightBattle) {
				ChangeMaterialColorType(Global.MaterialColorTypes.NightVision);
			} else {
				ChangeMaterialColorType(Global.MaterialColorTypes.Day);
			}
		} else {
			sniperGunScopePanel.SetActiveRecursively(false);
			// On closing a night stage: NightVision if Global.haveAssistances[1] is set, otherwise
			// Night, but only when no star shell exists. If a star shell exists, the colors are
			// left alone.
			if (Global.currentStageInfo.stageType == Global.StageTypes.NightBattle) {
				if (Global.haveAssistances[1]) {
					ChangeMaterialColorType(Global.MaterialColorTypes.NightVision);
				} else if (!Global.isStarShellExist) {
					ChangeMaterialColorType(Global.MaterialColorTypes.Night);
				}
			} else {
				ChangeMaterialColorType(Global.MaterialColorTypes.Day);
			}
		}
	}
	
	public void OnTriggerButtonPressed()
	{
		// Firing is ignored in Ready and in every state not listed, and also while dontShoot is
		// set.
		if (state == States.Battle || state == States.BattleTutorial || state == States.ShootingRange || state == States.TrapShooting) {
			if (!dontShoot) {
				heroController.OnTriggerPulled();
			}
		}
	}
	
	public void OnReloadAmmoButtonClicked()
	{
		if (state != States.Battle
			&& state != States.BattleTutorial 
			&& state != States.TrapShooting 
			&& state != States.ShootingRange) {
			return;
		}
		
		// Checks the owned ammo for the current weapon. At zero or below it shows the no-ammo text
		// instead of reloading.
		if (Global.haveWeaponDetailAmmoCounts[(int)Global.currentWeaponDetail] <= 0) {
			ShowNoAmmoText();
		} else {
			heroController.ReloadAmmo();
		}
	}
	
	/// <summary>
	/// Works only in the BoobyTrap state. Clicking an occupied cell removes its trap; clicking an
	/// empty cell tries to place the selected trap type.
	/// </summary>
	public void OnTrapInstallButtonClicked(IUIObject obj)
	{
		if (state != States.BoobyTrap) {
			return;
		}
		
		UIButton _object = (UIButton)obj;
		
		int rowIdx = (int)_object.data / TrapColumnCount;
		int colIdx = (int)_object.data % TrapColumnCount;
		
		Debug.Log("col : " + colIdx.ToString() + " row : " + rowIdx.ToString());
		
		// Removal refunds ammo to the type stored for that cell, not to selectedTrapType, and it
		// is allowed even on night stages. trapInstallTypeMap is left as it is; trapInstallMap
		// alone marks the cell empty.
		if (trapInstallMap[rowIdx, colIdx]) {
			Global.haveTrapAmmoCounts[(int)trapInstallTypeMap[rowIdx, colIdx]]++;
			trapInstalledCounts[(int)trapInstallTypeMap[rowIdx, colIdx]]--;
			trapInstallMap[rowIdx, colIdx] = false;
			RefreshTrapAmmoInfos();
			
			Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
		} else {
			// Night stages forbid placing traps, though removal above still works.
			if (Global.currentStageInfo.stageType == Global.StageTypes.NightBattle) {
				alertPanel.SetActiveRecursively(true);
				alertText.Text = Localize.textBattleTrapNightForbidden;
				alertOkText.Text = Localize.textAlertOK;
				
				Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
			} else {
				// Placing needs owned ammo above zero and fewer installed than
				// Global.trapMaxInstallCounts for that type. For example, with a max of 3 and 3
				// already installed, the no-more-install alert is shown. On success, one unit
				// moves from owned ammo to the installed count.
				if (Global.haveTrapAmmoCounts[(int)selectedTrapType] > 0) {
					if (trapInstalledCounts[(int)selectedTrapType] < Global.trapMaxInstallCounts[(int)selectedTrapType]) {
						Global.haveTrapAmmoCounts[(int)selectedTrapType]--;
						trapInstalledCounts[(int)selectedTrapType]++;
						trapInstallMap[rowIdx, colIdx] = true;
						trapInstallTypeMap[rowIdx, colIdx] = selectedTrapType;
						RefreshTrapAmmoInfos();
					
						Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
					} else {
						alertPanel.SetActiveRecursively(true);
						alertText.Text = Localize.textBattleTrapNoMoreInstall;
						alertOkText.Text = Localize.textAlertOK;
						
						Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
					}
				} else {
					alertPanel.SetActiveRecursively(true);
					alertText.Text = Localize.textBattleTrapNoAmmo;
					alertOkText.Text = Localize.textAlertOK;
					
					Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
				}
			}
		}
	}
	
	/// <summary>
	/// Uses the same alert panel as the trap errors, with the no-money text and the error sound.
	/// </summary>
	public void showNoMoney()
	{
		alertPanel.SetActiveRecursively(true);
		alertText.Text = Localize.textBattleNoMoney;
		alertOkText.Text = Localize.textAlertOK;
		
		Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
	}
	
	/// <summary>
	/// Works only in the BoobyTrap state. The button's data is a unit type index that selects the
	/// entries in the appearance, comment and rating arrays.
	/// </summary>
	public void OnEnemyButtonClicked(IUIObject obj)
	{
		if (state != States.BoobyTrap) {
			return;
		}
		
		UIStateToggleBtn _object = (UIStateToggleBtn)obj;
		int type = (int)_object.data;
		
		// Units seen in this stage get toggle state 0 and a 1.5 by 1.5 collider; unseen units get
		// state 1. The info panel is shown in both cases.
		if (appearedUnitsInCurrentStage[type]) {
			_object.SetState(0);
			BoxCollider _collider = _object.gameObject.GetComponent<BoxCollider>();
			_collider.size = new Vector3(1.5f, 1.5f, 1);
		} else {
			_object.SetState(1);
		}
		
		enemyInfoPanel.SetActiveRecursively(true);
		enemyInfoPicture.StopAnim();
		// The animation to play is looked up by the enum name of the unit type.
		enemyInfoPicture.PlayAnim(((Global.UnitTypes)type).ToString());
		enemyCommentLabel.Text = Localize.textUnitCommentList[type];
		// Difficulty None halves the shown HP. Hard multiplies HP by 1.35 and speed by 1.1, with both
		// cut down to whole numbers. Example: HP 100 shows 50 on None and 135 on hard.
		if (Global.currentStageInfo.stageDifficultyType == Global.DifficultyTypes.None) {
			enemyHpLabel.Text = ((int)(Global.unitHpRatings[type] * 0.5f)).ToString();
			enemySpeedLabel.Text = Global.unitSpeedRatings[type].ToString();
		} else if (Global.currentStageInfo.stageDifficultyType == Global.DifficultyTypes.Hard) {
			enemyHpLabel.Text = ((int)(Global.unitHpRatings[type] * 1.35f)).ToString();
			enemySpeedLabel.Text = ((int)(Global.unitSpeedRatings[type] * 1.1f)).ToString();
		} else {
			enemyHpLabel.Text = Global.unitHpRatings[type].ToString();
			enemySpeedLabel.Text = Global.unitSpeedRatings[type].ToString();
		}
		// Attack is shown unscaled whatever the difficulty. The selection box sits 1 unit in front
		// of the chosen enemy button.
		enemyAttackLabel.Text = Global.unitAttackRatings[type].ToString();
		enemySelectedBox.transform.position = enemyButtons[type].transform.position + new Vector3(0.0f, 0.0f, -1.0f);
		
		Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
	}
	
	public void OnEnemyInfoExitButtonClicked()
	{
		enemyInfoPanel.SetActiveRecursively(false);
		Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
	}
}
