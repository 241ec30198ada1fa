/*
 * Sets up a battle scene from the saved data of the current slot and then hands control to the
 * scene's state machine. InitializeState is a coroutine with a fixed order of work. It loads
 * weapon, ammo and base values from PlayerPrefs into Global and resets the per-stage counters and
 * controller lists. It then places the hero and shows or hides the controls for the stage type,
 * and for battle stages it preloads unit prefabs and creates objects ahead of time. Last it plays
 * any intro titles, fades the scene in and sets the next state. updateLeftTrapInformation fills
 * the three labels of the left trap panel, and InitializeState calls it before that panel is
 * turned on.
 */
using UnityEngine;
using System.Collections; 
using System.Collections.Generic; 

public partial class BattleSceneController : SceneController
{

	/// <summary>
	/// Coroutine that prepares every field and UI element the battle states read. It yields only
	/// for the intro text timings and for FadeInScene, so state does not change until the whole
	/// setup and intro have finished.
	/// </summary>
	protected IEnumerator InitializeState ()
	{
		// The swipe area spans a fixed share of the screen width; for example, a rate of 0.5 on a
		// 1024-pixel-wide screen gives 512 pixels.
		aimPointSwipeAreaX = Screen.width*AimPointSwipeAreaRate;

		// Rebuilds the equipped list from the 12 weapon detail slots. A slot counts as equipped
		// when its Global value is above -1, and the list keeps index order because each index is
		// cast straight to WeaponDetails.
		equippedWeaponDetailList.Clear();
		for (int idx=0; idx<12; ++idx)
		{
			if (Global.equippedWeaponDetails[idx]>-1)
			{
				equippedWeaponDetailList.Add((Global.WeaponDetails)idx);
			}
		}

		for (int idx=0; idx<2; ++idx)
		{
			// Key per support item and slot, both zero-padded to two digits; item 1 in slot 0
			// reads "have_support_ammo_count_01_in_slot_00". A missing key reads as 0.
			Global.haveSupportAmmoCounts[idx] = PlayerPrefs.GetInt("have_support_ammo_count_"+string.Format("{0:D2}",idx)+"_in_slot_"+string.Format("{0:D2}",Global.currentSlotIdx));
			// Only the amount clamped to the range 0 to the maximum is carried into battle;
			// holding 7 with a maximum of 5 gives 5, and a negative saved count gives 0.
			Global.battleSupportAmmoCounts[idx] = Mathf.Clamp(Global.haveSupportAmmoCounts[idx], 0, Global.supportMaxAmmoCounts[idx]); 
		}

		for (int idx=0; idx<2; ++idx)
		{
			Global.haveTrapAmmoCounts[idx] = PlayerPrefs.GetInt("have_trap_ammo_count_"+string.Format("{0:D2}",idx)+"_in_slot_"+string.Format("{0:D2}",Global.currentSlotIdx));
		}

		// Base HP level and the remaining base HP are both read per slot, and a missing key yields
		// 0.
		Global.currentBaseHpLevel = PlayerPrefs.GetInt("base_hp_level_in_slot_"+string.Format("{0:D2}",Global.currentSlotIdx));
		Global.remainBaseHp = PlayerPrefs.GetFloat("remain_base_hp_in_slot_"+string.Format("{0:D2}",Global.currentSlotIdx));

		// Each weapon type and detail falls back to enum value 0 when nothing has been saved for
		// this slot.
		Global.lastWeaponType = (Global.WeaponTypes)PlayerPrefs.GetInt("last_weapon_type_in_slot_"+string.Format("{0:D2}",Global.currentSlotIdx), 0);
		Global.currentWeaponType = (Global.WeaponTypes)PlayerPrefs.GetInt("current_weapon_type_in_slot_"+string.Format("{0:D2}",Global.currentSlotIdx), 0);
		Global.lastWeaponDetail = (Global.WeaponDetails)PlayerPrefs.GetInt("last_weapon_detail_in_slot_"+string.Format("{0:D2}",Global.currentSlotIdx), 0);
		Global.currentWeaponDetail = (Global.WeaponDetails)PlayerPrefs.GetInt("current_weapon_detail_in_slot_"+string.Format("{0:D2}",Global.currentSlotIdx), 0);

		// IndexOf returns -1 when the saved current weapon is no longer equipped. The code then
		// falls back to the first equipped weapon, so at least one weapon must be equipped or
		// indexing element 0 throws.
		selectedIdxInEquippedWeaponList = equippedWeaponDetailList.IndexOf( Global.currentWeaponDetail );
		if (selectedIdxInEquippedWeaponList==-1)
		{
			Global.currentWeaponDetail = equippedWeaponDetailList[0];
			selectedIdxInEquippedWeaponList = 0;
		}

		int widx = (int)Global.currentWeaponDetail;
		int wType = getWeaponTypeFromDetail(widx);
		int wLevel = getWeaponLevelFromDetail(widx);
		// The loaded magazine holds the smaller of the magazine capacity for this type and level
		// and the ammo held for this detail; with a capacity of 30 and 12 held, it holds 12.
		Global.remainWeaponAmmoCount = Mathf.Min( Global.weaponMaxAmmoCountInMagazines[wType, wLevel], Global.haveWeaponDetailAmmoCounts[(int)Global.currentWeaponDetail] );
		
		// Per-stage tallies start from zero, so the score and result screens count only this
		// stage.
		isFirstDefenseLineBroken = false;
		isSecondDefenseLineBroken = false;
		lastKilledFrameCount = 0;
		criticalHitCountInCurrentStage = 0;
		maxComboCountInCurrentStage = 0;
		gainedCoinCountInCurrentStage = 0;

		// The wave count comes from the stage's wave list, and play starts at wave 0.
		totalWaveCount = Global.currentStageInfo.waveInfoList.Count;
		currentWaveIdx = 0;

		totalKillsCountInCurrentStage = 0;
		// Resets kill counts for all 10 unit types across every unit level.
		for (int unitType=0; unitType<10; ++unitType)
		{
			for (int level=0; level<Global.unitLevelCount; ++level)
			{
				killsCountsInCurrentStage[unitType,level] = 0;
			}
		}

		// Empties the shared controller lists in Global so that entries left from an earlier
		// battle are not processed again.
		Global.enemyUnitControllerList.Clear();
		Global.tntControllerList.Clear();
		Global.barrelControllerList.Clear();
		Global.mineFieldControllerList.Clear();
		Global.flyingTargetControllerList.Clear();
		Global.targetBoardControllerList.Clear();
		Global.itemControllerList.Clear();



		// Neither trap type has been placed yet.
		for (int idx=0; idx<2; ++idx)
		{
			trapInstalledCounts[idx] = 0;
		}

		normalTargetHitCount = 0;
		bonusTargetHitCount = 0;
		dangerTargetHitCount = 0;

		// Clay round state starts at its first round with no shot timer running.
		currentClayRoundIdx = 0;
		currentClayNumberOfTimesInRound = 0;
		remainClayShotTime = 0f;
		


		// The combo timer and count start at zero, and no star shell is active or cooling down.
		remainComboWaitTime = 0f;
		comboCount = 0;
		
		Global.isStarShellExist = false;
		remainStarShellCoolTime = 0f;


		// Both support items start with no cooldown remaining.
		for (int idx=0; idx<2; ++idx)
		{
			remainSupportCoolTimes[idx] = 0f;
		}

		Debug.LogWarning("Current Stage Info : "+Global.currentStageInfo.stageType.ToString());

		// Each stage type places the hero, sets the camera's turn limits and chooses which
		// controls to show. The support cooldown gauges and the star shell gauge are stopped and
		// hidden in all four branches.
		if (Global.currentStageInfo.stageType==Global.StageTypes.TrapShooting)
		{
			// Trap shooting uses its own fixed hero point and camera limits. Goggles, the shooting
			// range object, support items, TNT and the star shell are all hidden and disabled.
			heroController.transform.position = heroTrapShootingPointTransform.position;
			heroController.transform.rotation = heroTrapShootingPointTransform.rotation;

			heroController.cameraLeftLimitAngle = Global.trapShootingCameraLeftLimitAngle;
			heroController.cameraRightLimitAngle = Global.trapShootingCameraRightLimitAngle;
			heroController.cameraUpLimitAngle = Global.trapShootingCameraUpLimitAngle;
			heroController.cameraDownLimitAngle = Global.trapShootingCameraDownLimitAngle;
			
			gogglePanel.SetActiveRecursively(false);
			leftGoggleFrame.Hide(true);
			rightGoggleFrame.Hide(true);

			gunShootingRange.SetActiveRecursively(false);

			for (int idx=0; idx<2; ++idx)
			{
				supportButtons[idx].Hide(true);
				supportButtons[idx].SetControlState(UIButton.CONTROL_STATE.DISABLED);
				supportButtons[idx].gameObject.SetActiveRecursively(false);

				supportCountLabels[idx].Hide(true);

				supportCoolTimeGauges[idx].StopAnim();
				supportCoolTimeGauges[idx].Hide(true);
				supportCoolTimeGauges[idx].gameObject.SetActiveRecursively(false);
			}

			tntButton.Hide(true);
			tntButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			tntButton.gameObject.SetActiveRecursively(false);

			starShellButton.Hide(true);
			starShellButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			starShellButton.gameObject.SetActiveRecursively(false);
			
			starShellCoolTimeGauge.StopAnim();
			starShellCoolTimeGauge.Hide(true);
			starShellCoolTimeGauge.gameObject.SetActiveRecursively(false);

		}
		else if (Global.currentStageInfo.stageType==Global.StageTypes.ShootingRange)
		{
			heroController.transform.position = heroShootingRangePointTransform.position;
			heroController.transform.rotation = heroShootingRangePointTransform.rotation;

			heroController.cameraLeftLimitAngle = Global.shootingRangeCameraLeftLimitAngle;
			heroController.cameraRightLimitAngle = Global.shootingRangeCameraRightLimitAngle;
			heroController.cameraUpLimitAngle = Global.shootingRangeCameraUpLimitAngle;
			heroController.cameraDownLimitAngle = Global.shootingRangeCameraDownLimitAngle;
			
			gogglePanel.SetActiveRecursively(false);
			leftGoggleFrame.Hide(true);
			rightGoggleFrame.Hide(true);

			gunShootingRange.SetActiveRecursively(true);
			for (int idx=0; idx<2; ++idx)
			{
				supportButtons[idx].Hide(true);
				supportButtons[idx].SetControlState(UIButton.CONTROL_STATE.DISABLED);
				supportButtons[idx].gameObject.SetActiveRecursively(false);

				supportCountLabels[idx].Hide(true);

				supportCoolTimeGauges[idx].StopAnim();
				supportCoolTimeGauges[idx].Hide(true);
				supportCoolTimeGauges[idx].gameObject.SetActiveRecursively(false);
			}

			tntButton.Hide(true);
			tntButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			tntButton.gameObject.SetActiveRecursively(false);

			starShellButton.Hide(true);
			starShellButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			starShellButton.gameObject.SetActiveRecursively(false);

			starShellCoolTimeGauge.StopAnim();
			starShellCoolTimeGauge.Hide(true);
			starShellCoolTimeGauge.gameObject.SetActiveRecursively(false);
		}
		else if (Global.currentStageInfo.stageType==Global.StageTypes.NightBattle)
		{
			// The stage index modulo 2 picks one of two battle points and the matching camera
			// limits; stage 5 gives index 1. LookAt then turns the hero toward the default look-at
			// point, replacing the rotation just copied.
			heroController.transform.position = heroBattlePointTransforms[Global.currentStageIdxs[Global.currentSlotIdx]%2].position;
			heroController.transform.rotation = heroBattlePointTransforms[Global.currentStageIdxs[Global.currentSlotIdx]%2].rotation;
			heroController.transform.LookAt(defaultLookAtPointTransform);

			heroController.cameraLeftLimitAngle = Global.battleCameraLeftLimitAngles[Global.currentStageIdxs[Global.currentSlotIdx]%2];
			heroController.cameraRightLimitAngle = Global.battleCameraRightLimitAngles[Global.currentStageIdxs[Global.currentSlotIdx]%2];
			heroController.cameraUpLimitAngle = Global.battleCameraUpLimitAngles[Global.currentStageIdxs[Global.currentSlotIdx]%2];
			heroController.cameraDownLimitAngle = Global.battleCameraDownLimitAngles[Global.currentStageIdxs[Global.currentSlotIdx]%2];
			
			// The goggle panel and frames appear only when assistance entry 1 is owned.
			if (Global.haveAssistances[1])
			{
				gogglePanel.SetActiveRecursively(true);
				leftGoggleFrame.Hide(false);
				rightGoggleFrame.Hide(false);
			}
			else
			{
				gogglePanel.SetActiveRecursively(false);
				leftGoggleFrame.Hide(true);
				rightGoggleFrame.Hide(true);
			}
				
			gunShootingRange.SetActiveRecursively(false);
			// Night battles enable the support buttons and their count labels and the star shell
			// button, while TNT stays hidden and disabled.
			for (int idx=0; idx<2; ++idx)
			{
				supportButtons[idx].Hide(false);
				supportButtons[idx].SetControlState(UIButton.CONTROL_STATE.NORMAL);
				supportButtons[idx].gameObject.SetActiveRecursively(true);
				
				supportCountLabels[idx].Hide(false);
				
				supportCoolTimeGauges[idx].StopAnim();
				supportCoolTimeGauges[idx].Hide(true);
				supportCoolTimeGauges[idx].gameObject.SetActiveRecursively(false);
			}
			
			tntButton.Hide(true);
			tntButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			tntButton.gameObject.SetActiveRecursively(false);
			
			starShellButton.Hide(false);
			starShellButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			starShellButton.gameObject.SetActiveRecursively(true);
			
			starShellCoolTimeGauge.StopAnim();
			starShellCoolTimeGauge.Hide(true);
			starShellCoolTimeGauge.gameObject.SetActiveRecursively(false);
		}
		else if (Global.currentStageInfo.stageType==Global.StageTypes.Normal)
		{
			// Normal battles use the same point and camera selection as night battles.
			heroController.transform.position = heroBattlePointTransforms[Global.currentStageIdxs[Global.currentSlotIdx]%2].position;
			heroController.transform.rotation = heroBattlePointTransforms[Global.currentStageIdxs[Global.currentSlotIdx]%2].rotation;
			heroController.transform.LookAt(defaultLookAtPointTransform);

			heroController.cameraLeftLimitAngle = Global.battleCameraLeftLimitAngles[Global.currentStageIdxs[Global.currentSlotIdx]%2];
			heroController.cameraRightLimitAngle = Global.battleCameraRightLimitAngles[Global.currentStageIdxs[Global.currentSlotIdx]%2];
			heroController.cameraUpLimitAngle = Global.battleCameraUpLimitAngles[Global.currentStageIdxs[Global.currentSlotIdx]%2];
			heroController.cameraDownLimitAngle = Global.battleCameraDownLimitAngles[Global.currentStageIdxs[Global.currentSlotIdx]%2];
			
			// Normal battles never show goggles. They enable the support buttons and TNT, and they
			// keep the star shell hidden.
			gogglePanel.SetActiveRecursively(false);
			leftGoggleFrame.Hide(true);
			rightGoggleFrame.Hide(true);
			
			gunShootingRange.SetActiveRecursively(false);
			for (int idx=0; idx<2; ++idx)
			{
				supportButtons[idx].Hide(false);
				supportButtons[idx].SetControlState(UIButton.CONTROL_STATE.NORMAL);
				supportButtons[idx].gameObject.SetActiveRecursively(true);
				
				supportCountLabels[idx].Hide(false);
				
				supportCoolTimeGauges[idx].StopAnim();
				supportCoolTimeGauges[idx].Hide(true);
				supportCoolTimeGauges[idx].gameObject.SetActiveRecursively(false);
			}
			
			tntButton.Hide(false);
			tntButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			tntButton.gameObject.SetActiveRecursively(true);
			
			starShellButton.Hide(true);
			starShellButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			starShellButton.gameObject.SetActiveRecursively(false);
			
			starShellCoolTimeGauge.StopAnim();
			starShellCoolTimeGauge.Hide(true);
			starShellCoolTimeGauge.gameObject.SetActiveRecursively(false);
		}

		// Only the two battle stage types, night and normal, get barrels, unit and flesh preloads,
		// minimap icons and effects.
		if (Global.currentStageInfo.stageType!=Global.StageTypes.TrapShooting && Global.currentStageInfo.stageType!=Global.StageTypes.ShootingRange)
		{
			for (int idx=0; idx<Global.currentStageInfo.barrelCount; ++idx)
			{
				BarrelController barrelController = ((GameObject)Instantiate(barrelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<BarrelController>();
				// Each barrel lands at y = 0 at a random x and z inside the rectangle spanned by
				// the two barrel area corner transforms.
				barrelController.Deploy(new Vector3(Random.Range(barrelAreaLeftBackwardPointTransoform.position.x, barrelAreaRightForwardPointTransoform.position.x), 0, Random.Range(barrelAreaLeftBackwardPointTransoform.position.z, barrelAreaRightForwardPointTransoform.position.z)),
				                        Quaternion.identity);
			}

			// Marks every unit type used by any wave. An AirCarrier wave also marks Bomberman and
			// a Wizard wave also marks Ghoul, but the totals count only the wave's own type, so a
			// type marked this way alone gets its prefab loaded with no instances created ahead of
			// time.
			bool[] haveToPreloadUnits = new bool[10];
			int[] totalUnitCounts = new int[10];
			for (int idx=0; idx<Global.currentStageInfo.waveInfoList.Count; ++idx)
			{
				WaveInfo waveInfo = Global.currentStageInfo.waveInfoList[idx];
				haveToPreloadUnits[(int)waveInfo.unitType] = true;
				if (waveInfo.unitType == Global.UnitTypes.AirCarrier)
				{
					haveToPreloadUnits[(int)Global.UnitTypes.Bomberman] = true;
				}
				
				if (waveInfo.unitType == Global.UnitTypes.Wizard)
				{
					haveToPreloadUnits[(int)Global.UnitTypes.Ghoul] = true;
				}

				totalUnitCounts[(int)waveInfo.unitType] = totalUnitCounts[(int)waveInfo.unitType]+waveInfo.unitCount;
			}
			
			for (int unitType=0; unitType<10; ++unitType)
			{
				if (true == haveToPreloadUnits[unitType])
				{
					// Loads the prefab for each marked type from the Units folder under Resources;
					// types that are not marked keep whatever prefab value they already had.
					switch ((Global.UnitTypes)unitType)
					{
						case Global.UnitTypes.Ghoul: 
							ghoulPrefab = Resources.Load("Units/Ghoul"); 
							break;
						case Global.UnitTypes.Bat: 
							batPrefab = Resources.Load("Units/Bat"); 
							break;
						case Global.UnitTypes.Warrior: 
							warriorPrefab = Resources.Load("Units/Warrior"); 
							break;
						case Global.UnitTypes.Mole: 
							molePrefab = Resources.Load("Units/Mole"); 
							break;
						case Global.UnitTypes.Wizard: 
							wizardPrefab = Resources.Load("Units/Wizard"); 
							break;
						case Global.UnitTypes.Spider: 
							spiderPrefab = Resources.Load("Units/Spider"); 
							break;
						case Global.UnitTypes.Bomberman: 
							bombermanPrefab = Resources.Load("Units/Bomberman"); 
							break;
						case Global.UnitTypes.AirCarrier: 
							airCarrierPrefab = Resources.Load("Units/AirCarrier"); 
							break;
						case Global.UnitTypes.Tron: 
							tronPrefab = Resources.Load("Units/Tron"); 
							break;
						case Global.UnitTypes.Scorpion: 
							scorpionPrefab = Resources.Load("Units/Scorpion"); 
							break;
					}
						
					// In slot 1 the prefab is still loaded, but no units are created in advance.
					if(Global.currentSlotIdx == 1)
					{
						continue;
					}
					// Creates 60 percent of the stage's total for this type, truncated; a total of
					// 7 gives 4.2, so 4 units. Each unit gets its type and enemy camp before
					// WorkOut is called, and a null result from InstantiateUnit is skipped.
					for (int unitCount=0; unitCount<(int)(totalUnitCounts[unitType]*0.6f); ++unitCount)
					{
						GameObject unit = InstantiateUnit((Global.UnitTypes)unitType, Vector3.zero, Quaternion.identity);			
						
						if (unit!=null)
						{
							UnitController unitController = unit.GetComponent<UnitController>();
							unitController.unitType = (Global.UnitTypes)unitType;
							unitController.campType = Global.CampTypes.Enemy;
							
							unitController.WorkOut();
						}
					}
				}
			}
			
			// Creates 3 of each of the 4 flesh types, 12 in all, each scaled by a random factor
			// from 0.9 to 1.3.
			for (int fleshType=0; fleshType<4; ++fleshType)
			{
				for (int cnt=0; cnt<3; ++cnt)
				{
					GameObject flesh = InstantiateFlesh((Global.FleshTypes)fleshType, Vector3.zero, Quaternion.identity);
					if (flesh!=null)
					{
						flesh.transform.localScale = flesh.transform.localScale*Random.Range(0.9f, 1.3f);
						flesh.GetComponent<FleshController>().WorkOut();
					}
				}
			}
			
			// Creates a fixed pool of 50 minimap icons. Each is drawn by the UI camera and starts
			// inactive in miniMapUnitIconList.
			for (int idx=0; idx<50; ++idx)
			{
				GameObject icon = (GameObject)Instantiate(miniMapUnitIconPrefab, Vector3.zero, Quaternion.identity);
				icon.GetComponent<PackedSprite>().renderCamera = uiCamera;
				icon.active = false;
				miniMapUnitIconList.Add(icon);
			}


			// Deploys one of each of these five explosion and smoke effects at the origin during
			// setup.
			DeployEffect(Global.EffectTypes.GroundExplosionSmall, Vector3.zero, Quaternion.identity);
			DeployEffect(Global.EffectTypes.BarrelExplosion, Vector3.zero, Quaternion.identity);
			DeployEffect(Global.EffectTypes.RocketLauncherShotSmoke, Vector3.zero, Quaternion.identity);
			DeployEffect(Global.EffectTypes.RocketExplosion, Vector3.zero, Quaternion.identity);
			DeployEffect(Global.EffectTypes.RocketGroundExplosion, Vector3.zero, Quaternion.identity);

		}


		// Every overlay panel starts hidden, whatever the stage type.
		pausePanel.SetActiveRecursively(false);
		bonusPanel.SetActiveRecursively(false);
		scorePanel.SetActiveRecursively(false);
		gameOverPanel.SetActiveRecursively(false);
		trapPanel.SetActiveRecursively(false);
		enemyInfoPanel.SetActiveRecursively(false);
		alertPanel.SetActiveRecursively(false);
		revivePanel.SetActiveRecursively(false);
		// The gift button shows only when the tutorial has been played and giftPack_flag is not 1.
		if(PlayerPrefs.GetInt("is_tutorial_played", 0) == 0 ||
		    PlayerPrefs.GetInt("giftPack_flag",0) == 1)
		{
			giftButton.Hide(true);
		}else
		{
			giftButton.Hide(false);
		}
		giftPanel.SetActiveRecursively(false);
		
		enemySelectedBox.transform.position = Global.hidePosition;
		fieldGrid.SetActiveRecursively(true);
		// The trap info labels are filled before the left trap panel is activated.
		updateLeftTrapInformation();
		leftTrapNewPanel.SetActiveRecursively(true);
		
		foreach (GameObject helpPanel in helpBattlePanels)
		{
			helpPanel.SetActiveRecursively(false);
		}
		helpBoobyTrapPanel.SetActiveRecursively(false);
		
		baseHitSignPanel.SetActiveRecursively(false);
		
		// The panel filter starts shown and active, and the trap complete button starts disabled.
		panelFilter.Hide(false);
		panelFilter.gameObject.SetActiveRecursively(true);
		
		trapCompleteButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		
		

		// These refreshes depend on the Global values loaded above, so they must run after that
		// loading.
		RefreshBaseHpInfos();
		RefreshTrapAmmoInfos();
		RefreshSupportAmmoInfos();
		RefreshWeaponAmmoCounts();
		RefreshWeaponIconsAndButtons(Global.currentWeaponDetail);

		// The current and best record labels appear only in slot 1.
		if(Global.currentSlotIdx == 1)
		{
			currentRecordLabel.Hide(false);
			bestRecordLabel.Hide(false);
		}else
		{
			currentRecordLabel.Hide(true);
			bestRecordLabel.Hide(true);
		}
		
		// Play starts with the sniper scope, the play panel, the intro and status texts, loading
		// text and tips all hidden.
		ShowSniperScope(false);
		
		leaderboardButton.Hide(true);
		leaderboardButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		achievementsButton.Hide(true);
		achievementsButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		
		chapterNameLabel.Hide(true);
		stageNameLabel.Hide(true);
		readyText.Hide(true);
		goText.Hide(true);

		tutorialText.Hide(true);
		
		noAmmoText.gameObject.SetActiveRecursively(false);
		reloadText.gameObject.SetActiveRecursively(false);

		ShowPlayPanel(false);

		loadingText.SetActiveRecursively(false);
		tipBackground.gameObject.SetActiveRecursively(false);
		tipText.gameObject.SetActiveRecursively(false);

		
		// Chooses the first state. The first stage of the first chapter outside slot 1 goes to
		// Ready whatever its stage type, because this check comes first. Trap shooting and
		// shooting range also go to Ready, and every other stage goes to BoobyTrap.
		BattleSceneController.States toState = BattleSceneController.States.Battle;
		if (Global.currentSlotIdx!=1 && Global.currentChapterIdxs[Global.currentSlotIdx]==0 && Global.currentStageIdxs[Global.currentSlotIdx]==0)
		{
			toState = BattleSceneController.States.Ready;
			
			ChapterInfo chapterInfo = Global.chapterInfoList[Global.currentChapterIdxs[Global.currentSlotIdx]];
			// Chapter and day numbers are shown one-based, so chapter index 0 reads as chapter 1.
			chapterNameLabel.Text = string.Format(Localize.textBattleChapter, Global.currentChapterIdxs[Global.currentSlotIdx]+1)+" "+chapterInfo.title;
			stageNameLabel.Text = string.Format(Localize.textBattleDay, Global.currentStageIdxs[Global.currentSlotIdx]+1);
			
			chapterNameLabel.Hide(true);
			stageNameLabel.Hide(true);
			if (Global.currentSlotIdx != 1 && Global.currentStageIdxs[Global.currentSlotIdx]==0)
			{
				chapterNameLabel.Hide(false);
				// The chapter title fades in over 0.7 s and starts fading out after 4.8 s over 0.7
				// s. That ends at 5.5 s, which matches the wait.
				iTween.FadeFrom(chapterNameLabel.gameObject, iTween.Hash("alpha", 1, "amount", 0, "time", 0.7f));
				iTween.FadeTo(chapterNameLabel.gameObject, iTween.Hash("alpha", 0, "delay", 4.8f, "time", 0.7f));
				yield return new WaitForSeconds(5.5f);
			}
			stageNameLabel.Hide(false);
			// The day label fades in over 0.7 s, and its fade-out delay is ComboWaitTime; the
			// routine moves on after 2.5 s.
			iTween.FadeFrom(stageNameLabel.gameObject, iTween.Hash("alpha", 1, "amount", 0, "time", 0.7f));
			iTween.FadeTo(stageNameLabel.gameObject, iTween.Hash("alpha", 0, "delay", ComboWaitTime, "time", 0.7f));	
			yield return new WaitForSeconds(2.5f);

			// After the titles, the trap panel is turned off and the main camera is moved to the
			// gun camera pose for the Ready state.
			trapPanel.SetActiveRecursively(false);
			mainCamera.transform.position = gunCameraTransform.position;
			mainCamera.transform.rotation = gunCameraTransform.rotation;
		}
		else if (Global.currentStageInfo.stageType==Global.StageTypes.TrapShooting || Global.currentStageInfo.stageType==Global.StageTypes.ShootingRange)
		{
			toState = BattleSceneController.States.Ready;

			bonusStageText.Hide(false);
			// The bonus stage text fades in over 0.7 s and starts fading out after 1.5 s over 0.7
			// s, ending at 2.2 s, within the 2.5 s wait.
			iTween.FadeFrom(bonusStageText.gameObject, iTween.Hash("alpha", 1, "amount", 0, "time", 0.7f));
			iTween.FadeTo(bonusStageText.gameObject, iTween.Hash("alpha", 0, "delay", 1.5, "time", 0.7f));
			yield return new WaitForSeconds(2.5f);

			trapPanel.SetActiveRecursively(false);
			mainCamera.transform.position = gunCameraTransform.position;
			mainCamera.transform.rotation = gunCameraTransform.rotation;
		}
		else
		{
			toState = BattleSceneController.States.BoobyTrap;

			// Fills the localized texts for the trap setup screen: both trap names, the note
			// comment and the damage caption.
			trapNameTexts[0].Text = Localize.textBattleMine;
			trapNameTexts[1].Text = Localize.textBattleTnt;
			noteCommentLabel.Text = Localize.textBattleTrapNoteComment;
			trapDamageText.Text = Localize.textBattleTrapDamage+":";
		
			ChapterInfo chapterInfo = Global.chapterInfoList[Global.currentChapterIdxs[Global.currentSlotIdx]];
			chapterNameLabel.Text = string.Format(Localize.textBattleChapter, Global.currentChapterIdxs[Global.currentSlotIdx]+1)+" "+chapterInfo.title;
			stageNameLabel.Text = string.Format(Localize.textBattleDay, Global.currentStageIdxs[Global.currentSlotIdx]+1);
			
			chapterNameLabel.Hide(true);
			stageNameLabel.Hide(true);
			// Outside slot 1 the day title is always shown, and the chapter title is shown first
			// only on stage index 0. Slot 1 skips both titles and their waits.
			if (Global.currentSlotIdx != 1)
			{
				if (Global.currentStageIdxs[Global.currentSlotIdx]==0)
				{
					chapterNameLabel.Hide(false);
					iTween.FadeFrom(chapterNameLabel.gameObject, iTween.Hash("alpha", 1, "amount", 0, "time", 0.7f));
					iTween.FadeTo(chapterNameLabel.gameObject, iTween.Hash("alpha", 0, "delay", ComboWaitTime, "time", 0.7f));
					yield return new WaitForSeconds(2.5f);
				}
				stageNameLabel.Hide(false);
				iTween.FadeFrom(stageNameLabel.gameObject, iTween.Hash("alpha", 1, "amount", 0, "time", 0.7f));
				iTween.FadeTo(stageNameLabel.gameObject, iTween.Hash("alpha", 0, "delay", ComboWaitTime, "time", 0.7f));
				yield return new WaitForSeconds(2.5f);
			}

			// Opens the trap setup with the left panel off and the other three panels reset to
			// their local origin. It then selects Mine and calls ShowSelectedTrap to display it.
			trapPanel.SetActiveRecursively(true);
			leftTrapPanel.SetActiveRecursively(false);
			rightTrapPanel.transform.localPosition = Vector3.zero;
			topTrapPanel.transform.localPosition = Vector3.zero;
			bottomTrapPanel.transform.localPosition = Vector3.zero ;

			selectedTrapType = Global.TrapTypes.Mine;
			ShowSelectedTrap();
		}


		// Waits for FadeInScene to finish before switching state, so the new state begins only
		// once the scene is visible.
		yield return StartCoroutine(FadeInScene());

		state = toState;
		// NextState receives the state's enum name as a string.
		NextState(state.ToString());
	}

	
	/// <summary>
	/// Writes survivingLabel, warningLabel and recommandLabel from the current slot, stage index
	/// and stage type, with a new random value on each call.
	/// </summary>
	private void updateLeftTrapInformation()
	{
		// The shown odds are a random base from 0 to 20 plus a bonus by stage index. Below
		// 20 the bonus is 40, below 40 it is 30, below 60 it is 20, and below 80
		// it is 10. From 80 up, or in slot 1, there is no bonus and the hell comment is used. For
		// example, a base of 12.5 at stage 45 shows 32.50%.
		float survivingRatio = Random.Range (0f,20f);
		int stageIdx = Global.currentStageIdxs[Global.currentSlotIdx];
		string comment = Localize.textBattleCommentsHell;
		if(Global.currentSlotIdx != 1)
		{
			if (stageIdx < 20)
			{
				survivingRatio += 40f;
				comment = Localize.textBattleCommentsUnknown;
			} else if(stageIdx < 40)
			{
				survivingRatio += 30f;
				comment = Localize.textBattleCommentsNormal;
			} else if(stageIdx < 60)
			{
				survivingRatio += 20f;
				comment = Localize.textBattleCommentsHard;
			} else if(stageIdx < 80)
			{
				survivingRatio += 10f;
				comment = Localize.textBattleCommentsHard;
			}
		}
		
		// The ratio is formatted with two decimals and follows the localized caption after five
		// spaces.
		survivingLabel.Text = Localize.textBattleSurvivingRatio + "     "+string.Format("{0:0.00}", survivingRatio)+"%";
		
		// Night battles replace the stage comment with the night comment and always show the same
		// recommendation text.
		if (Global.currentStageInfo.stageType == Global.StageTypes.NightBattle)
		{
			warningLabel.Text = Localize.textBattleCommentsNight;
			recommandLabel.Text = "夜视镜";
		} else
		{
			warningLabel.Text = comment;
			// Outside slot 1, stages below index 30 get one recommendation text; every later
			// stage, and every slot 1 stage, gets the other.
			if( stageIdx < 30 && Global.currentSlotIdx != 1)
			{
				
				recommandLabel.Text = "突击步枪";
			}else
			{
				recommandLabel.Text = "火神机关炮";
			}
		}
	}


}
