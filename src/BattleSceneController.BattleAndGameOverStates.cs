/*
 * Runs the battle as a per-frame coroutine loop and then shows the game-over reward screen.
 * BattleState keeps looping while state stays Battle. Each frame it advances timers, redraws
 * minimap icons, counts down the star shell and support cooldowns, checks base HP and the defense
 * lines, and spawns enemy waves from Global.currentStageInfo. When the loop ends, it hands the
 * state name to NextState. The wave position (currentWaveIdx, remainWaveUnitCount,
 * remainUnitSpawnTime) lives in fields, so a re-entry after a revive picks up where the last run
 * stopped. GameOverState pays out the stage reward, saves the slot's weapon details, stops the
 * hero and enemies, and animates the reward label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class BattleSceneController : SceneController {
	// ### COROUTINE STATE FUNCTIONS ###
	protected IEnumerator BattleState()
	{
		// reviving is set below when the revive panel is offered, so a later run of this coroutine
		// waits 2 seconds before the loop resumes.
		if (reviving)
			yield return new WaitForSeconds(2F);
		
		// Z band of the current wave. It is filled when a wave starts and reused for that wave's
		// Zombie, Warrior and Bat units. As locals, both values start at 0 on every entry into
		// this coroutine.
		float unitAppearStartPositionZ = 0;
		float unitAppearEndPositionZ = 0;
		
		// The list reference is taken once, so the count text and the defense line scans read the
		// list's contents as they change, as long as Global does not replace the list object.
		List<UnitController> enemyControllerList = Global.enemyUnitControllerList;
		
		Global.soundManager.PlayBgm(SoundManager.BgmTypes.BattleMusic);
		dontShoot = false;

		// 미니맵 변수 초기화.
		float miniMapLeftPositionX = miniMapLeftTopPointTransform.position.x;
		float miniMapRightPositionX = miniMapRightBottomPointTransform.position.x;
		float miniMapTopPositionY = miniMapLeftTopPointTransform.position.y;
		float miniMapBottomPositionY = miniMapRightBottomPointTransform.position.y;
		// World X distance from the spawn line to the front line is mapped onto the minimap width.
		// For example, a minimap 200 wide over 400 world units gives 0.5, so an enemy 100 units
		// past the spawn X sits 50 right of the minimap's left edge.
		float miniMapHorizontalDistanceUnit = Mathf.Abs(miniMapRightPositionX - miniMapLeftPositionX) / Mathf.Abs(Global.frontLinePositionX - unitSpawnForwardPointTransform.position.x);
		// World Z between the backward and forward spawn points maps onto minimap Y, so lanes show
		// as rows.
		float miniMapVerticalDistanceUnit = Mathf.Abs(miniMapTopPositionY - miniMapBottomPositionY) / Mathf.Abs(unitSpawnForwardPointTransform.position.z - unitSpawnBackwardPointTransform.position.z);
		float unitSpawnLeftPositionX = unitSpawnForwardPointTransform.position.x;
		float unitSpawnBackwardPositionZ = unitSpawnBackwardPointTransform.position.z;
		float unitSpawnForwardPositionZ = unitSpawnForwardPointTransform.position.z;
		
		float miniMapIconPositionZ = playPanelTop.transform.position.z - 1;	// icon 은 play panel 보다 약간 위에 그려주는 것으로 한다.
		// The first icon refresh comes after 1 second, and later ones every 0.6 seconds.
		float remainMiniMapRefreshTime = 1F;
		
		// 스테이지 상단 기록 표시 레이블 갱신을 위한 remain time.
		float remainRecordTimeUpdateTime = 0.1F;
		
		float currentSurvivalTime = 0;
		
		while (state == States.Battle) {
			// currentPlayTime is a field and keeps counting across revives; currentSurvivalTime
			// restarts with each run of this state.
			currentPlayTime += Time.deltaTime;
			currentSurvivalTime += Time.deltaTime;
			
            unitCountText.text = "unit count : " + enemyControllerList.Count;
			
			if (remainMiniMapRefreshTime > 0F) {
				remainMiniMapRefreshTime -= Time.deltaTime;
				
				if (remainMiniMapRefreshTime <= 0F) {
					remainMiniMapRefreshTime = 0.6F;
					
					int idx = 0;
					
					// Icons are paired with enemies by index. Icons beyond the enemy count are
					// hidden, and enemies beyond the icon count get no icon. The cast expects
					// every entry in the list to be an EnemyController.
					foreach (GameObject icon in miniMapUnitIconList) {
						if (Global.enemyUnitControllerList.Count > idx) {
							Vector3 enemyPosition = ((EnemyController)Global.enemyUnitControllerList[idx]).thisTransform.position;
							
							// 시야에 들어오지 않는 유닛은 mini map 에 표시하지 않는다.
							// 가끔씩 이상하게 화면이 넘어가는 유닛이 있긴하다.
							if (enemyPosition.z < unitSpawnBackwardPositionZ || enemyPosition.z > unitSpawnForwardPositionZ) {
								icon.active = false;
							} else {
								// 그것이 아니라면 mapping 후 icon 을 보여준다.
								icon.active = true;
								// Each axis is offset from the spawn reference and scaled. World X
								// goes to minimap X and world Z goes to minimap Y, while Z is
								// fixed to the icon layer.
								icon.transform.position = new Vector3(
									miniMapLeftPositionX + (enemyPosition.x - unitSpawnLeftPositionX) * miniMapHorizontalDistanceUnit,
									miniMapBottomPositionY + (enemyPosition.z - unitSpawnBackwardPositionZ) * miniMapVerticalDistanceUnit,
									miniMapIconPositionZ
								);
							}
						}else{
							// 적 유닛이 더이상 없다면 icon 을 가린다.
							icon.active = false;
						}
						
						idx++;
					}
				}
				
				
				// Update stage record panel
				if (remainRecordTimeUpdateTime > 0F) {
					remainRecordTimeUpdateTime -= Time.deltaTime;
					
					if (remainRecordTimeUpdateTime <= 0F) {
						// The kill count label is rewritten at most every 0.1 seconds, not every
						// frame.
						currentRecordLabel.Text = string.Format("杀敌: {0}", totalKillsCountInCurrentStage);
						remainRecordTimeUpdateTime = 0.1F;
					}
					
					// 신기록.
					if (totalKillsCountInCurrentStage > Global.bestKillsCount[Global.currentSlotIdx]) {
						bestRecordLabel.Text = "最佳记录 : 新记录 !";
					}
				}
			}
			
			// star shell 의 할 일
			if (remainStarShellCoolTime > 0F) {
				remainStarShellCoolTime -= Time.deltaTime;
				
				// Gauge frame is the remaining fraction of cooldown times CoolTimeGaugeStep (8). For
				// example, 5 s left of 10 gives frame 4, counting down toward 0.
				starShellCoolTimeGauge.SetCurFrame((int)((remainStarShellCoolTime * CoolTimeGaugeStep) / Global.starShellCoolTime));
				
				// On expiry the button is enabled and the gauge is hidden and deactivated. Stop
				// and the scale reset clear any earlier tween, so the looping pulse starts from
				// scale 1.
				if (remainStarShellCoolTime <= 0F) {
					starShellButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);

					starShellCoolTimeGauge.StopAnim();
					starShellCoolTimeGauge.Hide(true);
					starShellCoolTimeGauge.gameObject.SetActiveRecursively(false);
					
					iTween.Stop(starShellButton.gameObject);
					starShellButton.transform.localScale = new Vector3(1F, 1F, 1F);
					iTween.PunchScale(starShellButton.gameObject, iTween.Hash("x", 1.1F, "y", 1.1F, "looptype", iTween.LoopType.loop, "delay", 2.5F, "time", 0.7F));
				}
			}
			
			// combo background 
			if (remainComboWaitTime > 0F) {
				remainComboWaitTime -= Time.deltaTime;
				
				// This runs once per combo: the counter is then no longer positive, so the
				// background's Y scale shrinks to 0 over 0.3 seconds only one time.
				if (remainComboWaitTime <= 0F) {
					iTween.Stop(comboBackgrounds[currentComboMsgIdx]);
					
					iTween.ScaleTo(comboBackgrounds[currentComboMsgIdx], iTween.Hash("y", 0, "easetype", iTween.EaseType.linear, "time", 0.3F));
				}
			}


			// supports 
			for (int supportType=0; supportType<2; supportType++) {
				
				// Two support slots follow the same cooldown and gauge pattern as the star shell,
				// without the pulse.
				if (remainSupportCoolTimes[supportType] > 0F) {
					remainSupportCoolTimes[supportType] -= Time.deltaTime;
					
					supportCoolTimeGauges[supportType].SetCurFrame((int)((remainSupportCoolTimes[supportType] * CoolTimeGaugeStep) / Global.supportCoolTimes[supportType]));
					
					if (remainSupportCoolTimes[supportType] <= 0F) {
						supportButtons[supportType].SetControlState(UIButton.CONTROL_STATE.NORMAL);
						supportCoolTimeGauges[supportType].StopAnim();
						supportCoolTimeGauges[supportType].Hide(true);
						supportCoolTimeGauges[supportType].gameObject.SetActiveRecursively(false);
					}
				}
			}
			
			// To game over state!!!!
			if (Global.remainBaseHp <= 0F) {
				
				// The break below ends the loop in every case. Slot 1 goes straight to Score.
				// Other slots get the revive panel once. If a revive was already offered, neither
				// branch runs and the loop ends with state unchanged.
				if (Global.currentSlotIdx==1) {
                    state = States.Score;
                }else if (!reviving) {
                    // showRevive sets Time.timeScale to 0, which freezes scaled time until
                    // something else restores it.
                    showRevive();
                    reviving = true;
				}
				break;
			}else {
				// 방어선을 뚫는지 검사
				if (!isSecondDefenseLineBroken) {
					// The lines break in order: the second is tested only after the first has
					// fallen. Each scan stops at the first enemy whose front spot is past the
					// line, and once both are broken no scan runs.
					if (!isFirstDefenseLineBroken) {
						// 1차 방어선이 뚫린경우.
						foreach (EnemyController enemyController in enemyControllerList) {
							if (enemyController.frontSpot.position.x > Global.firstDefenseLinePositionX) {
								isFirstDefenseLineBroken = true;
								defenseLines[0].SetActiveRecursively(false);
							
								defenseLineBrokenText.Text = Localize.textBattleFirstDefenseLineBroken;
								defenseLineBrokenText.Hide(false);

								iTween.Stop(defenseLineBrokenText.gameObject);
								// The warning fades in from alpha 0 over ComboWaitTime. Stopping
								// first keeps overlapping fades from stacking.
								iTween.FadeFrom(defenseLineBrokenText.gameObject, iTween.Hash("alpha", 0, "amount", 1, "easetype", iTween.EaseType.linear, "time", ComboWaitTime));
			
							
								break;
							}
						}
					}else {
						// 2차 방어선이 뚫린경우.
						foreach (EnemyController enemyController in enemyControllerList) {
							if (enemyController.frontSpot.position.x > Global.secondDefenseLinePositionX) {
								isSecondDefenseLineBroken = true;
								defenseLines[1].SetActiveRecursively(false);
							
								defenseLineBrokenText.Text = Localize.textBattleSecondDefenseLineBroken;
								defenseLineBrokenText.Hide(false);

								iTween.Stop(defenseLineBrokenText.gameObject);
								iTween.FadeFrom(defenseLineBrokenText.gameObject, iTween.Hash("alpha", 0, "amount", 1, "easetype", iTween.EaseType.linear, "time", ComboWaitTime));
							
							
								break;
							}
						}
					}
				}


				// 유닛을 일정시간마다 한기씩 생산하다가,
				// 다 생산하면 endless.
				if (currentWaveIdx >= totalWaveCount) {
					if (Global.currentSlotIdx==1) {
                        // Stage infinity mode

                        // Wave info list shuffle
                        for (int fromIdx=0; fromIdx<Global.currentStageInfo.waveInfoList.Count; fromIdx++) {
                            // This is a Fisher–Yates shuffle. The integer Random.Range excludes
                            // its max, so toIdx runs from fromIdx to Count-1. The shared stage
                            // wave list is reordered in place.
                            int toIdx = Random.Range(fromIdx, Global.currentStageInfo.waveInfoList.Count);
                            WaveInfo tempWave = Global.currentStageInfo.waveInfoList[fromIdx];
                            Global.currentStageInfo.waveInfoList[fromIdx] = Global.currentStageInfo.waveInfoList[toIdx];
                            Global.currentStageInfo.waveInfoList[toIdx] = tempWave;
                        }


                        // The reshuffled list plays again from index 0.
                        currentWaveIdx = 0;
                    }else if (enemyControllerList.Count==0) {
						// The yield sits inside the loop. When it resumes, Score is set and the
						// loop exits.
						yield return new WaitForSeconds(ComboWaitTime);
					    state = States.Score;
					    break;
                    }
                }else {
					remainUnitSpawnTime -= Time.deltaTime;
					
					if (remainUnitSpawnTime <= 0F) {
						// 이번 wave 의 유닛들이 모두 생산되어 있는가?
						if (remainWaveUnitCount <= 0) {
							unitTypeInCurrentWave = Global.currentStageInfo.waveInfoList[currentWaveIdx].unitType;
							unitLevelInCurrentWave = Global.currentStageInfo.waveInfoList[currentWaveIdx].unitLevel;
						
							remainWaveUnitCount = Global.currentStageInfo.waveInfoList[currentWaveIdx].unitCount;
						
							// A wave's units are spread over 5.5 seconds. For example, 11 units
							// appear 0.5 seconds apart.
							unitAppearIntervalInCurrentWave = 5.5F / Global.currentStageInfo.waveInfoList[currentWaveIdx].unitCount;
						
							// The band is centred on a random Z, is waveAreaWidth wide, and is
							// shifted back inside the spawn span. For example, with span 0–100,
							// width 20 and seed 5, the band starts as -5..15 and becomes 0..20.
							float unitAppearSeedPositionZ = Random.Range(unitSpawnBackwardPointTransform.position.z, unitSpawnForwardPointTransform.position.z);
						
							// 등장하는 forward 부터 ...
							unitAppearStartPositionZ = unitAppearSeedPositionZ - Global.waveAreaWidth * 0.5F;
							unitAppearEndPositionZ = unitAppearSeedPositionZ + Global.waveAreaWidth * 0.5F;
						
							if (unitAppearStartPositionZ < unitSpawnBackwardPointTransform.position.z) {
								// 아래 경계 밖이면, 안으로 옮겨준다.
							
								unitAppearEndPositionZ += (unitSpawnBackwardPointTransform.position.z - unitAppearStartPositionZ);
								unitAppearStartPositionZ = unitSpawnBackwardPointTransform.position.z;
							}else if (unitAppearEndPositionZ > unitSpawnForwardPointTransform.position.z) {
								// 위 경계 밖이면, 안으로 옮겨준다.
							
								unitAppearStartPositionZ -= (unitAppearEndPositionZ - unitSpawnForwardPointTransform.position.z);
								unitAppearEndPositionZ = unitSpawnForwardPointTransform.position.z;
							}
						}
						
						
						
						// A wave with no units is skipped, and the next one waits 5.5 seconds.
						if (remainWaveUnitCount <= 0) {
							currentWaveIdx++;
							
							remainUnitSpawnTime = 5.5F;
						}else {
							// Random.Range(0, 10) returns 0 to 9, so the five listed types are
							// elite one time in ten.
							bool isElite = false;
							
							if (unitTypeInCurrentWave == Global.UnitTypes.Zombie || unitTypeInCurrentWave == Global.UnitTypes.Warrior || unitTypeInCurrentWave == Global.UnitTypes.Bomberman || unitTypeInCurrentWave == Global.UnitTypes.Tron || unitTypeInCurrentWave == Global.UnitTypes.Wizard ) {
								isElite = Random.Range(0, 10)==0;
							}
							
							// Air carriers spawn at the carrier point's X and Z, at a random
							// height from 40 to 60.
							if (unitTypeInCurrentWave == Global.UnitTypes.AirCarrier) {
								float randomPositionValue = 0F;
								DeployUnit( unitTypeInCurrentWave, unitLevelInCurrentWave, Global.CampTypes.Enemy, isElite, new Vector3(airCarrierSpawnPointTransform.position.x + randomPositionValue, Random.Range(40F, 60F), airCarrierSpawnPointTransform.position.z), unitSpawnForwardPointTransform.rotation );
							}else if (unitTypeInCurrentWave == Global.UnitTypes.Spider && unitLevelInCurrentWave >= 1) {
								DeployUnit( unitTypeInCurrentWave, unitLevelInCurrentWave, Global.CampTypes.Enemy, isElite, new Vector3(unitSpawnForwardPointTransform.position.x, Random.Range(spiderSideSpawnBottomPointTransform.position.y, spiderSideSpawnTopPointTransform.position.y), spiderSideSpawnBottomPointTransform.position.z), unitSpawnForwardPointTransform.rotation );
							}else if (unitTypeInCurrentWave == Global.UnitTypes.Bat) {
								// Bats stay inside the wave band and fly at a height from 18 to
								// 22.
								float randomPositionValue = Random.Range(unitAppearStartPositionZ, unitAppearEndPositionZ);
								DeployUnit( unitTypeInCurrentWave, unitLevelInCurrentWave, Global.CampTypes.Enemy, isElite, new Vector3(UnitSpawnLeftXAtZ(randomPositionValue), Random.Range(18F, 22F), randomPositionValue), unitSpawnForwardPointTransform.rotation );
							}else if (unitTypeInCurrentWave == Global.UnitTypes.Wizard) {
								// Wizards ignore the wave band and use the whole spawn span.
								float randomPositionValue = Random.Range(unitSpawnBackwardPointTransform.position.z, unitSpawnForwardPointTransform.position.z);
								DeployUnit( unitTypeInCurrentWave, unitLevelInCurrentWave, Global.CampTypes.Enemy, isElite, new Vector3(UnitSpawnLeftXAtZ(randomPositionValue), 1F, randomPositionValue), unitSpawnForwardPointTransform.rotation );
							}else if (unitTypeInCurrentWave == Global.UnitTypes.Zombie || unitTypeInCurrentWave == Global.UnitTypes.Warrior) {
								float randomPositionValue = Random.Range(unitAppearStartPositionZ, unitAppearEndPositionZ);
								float spawnLeftX = UnitSpawnLeftXAtZ(randomPositionValue);
								
								// Zombies scatter up to 60 units along X from the spawn line, and
								// Warriors start on the line itself.
								DeployUnit( unitTypeInCurrentWave, unitLevelInCurrentWave, Global.CampTypes.Enemy, isElite, new Vector3(unitTypeInCurrentWave == Global.UnitTypes.Zombie ? Random.Range(spawnLeftX, spawnLeftX + 60F) : spawnLeftX, 0F, randomPositionValue), unitSpawnForwardPointTransform.rotation );
							}else {
								// Every other type spawns anywhere across the span, on the ground
								// at the spawn line.
								float randomPositionValue = Random.Range(unitSpawnBackwardPointTransform.position.z, unitSpawnForwardPointTransform.position.z);
								DeployUnit( unitTypeInCurrentWave, unitLevelInCurrentWave, Global.CampTypes.Enemy, isElite, new Vector3(UnitSpawnLeftXAtZ(randomPositionValue), 0F, randomPositionValue), unitSpawnForwardPointTransform.rotation );
							}
						
							remainWaveUnitCount--;
						
						
							// 한웨이브가 다 끝나면 
							if (remainWaveUnitCount <= 0) {
								// After a wave's last unit, the gap before the next wave equals
								// this wave's unit interval.
								currentWaveIdx++;
								
								remainUnitSpawnTime = unitAppearIntervalInCurrentWave;
								
								// 코인 드랍
								if (Global.currentSlotIdx != 1 && Random.Range(0F, 1F) <= Global.coinAppearRatePerWave ) {
									Global.sceneController.DeployItem(
										Global.ItemTypes.Coin,
										new Vector3(
											Random.Range(unitSpawnBackwardPointTransform.position.x + 50F, frontLinePointTransform.position.x - 10F),
											10F,
											Random.Range(unitSpawnBackwardPointTransform.position.z, unitSpawnForwardPointTransform.position.z)),
										Quaternion.identity
									);
									
									dropCoinText.Hide(false);

									iTween.Stop(dropCoinText.gameObject);
									iTween.FadeFrom(dropCoinText.gameObject, iTween.Hash("alpha", 0, "amount", 1, "easetype", iTween.EaseType.linear, "time", ComboWaitTime));
					
								}
							}else {
								remainUnitSpawnTime = unitAppearIntervalInCurrentWave;
							}
						}
				    }
				}
			}
			
			// Yielding null resumes the loop on the next frame.
			yield return null;
		}
		
		// 다음 상태로 넘기기.
		NextState(state.ToString());
	}

    public void showRevive() {
        print("state" + state);
        revivePanel.SetActiveRecursively(true);
		panelFilter.Hide(false);
		panelFilter.gameObject.SetActiveRecursively(true);
		
		Time.timeScale = 0f;
    }
    /// <summary>
    /// Gives the X of the spawn line at depth z, which lets units start on that slanted line in the
    /// XZ plane.
    /// </summary>
    private float UnitSpawnLeftXAtZ(float z) {
		return LineXAtZ(unitSpawnForwardPointTransform.position, unitSpawnBackwardPointTransform.position, z);
	}
	private float LineXAtZ(Vector3 forward, Vector3 backward, float z) {
		// Here x = a*z + b through both points. For example, forward (10, _, 100) and backward (0,
		// _, 0) give a = 0.1 and b = 0, so z = 50 returns 5. The two Z values must differ.
		float a = (forward.x - backward.x) / (forward.z - backward.z);
		float b = forward.x - forward.z * a;
		return a*z + b;
	}

	
	protected IEnumerator GameOverState()
	{
		// Weapon details are saved under per-slot keys with a two-digit index. For example, slot 1
		// uses the suffix "01".
		Global.gameOverRewardMoney = GetStageRewardMoney();
		PlayerPrefs.SetInt("last_weapon_detail_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), (int)Global.lastWeaponDetail);
		PlayerPrefs.SetInt("current_weapon_detail_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), (int)Global.currentWeaponDetail);
		
		// The reward is added to the slot's total in Global.
		Global.totalMoneys[Global.currentSlotIdx] += Global.gameOverRewardMoney;

		// leader board 등재 후, 갱신된 리스트를 보여주기.
		if (Social.localUser.id != string.Empty) {
			leaderboardButton.Hide(false);
			leaderboardButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			
			achievementsButton.Hide(false);
			achievementsButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}else {
			leaderboardButton.Hide(true);
			leaderboardButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			
			achievementsButton.Hide(true);
			achievementsButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		
		heroController.StopPlay();

		ShowPlayPanel(false);

		// The walk goes backward from the last index, so if WorkOut removes entries from this
		// list, the indices still to visit stay valid.
		int idx = Global.enemyUnitControllerList.Count - 1;
		
		while (idx >= 0) {
			Global.enemyUnitControllerList[idx].WorkOut();
			idx--;
		}
		
		// reward panel 표시.
		gameOverRewardMoneyLabel.Hide(true);
		
		panelFilter.Hide(false);
		panelFilter.gameObject.SetActiveRecursively(true);
		// With time 0 the fade applies at once. ignoretimescale lets it run even while
		// Time.timeScale is 0.
		iTween.FadeTo(panelFilter.gameObject, iTween.Hash("alpha", 1, "ignoretimescale", true, "time", 0));
		
		gameOverPanel.SetActiveRecursively(true);
		
		gameOverRewardText.Text = Localize.textBattleTotalReward;
		
		gameOverRewardMoneyLabel.Text = Global.totalMoneys[Global.currentSlotIdx].ToString(); 
		
		gameOverRewardMoneyLabel.Text = "$" + Global.gameOverRewardMoney.ToString();
		gameOverRewardMoneyLabel.Hide(false);
		
		iTween.Stop(gameOverRewardMoneyLabel.gameObject);
		// The label slides in from local X 0 while fading in over 0.5 seconds.
		iTween.MoveFrom(gameOverRewardMoneyLabel.gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5F));
		iTween.FadeFrom(gameOverRewardMoneyLabel.gameObject, iTween.Hash("alpha", 0, "time", 0.5F));
		
		// The wait matches the label animation, and then the coroutine ends.
		yield return new WaitForSeconds(0.5F);
		
		yield return null;
	}
}
