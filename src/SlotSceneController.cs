using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class SlotSceneController : SceneController {

	public FadeEffectManager fadeEffectManager;
	public Camera uiCamera;
	public SpriteText totalGoldBarCountLabel;
	public GameObject askDeletePanel;
	public GameObject loadingText;
	public GameObject lockFilterButton;
	public GameObject[] slotInformationPanels;
	public PackedSprite[] toBeContinuedTexts;
	public SpriteText[] chapterNumberLabels;
	public SpriteText[] stageNumberLabels;
	public SpriteText[] timeTexts;
	public SpriteText[] timeLabels;
	public SpriteText difficultyLabel;
	public SpriteText bestKillsCountLabel;
	public UIButton[] slotButtons;
	public UIButton[] deleteButtons;
	public SpriteText[] deleteButtonLabels;
	public GameObject purchaseSurvivalUnlockPanel;
	public SpriteText purchaseSurvivalUnlockLabel;
	public SpriteText survivalDescription;
	public SpriteText restoreLabel;
	public PackedSprite[] slotGemLightSelecteds;
	public SpriteText[] newGameTexts;
	public SpriteText[] stageTexts;
	public SpriteText allMissionCompletedText;
	public UIButton[] difficultyButtons;
	public SpriteText alertNoText;
	public SpriteText alertYesText;
	public SpriteText askDeleteText;
	public SpriteText[] totalMoneyLabels;
	public SpriteText[] goldBarCountLabels;

	protected int selectedSlotIdx;
	public UIButton giftButton;
	public GameObject giftPanel;
	
	public UIButton buttonExitGame;
	
	public GameObject achievementPanel;
	public UIButton achievementBackButton;
	public UIScrollList achievementScrollList;
	public GameObject achievementListItemContainerPrefab;
	public GameObject achievementBackgroundPrefab;
	public GameObject achievementTitleLabelPrefab;
	public GameObject achievementDescriptionLabelPrefab;
	public GameObject achievementProgressLabelPrefab;
	public GameObject achievementGoldIconPrefab;
	public GameObject achievementGoldValueLabelPrefab;
	public GameObject achievementLockPrefab;
	PackedSprite[] achievementAchievedPackedSprites = new PackedSprite[22];
	SpriteText[] achievementProgressSpriteTextes = new SpriteText[22];
	
	public GameObject inAppLockFilter;
	private bool facebookPageLinkClicked;

    	public static string AndroidClassName = "com.zenlerix.Watchtower.CustomUnityPlayerActivity";
    	private void ExitGame(IUIObject obj)
    	{
        	using (AndroidJavaClass jc = new AndroidJavaClass(AndroidClassName))
        	{
            		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("payWrapper"))
            		{
                		
                		jo.Call ("Unity_Exit");             
            		}
        	}
    	}

	protected override void Awake() {
		base.Awake();
	}
	
	protected override IEnumerator Start() {
		IsInBattleScene = false;
		base.Start();
	
	// Exit Game
		buttonExitGame.AddValueChangedDelegate(ExitGame);

        // Check is_tutorial_played and giftPack_flag
        if( PlayerPrefs.GetInt("is_tutorial_played",0) == 0 || PlayerPrefs.GetInt("giftPack_flag",0) == 1){
		    giftButton.Hide(true);
        }
        else{
		    giftButton.Hide(false);
        }
		giftPanel.SetActiveRecursively(false);

		InitFacebookPageLinkPanel();

		inAppLockFilter.SetActiveRecursively(false);
		
		Global.soundManager.PlayBgm(SoundManager.BgmTypes.SlotMusic);
		lockFilterButton.SetActiveRecursively(false);
		
        for (int i = 0; i < 22; ++i) {
			UIListItemContainer uiElementContainer = ((GameObject) Instantiate(achievementListItemContainerPrefab, Vector3.zero, Quaternion.identity)).GetComponent<UIListItemContainer>();
			Global.AchievementTypes achievementType = (Global.AchievementTypes) i;
			uiElementContainer.data = achievementType;
			
			PackedSprite background = ((GameObject) Instantiate(achievementBackgroundPrefab, Vector3.zero, Quaternion.identity)).GetComponent<PackedSprite>();
			background.renderCamera = uiCamera;
			background.transform.parent = uiElementContainer.transform;
			background.transform.localPosition = Vector3.zero;
			
			PackedSprite achieved = ((GameObject) Instantiate(achievementLockPrefab, Vector3.zero, Quaternion.identity)).GetComponent<PackedSprite>();
			achieved.renderCamera = uiCamera;
			achieved.transform.parent = uiElementContainer.transform;
			achieved.transform.localPosition = new Vector3(85, -1.7f, -0.1f);
			achieved.StopAnim();
			achieved.PlayAnim(Global.isAchieved[i] ? "UnLock" : "Lock");
			
			achievementAchievedPackedSprites[i] = achieved;
			
			SpriteText achievementTitleLabel = ((GameObject) Instantiate(achievementTitleLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
			achievementTitleLabel.renderCamera = uiCamera;
			achievementTitleLabel.Text = Global.achievementTitleList[i];
			achievementTitleLabel.transform.parent = uiElementContainer.transform;
			achievementTitleLabel.transform.localPosition = new Vector3(-95, 5.3f, -0.1f);
			
			SpriteText achievementDescription = ((GameObject) Instantiate(achievementDescriptionLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
			achievementDescription.renderCamera = uiCamera;
			achievementDescription.Text = Global.achievementDescList[i];
			achievementDescription.transform.parent = uiElementContainer.transform;
			achievementDescription.transform.localPosition = new Vector3(-95, -7.1f, -0.1f);
			
			if (Global.achievementToDoAmountList[i] != 1) {
				SpriteText achievementProgressLabel = ((GameObject) Instantiate(achievementProgressLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
				achievementProgressLabel.renderCamera = uiCamera;
				achievementProgressLabel.Text = getProgressString(achievementType);
				achievementProgressLabel.transform.parent = uiElementContainer.transform;
				achievementProgressLabel.transform.localPosition = new Vector3(68, 5.4f, -0.1f);
				
				achievementProgressSpriteTextes[i] = achievementProgressLabel;
			}
			
			if (i != (int)Global.AchievementTypes.CompleteAllMissions) {
				PackedSprite goldIcon = ((GameObject) Instantiate(achievementGoldIconPrefab, Vector3.zero, Quaternion.identity)).GetComponent<PackedSprite>();
				goldIcon.renderCamera = uiCamera;
				goldIcon.transform.parent = uiElementContainer.transform;
				goldIcon.transform.localPosition = new Vector3(50, -6.9f, -0.1f);
				
				SpriteText goldValueLabel = ((GameObject) Instantiate(achievementGoldValueLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
				goldValueLabel.renderCamera = uiCamera;
				goldValueLabel.Text = string.Format("+ {0}", Global.achievementRewardAmountList[i]);
				goldValueLabel.transform.parent = uiElementContainer.transform;
				goldValueLabel.transform.localPosition = new Vector3(58, -3, -0.1f);
			}
			
			achievementScrollList.AddItem(uiElementContainer);
			
			uiElementContainer.transform.localPosition = new Vector3(uiElementContainer.transform.localPosition.x, uiElementContainer.transform.localPosition.y, 1);
		}
		achievementPanel.SetActiveRecursively(false);
        	RefreshUI();
		
		for (int i = 0; i < 2; ++i) {
			UIButton slotButton = slotButtons[i];
			slotButton.data = i;
            slotButton.AddValueChangedDelegate(OnSlotButtonClicked);
			
			UIButton deleteButton = deleteButtons[i];
            deleteButton.data = i;
            deleteButton.AddValueChangedDelegate(OnDeleteButtonClicked);
			deleteButtonLabels[i].Text = Localize.textSlotNewGame;
			newGameTexts[i].Text = Localize.textSlotNewGame;
		}
		loadingText.SetActiveRecursively(false);
		tipBackground.gameObject.SetActiveRecursively(false);
		tipText.gameObject.SetActiveRecursively(false);
		
		purchaseSurvivalUnlockLabel.Text = Localize.textSlotSurvivalUnlock;
		restoreLabel.Text = Localize.textSlotRestore;
		survivalDescription.Text = Localize.textSlotSurvivalDesc;
		
		purchaseSurvivalUnlockPanel.SetActiveRecursively(false);
		setSurvivalUnlockPanelAppear();
		
		alertNoText.Text = Localize.textAlertNo;
		alertYesText.Text = Localize.textAlertYes;
		askDeleteText.Text = Localize.textSlotAskDelete;
		askDeletePanel.SetActiveRecursively(false);
		
		RelocateAllUIs();
        	ReScaleAllUIs();
		
		yield return StartCoroutine(FadeInScene());
        	RefreshUI();
	}
	
	private void setSurvivalUnlockPanelAppear(){
		if(PlayerPrefs.HasKey("survival_mode_unlocked")){
			if(PlayerPrefs.GetInt("survival_mode_unlocked")==1){
				purchaseSurvivalUnlockPanel.SetActiveRecursively(false);	
			}else{
				purchaseSurvivalUnlockPanel.SetActiveRecursively(true);	
			}
		}else{
			purchaseSurvivalUnlockPanel.SetActiveRecursively(true);	
		}
	}
	
	private void OnDisable() {
		Global.doUnloadUnusedAssets = true;
	}
	
	private void RefreshUI() {
		Global.totalGoldBarCount = PlayerPrefs.GetInt("total_gold_bar_count", 0);
		Debug.Log("Total Gold Bar Count : " + Global.totalGoldBarCount.ToString());
		totalGoldBarCountLabel.Text = Global.totalGoldBarCount.ToString();
		
		for(int i = 0; i < 2; ++i) {
			slotGemLightSelecteds[i].Hide(true);
		}
		
		for (int i = 0; i < 2; ++i) {
			slotInformationPanels[i].SetActiveRecursively(true);
			if (PlayerPrefs.HasKey("current_stage_idx_in_slot_" + string.Format("{0:D2}", i))) {
				Debug.Log("already has key");
				Global.currentChapterIdxs[i] = PlayerPrefs.GetInt("current_chapter_idx_in_slot_" + string.Format("{0:D2}", i));
				Global.currentStageIdxs[i] = PlayerPrefs.GetInt("current_stage_idx_in_slot_" + string.Format("{0:D2}", i));
				Global.totalPlayTimes[i] = PlayerPrefs.GetFloat("total_play_time_in_slot_" + string.Format("{0:D2}", i));
				Global.bestKillsCount[i] = PlayerPrefs.GetInt("best_kills_count_in_slot_" + string.Format("{0:D2}", i));
				Global.totalMoneys[i] = PlayerPrefs.GetInt("total_money_in_slot_" + string.Format("{0:D2}", i));
				Global.totalScores[i] = PlayerPrefs.GetInt("total_score_in_slot_" + string.Format("{0:D2}", i));
				
				chapterNumberLabels[i].Hide(false);
				stageNumberLabels[i].Hide(false);
				goldBarCountLabels[i].Hide(false);
				stageTexts[i].Hide(false);
				timeTexts[i].Hide(false);
				timeLabels[i].Hide(false);
				
				chapterNumberLabels[i].Text = string.Format(Localize.textSlotChapter, (Global.currentChapterIdxs[i] + 1).ToString());
                		stageNumberLabels[i].Text = string.Format(Localize.textSlotDay, (Global.currentStageIdxs[i] + 1).ToString());
                		timeTexts[i].Text = Localize.textSlotTime;
				
				int totalTime = PlayerPrefs.GetInt("play_time_in_slot_" + string.Format("{0:D2}", i),0);

				timeLabels[i].Text = string.Format("{0:D2}", totalTime / 60 / 60) + ":" + string.Format("{0:D2}", totalTime / 60 % 60) + ":" + string.Format("{0:D2}", totalTime % 60);
				
				deleteButtons[i].Hide(false);
				deleteButtonLabels[i].Hide(false);
				
				if(i==0){
                	if(Global.currentChapterIdxs[i]>0){
						stageNumberLabels[i].Text = "All Missions Completed.";
						allMissionCompletedText.Hide(false);
						stageNumberLabels[i].Hide(true);
						timeTexts[i].Hide(true);
						timeLabels[i].Hide(true);
					}else{
						allMissionCompletedText.Hide(true);
						stageNumberLabels[i].Hide(false);
						timeTexts[i].Hide(false);
						timeLabels[i].Hide(false);
					}
				}else{
					bestKillsCountLabel.Text = "杀敌" + (Global.bestKillsCount[i].ToString());
				}
				
				if (Global.currentChapterIdxs[i] >= Global.chapterInfoList.Count) {
					toBeContinuedTexts[i].Hide(false);
					chapterNumberLabels[i].Hide(true);
					stageNumberLabels[i].Hide(true);
					goldBarCountLabels[i].Hide(true);
					timeLabels[i].Hide(true);
					stageTexts[i].Hide(true);
					timeTexts[i].Hide(true);
					
					slotButtons[i].Hide(true);
					slotGemLightSelecteds[i].Hide(true);
				} else {
					toBeContinuedTexts[i].Hide(true);
					
					goldBarCountLabels[i].Text =  Global.totalGoldBarCount.ToString();
					
					slotButtons[i].Hide(false);
					slotGemLightSelecteds[i].Hide(true);
				}
				
				newGameTexts[i].Hide(true);
			} else {
				if (i == 1) {
					int t = PlayerPrefs.GetInt("survival_mode_unlocked",0);
					Debug.Log("No key" + t);
					setSurvivalUnlockPanelAppear();
					
		            Global.survivalModeUnLocked = ( t == 0 ) ? false : true;
		            if(Global.survivalModeUnLocked){
						slotButtons[i].SetControlState(UIButton.CONTROL_STATE.NORMAL);		
					}else{
						slotButtons[i].SetControlState(UIButton.CONTROL_STATE.DISABLED);
					}
				}else{
					allMissionCompletedText.Hide(true);
					stageNumberLabels[i].Hide(false);
					timeTexts[i].Hide(false);
					timeLabels[i].Hide(false);
				}
				slotInformationPanels[i].SetActiveRecursively(false);
				chapterNumberLabels[i].Hide(true);
				toBeContinuedTexts[i].Hide(true);
				stageNumberLabels[i].Hide(true);
				goldBarCountLabels[i].Hide(true);
				timeLabels[i].Hide(true);
				stageTexts[i].Hide(true);
				timeTexts[i].Hide(true);
				
				deleteButtons[i].Hide(true);
				deleteButtonLabels[i].Hide(true);
				
				slotButtons[i].Hide(false);
				newGameTexts[i].Hide(false);
			}
		}
		
		achievementPanel.SetActiveRecursively(true);
		
		for (int i = 0; i < 22; ++i) {
			achievementAchievedPackedSprites[i].StopAnim();
			achievementAchievedPackedSprites[i].PlayAnim(Global.isAchieved[i] ? "UnLock" : "Lock");
			if (Global.achievementToDoAmountList[i] != 1) {
				achievementProgressSpriteTextes[i].Text = getProgressString((Global.AchievementTypes) i);
			}
		}
		
		achievementPanel.SetActiveRecursively(false);
		setSurvivalUnlockPanelAppear();
	}
	
	public void OnDeleteYesButtonClicked() {
        		PlayerPrefs.DeleteKey("current_stage_idx_in_slot_" + string.Format("{0:D2}", selectedSlotIdx));
			PlayerPrefs.DeleteKey("current_chapter_idx_in_slot_" + string.Format("{0:D2}", selectedSlotIdx));
			Global.currentChapterIdxs[selectedSlotIdx] = 0;
			PlayerPrefs.SetInt("restarted_flag", 1);
			Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
			RefreshUI();
			
			askDeletePanel.SetActiveRecursively(false);
			ShowFadeFilter(false);
	}
	
	public void OnDeleteNoButtonClicked() {
			Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
			askDeletePanel.SetActiveRecursively(false);
			ShowFadeFilter(false);
	}
	
	public void OnSlotButtonClicked(IUIObject obj) {
        	lockFilterButton.SetActiveRecursively(true);
		
        	UIButton slotButton = (UIButton) obj;
		selectedSlotIdx = (int) slotButton.data;
		
		Global.currentSlotIdx = selectedSlotIdx;
		PlayerPrefs.SetInt("last_played_slot_idx",selectedSlotIdx);

		if (PlayerPrefs.HasKey("current_stage_idx_in_slot_" + string.Format("{0:D2}", selectedSlotIdx))) {
			
			if (Global.currentSlotIdx == 0 && Global.currentChapterIdxs[Global.currentSlotIdx] > 0) {
				lockFilterButton.SetActiveRecursively(false);
				Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
			} else {
				Global.soundManager.PlayFxSound(Global.soundManager.buttonCompleted);
				Global.currentChapterIdxs[selectedSlotIdx] = PlayerPrefs.GetInt("current_chapter_idx_in_slot_" + string.Format("{0:D2}", selectedSlotIdx));
				Global.currentStageIdxs[selectedSlotIdx] = PlayerPrefs.GetInt("current_stage_idx_in_slot_" + string.Format("{0:D2}", selectedSlotIdx));
				Global.totalPlayTimes[selectedSlotIdx] = PlayerPrefs.GetFloat("total_play_time_in_slot_" + string.Format("{0:D2}", selectedSlotIdx));
				Global.totalMoneys[selectedSlotIdx] = PlayerPrefs.GetInt("total_money_in_slot_" + string.Format("{0:D2}", selectedSlotIdx));
				Global.totalScores[selectedSlotIdx] = PlayerPrefs.GetInt("total_score_in_slot_" + string.Format("{0:D2}", selectedSlotIdx));
				for (int i = 0; i < 2; ++i) {
					Global.haveSupportAmmoCounts[i] = PlayerPrefs.GetInt("have_support_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_"  + string.Format("{0:D2}", Global.currentSlotIdx));
				}
				for (int i = 0; i < 2; ++i) {
					Global.haveTrapAmmoCounts[i] = PlayerPrefs.GetInt("have_trap_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_"  + string.Format("{0:D2}", Global.currentSlotIdx));
				}
				for (int i = 0; i < 2; ++i) {
					Global.haveAssistances[i] = (PlayerPrefs.GetInt("have_assistance_" + string.Format("{0:D2}", i) + "_in_slot_"  + string.Format("{0:D2}", Global.currentSlotIdx)) != 0);
				}
				Global.currentBaseHpLevel = PlayerPrefs.GetInt("base_hp_level_in_slot_"  + string.Format("{0:D2}", Global.currentSlotIdx));
				Global.remainBaseHp = PlayerPrefs.GetFloat("remain_base_hp_in_slot_"  + string.Format("{0:D2}", Global.currentSlotIdx));
				
				RefreshUI();
				
				slotGemLightSelecteds[selectedSlotIdx].Hide(false);
				
				StartCoroutine(ToNextScene());
			}
			
		} else {
			if(selectedSlotIdx == 1) {
				lockFilterButton.SetActiveRecursively(true);
				Global.soundManager.PlayFxSound(Global.soundManager.buttonCompleted);
				Global.currentChapterIdxs[selectedSlotIdx] = 0;
				Global.currentStageIdxs[selectedSlotIdx] = 0;
				Global.totalPlayTimes[selectedSlotIdx] = 0f;
				Global.totalMoneys[selectedSlotIdx] = Global.initialSurvivalMoney;
				Global.totalScores[selectedSlotIdx] = 0;
				Global.lastWeaponType = Global.WeaponTypes.Rifle;
				Global.currentWeaponType = Global.WeaponTypes.Rifle;
				Global.bestKillsCount[selectedSlotIdx] = 0;
				
				PlayerPrefs.SetInt("current_chapter_idx_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.currentChapterIdxs[selectedSlotIdx]);
				PlayerPrefs.SetInt("current_stage_idx_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.currentStageIdxs[selectedSlotIdx]);
				PlayerPrefs.SetFloat("total_play_time_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.totalPlayTimes[selectedSlotIdx]);
				PlayerPrefs.SetInt("total_money_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.totalMoneys[selectedSlotIdx]);
				PlayerPrefs.SetInt("total_score_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.totalScores[selectedSlotIdx]);
				PlayerPrefs.SetInt("last_weapon_type_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), (int) Global.lastWeaponType);
				PlayerPrefs.SetInt("current_weapon_type_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), (int) Global.currentWeaponType);
				PlayerPrefs.SetInt("best_kills_count_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.bestKillsCount[selectedSlotIdx]);
				
				for (int i = 0; i < 6; ++i) {
					 for (int j = 0; j < Global.weaponLevelCounts[i]; ++j) {
						Global.haveWeapons[i, j] = true;
						Global.haveWeaponAmmoCounts[i] = Global.weaponMaxAmmoCounts[i, j];
						Global.equippedWeaponLevels[i] = j;
					}
					PlayerPrefs.SetInt("have_weapon_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveWeaponAmmoCounts[i]);
					for (int j = 0; j < 3; ++j) {
						PlayerPrefs.SetInt("have_weapon_" + string.Format("{0:D2}", i) + "_" + string.Format("{0:D2}", j) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveWeapons[i, j] ? 1 : 0);
						PlayerPrefs.SetInt("equip_weapon_level_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.equippedWeaponLevels[i]);
					}
				}
				for (int i = 0; i < 12; ++i) {
					Global.haveWeaponDetails[i] = true;
					
					int weaponLevel = 0;
					if(i>5)
						weaponLevel=1;
					if(i==9)
						weaponLevel=2;
					int weaponType = i;
					if(i>5)
						weaponType = (i>=9) ? i-6 :i-5;
					
					Global.haveWeaponDetailAmmoCounts[i] = Global.weaponMaxAmmoCounts[weaponType,weaponLevel];
					Global.equippedWeaponDetails[i] = 0;
					PlayerPrefs.SetInt("have_weaponDetail_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveWeaponDetailAmmoCounts[i]);
					
					PlayerPrefs.SetInt("have_weaponDetail_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveWeaponDetails[i] ? 1 : 0);
					PlayerPrefs.SetInt("equip_weaponDetail_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.equippedWeaponDetails[i]);
				}
				for (int i = 0; i < 2; ++i) {
					Debug.Log("??");
					Global.battleSupportAmmoCounts[i] = Global.supportMaxAmmoCounts[i];
					if(i==0){
						PlayerPrefs.SetInt("have_support_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), 5);
					}else{
						PlayerPrefs.SetInt("have_support_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), 3);
					}
				}
				for (int i = 0; i < 2; ++i) {
					Global.haveTrapAmmoCounts[i] = Global.trapMaxAmmoCounts[i];
					PlayerPrefs.SetInt("have_trap_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveTrapAmmoCounts[i]);
				}
				for (int i = 0; i < 2; ++i) {
					Global.haveAssistances[i] = true;
					PlayerPrefs.SetInt("have_assistance_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveAssistances[i] ? 1 : 0);
				}
				Global.currentBaseHpLevel = 4;
				Global.remainBaseHp = Global.maxBaseHps[Global.currentBaseHpLevel];
				PlayerPrefs.SetInt("base_hp_level_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.currentBaseHpLevel);
				PlayerPrefs.SetFloat("remain_base_hp_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.remainBaseHp);
				RefreshUI();
				
				ShowFadeFilter(false);
				slotGemLightSelecteds[selectedSlotIdx].Hide(false);
				StartCoroutine(ToNextScene());
			}else{
				slotGemLightSelecteds[selectedSlotIdx].Hide(false);
				lockFilterButton.SetActiveRecursively(true);
				slotGemLightSelecteds[selectedSlotIdx].Hide(false);
				Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
				Global.currentChapterIdxs[selectedSlotIdx] = 0;
				Global.currentStageIdxs[selectedSlotIdx] = 0;
				Global.totalPlayTimes[selectedSlotIdx] = 0f;
				Global.totalMoneys[selectedSlotIdx] = 0;
				Global.totalScores[selectedSlotIdx] = 0;
				Global.lastWeaponType = Global.WeaponTypes.Rifle;
				Global.currentWeaponType = Global.WeaponTypes.Rifle;
				Global.bestKillsCount[selectedSlotIdx] = 0;
				
				PlayerPrefs.SetInt("current_chapter_idx_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.currentChapterIdxs[selectedSlotIdx]);
				PlayerPrefs.SetInt("current_stage_idx_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.currentStageIdxs[selectedSlotIdx]);
				PlayerPrefs.SetFloat("total_play_time_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.totalPlayTimes[selectedSlotIdx]);
				PlayerPrefs.SetInt("total_money_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.totalMoneys[selectedSlotIdx]);
				PlayerPrefs.SetInt("total_score_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.totalScores[selectedSlotIdx]);
				PlayerPrefs.SetInt("last_weapon_type_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), (int) Global.lastWeaponType);
				PlayerPrefs.SetInt("current_weapon_type_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), (int) Global.currentWeaponType);
				PlayerPrefs.SetInt("best_kills_count_in_slot_" + string.Format("{0:D2}", selectedSlotIdx), Global.bestKillsCount[selectedSlotIdx]);
				
				for (int i = 0; i < 6; ++i) {
					 for (int j = 0; j < 3; ++j) {
						Global.haveWeapons[i, j] = false;
					}
					if(i==0 || i==1){
						Global.haveWeapons[i, 0] = true;
						Global.haveWeaponAmmoCounts[i] = Global.weaponMaxAmmoCounts[i,0];
						Global.equippedWeaponLevels[i] = 0;
					}else{
						Global.haveWeaponAmmoCounts[i] = 0;
						Global.equippedWeaponLevels[i] = -1;	
					}
					PlayerPrefs.SetInt("have_weapon_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveWeaponAmmoCounts[i]);
					for (int j = 0; j < 3; ++j) {
						PlayerPrefs.SetInt("have_weapon_" + string.Format("{0:D2}", i) + "_" + string.Format("{0:D2}", j) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveWeapons[i, j] ? 1 : 0);
						PlayerPrefs.SetInt("equip_weapon_level_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.equippedWeaponLevels[i]);
					}
				}
				for (int i = 0; i < 12; ++i) {
					Global.haveWeaponDetails[i] = false;

					int weaponLevel = 0;
					if(i>5)
						weaponLevel=1;
					if(i==9)
						weaponLevel=2;
					
					int weaponType = i;
					if(i>5)
						weaponType = (i>=9) ? i-6 :i-5;

					if(i==0 || i==1){
						Global.haveWeaponDetails[i] = true;
						Global.haveWeaponDetailAmmoCounts[i] = Global.weaponMaxAmmoCounts[weaponType,weaponLevel];
						Global.equippedWeaponDetails[i] = 0;
					}else{
						Global.haveWeaponDetailAmmoCounts[i] = 0;
						Global.equippedWeaponDetails[i] = -1;
					}
					PlayerPrefs.SetInt("have_weaponDetail_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveWeaponDetailAmmoCounts[i]);
					PlayerPrefs.SetInt("have_weaponDetail_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveWeaponDetails[i] ? 1 : 0);
					PlayerPrefs.SetInt("equip_weaponDetail_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.equippedWeaponDetails[i]);
				}
				for (int i = 0; i < 2; ++i) {
					Debug.Log("??");

					if(i==0){
						PlayerPrefs.SetInt("have_support_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), 5);
					}else{
						PlayerPrefs.SetInt("have_support_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), 3);
					}		
				}
				for (int i = 0; i < 2; ++i) {
					Global.haveTrapAmmoCounts[i] = Global.trapInitialCounts[i];
					PlayerPrefs.SetInt("have_trap_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveTrapAmmoCounts[i]);
				}
				for (int i = 0; i < 2; ++i) {
					Global.haveAssistances[i] = false;
					PlayerPrefs.SetInt("have_assistance_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveAssistances[i] ? 1 : 0);
				}
				Global.currentBaseHpLevel = 0;
				Global.remainBaseHp = Global.maxBaseHps[Global.currentBaseHpLevel];
				PlayerPrefs.SetInt("base_hp_level_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.currentBaseHpLevel);
				PlayerPrefs.SetFloat("remain_base_hp_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.remainBaseHp);
				RefreshUI();
				
				ShowFadeFilter(false);
				slotGemLightSelecteds[selectedSlotIdx].Hide(false);
				StartCoroutine(ToNextScene());
			}
		}
		
		
	}
	
	public void OnDeleteButtonClicked(IUIObject obj) {
		Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
		
		askDeletePanel.SetActiveRecursively(true);
		ShowFadeFilter(true);
		
		UIButton deleteButton = (UIButton) obj;
		selectedSlotIdx = (int) deleteButton.data;
	}
	
	public override void OnDeviceBackButtonClicked() {
		if (inAppLockFilter.gameObject.active) {
			return;
		}
		
		StartCoroutine(ToTitleScene());
	}
	
	IEnumerator ToNextScene() {
		yield return new WaitForSeconds(0.6f);
		yield return StartCoroutine(FadeOutScene());
		
		loadingText.SetActiveRecursively(true);
		tipBackground.gameObject.SetActiveRecursively(true);
		tipText.gameObject.SetActiveRecursively(true);
		Global.currentTipIdx = UnityEngine.Random.Range(0, Localize.textTipList.Count);
		tipText.Text = Localize.textTipList[Global.currentTipIdx];
		
		if (Global.currentSlotIdx == 1) {
			Application.LoadLevel("BattleScene");
		} else {
			Application.LoadLevel("BattleScene");
		}
	}
	
	IEnumerator ToTitleScene() {
		yield return StartCoroutine(FadeOutScene());
		Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
		Application.LoadLevel("TitleScene");
	}
	
	public void OnToTitleButtonClicked() {
		StartCoroutine(ToTitleScene());
	}
	
	public void OnResetButtonClicked() {
		PlayerPrefs.DeleteAll();
		Application.Quit();
	}
	
	public override void ShowAchievement(Global.AchievementTypes achievementType) {
		base.ShowAchievement(achievementType);
		
		RefreshUI();
	}
	
	public override void OnAchievementsButtonClicked()
	{
		achievementPanel.SetActiveRecursively(true);
	}
	
	public void OnAchievementBackButtonClicked() {
		achievementPanel.SetActiveRecursively(false);
	}
	
	private string getProgressString(Global.AchievementTypes achievement) {
		if (Global.isAchieved[(int) achievement]) {
			return string.Empty;
		}
		
		int curAmount = 0;
		
		switch (achievement) {
		case Global.AchievementTypes.TotalKills5000:
		case Global.AchievementTypes.TotalKills10000:
		case Global.AchievementTypes.TotalKills50000:
		case Global.AchievementTypes.TotalKills100000:
			curAmount = Global.totalKillsCount;
			break;
		case Global.AchievementTypes.TotalHeadShot100:
		case Global.AchievementTypes.TotalHeadShot1000:
		case Global.AchievementTypes.TotalHeadShot5000:
			curAmount = Global.totalHeadShotCount;
			break;
		case Global.AchievementTypes.TotalLandMineKills100:
		case Global.AchievementTypes.TotalLandMineKills1000:
			curAmount = Global.totalTrapKillsCounts[0];
			break;
		case Global.AchievementTypes.TotalBombingCount20:
			curAmount = Global.totalSupportCallCounts[0];
			break;
		case Global.AchievementTypes.TotalBlockBusterCount10:
			curAmount = Global.totalSupportCallCounts[1];
			break;
		}
		
		return string.Format("{0} : {1} / {2}", Localize.textSlotProgress, curAmount, Global.achievementToDoAmountList[(int) achievement]);
	}
	
	public void OnPurchaseSurvivalUnlockButtonClicked() {
            StoreLib.BuyItem(4, StoreLib.OnResultRecharge);
			RefreshUI();
            if (Global.InAppBillingSupported)
            {
                    Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
            }
            else
            {
                    Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
            }
	}
	
	public override void PurchaseInAppItemSucceeded(Global.InAppItemTypes p_type) {
		base.PurchaseInAppItemSucceeded(p_type);
		RefreshUI();
		slotButtons[1].SetControlState(UIButton.CONTROL_STATE.NORMAL);
		inAppLockFilter.SetActiveRecursively(false);
        if( PlayerPrefs.GetInt("giftPack_flag",0) == 1){
		    giftButton.Hide(true);
        }
        else{
		    giftButton.Hide(false);
        }
        
        if(p_type == Global.InAppItemTypes.GiftPack){
            OnCloseGiftClicked();
    		giftButton.Hide(true);
        }
	}
	
	public override void CloseLoading() {
		inAppLockFilter.SetActiveRecursively(false);
	}
	
	public void OnRestoreButtonClicked() {
		inAppLockFilter.SetActiveRecursively(true);
	}

	public void OnFacebookLinkButtonClicked() {
	}
	
	private void InitFacebookPageLinkPanel() {
		facebookPageLinkClicked = false;
	}
	
	private void OpenFacebookPageLinkPanel() {
	}
	
	private void CloseFacebookPageLinkPanel() {
	}
	
	protected override void OnApplicationPause(bool pauseStatus) {
		base.OnApplicationPause(pauseStatus);
	}
	
	public void OnFacebookPageLinkVisitButtonClicked() {
		facebookPageLinkClicked = true;
		GoToFacebookPage();
	}
	
	public void OnFacebookPageLinkCancelButtonClicked() {
		facebookPageLinkClicked = false;
		CloseFacebookPageLinkPanel();
	}
    
    public void OnShowGiftClicked(){
		giftButton.Hide(true);
		giftPanel.SetActiveRecursively(true);
		Time.timeScale = 0;
		Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
    }

    public void OnCloseGiftClicked(){
		giftButton.Hide(false);
		giftPanel.SetActiveRecursively(false);
		Time.timeScale = 1;
		Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
    }

    public void OnBuyGiftClicked(){
        StoreLib.BuyItem(6, StoreLib.OnResultRecharge);
    }
}
