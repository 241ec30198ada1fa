/*
 * Base MonoBehaviour for each scene's controller, reached by other code through
 * Global.sceneController once Awake registers it. Update polls the Android back key and drains a
 * queue of achievement popups one at a time, which CheckAchievement and ShowAchievement fill. It
 * applies store purchases to Global and persists them with PlayerPrefs under two-digit, per-slot
 * keys. It runs full-screen fades through mainFadeFilter and starts "...State" coroutines by
 * reflection. Most public members are empty virtual hooks or deploy methods for subclasses; in the
 * base, the deploy methods that return a value return null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SceneController : MonoBehaviour
{
	/// <summary>
	/// Count follows the real entries, so it equals the number of social actions.
	/// </summary>
	protected enum SocialToDoTypes
	{
		DoNothing,
		ShowLeaderBoard,
		ShowAchievements,
		
		Count
	}
	
	/// <summary>
	/// Picks which support ammo the GiftPack purchase tops up: unsaved battle counts when true,
	/// saved and capped counts when false.
	/// </summary>
	protected bool IsInBattleScene = false;
	/// <summary>
	/// Set false when a fade-out starts and true only after a fade-in has fully finished.
	/// </summary>
	protected bool isFadeIn = false;
	
	/// <summary>
	/// Full-screen fade overlay, shown at scale 1000 and hidden at scale zero; Update and all fade
	/// methods dereference it, so it must be assigned.
	/// </summary>
	public UIButton mainFadeFilter;
	public Transform[] relocateUIRoots;
	public Transform[] rescaleUIRoots;
	
	public PackedSprite tipBackground;
	public SpriteText tipText;
	
	protected SceneController.SocialToDoTypes	socialTodo = SocialToDoTypes.DoNothing;
	
	public GameObject	achievedPanel;
	
	private AchievedPanelScript achievedPanelScript = null;
	/// <summary>
	/// Achievements wait here until the panel is free; Update shows at most one per frame, in the
	/// order they were earned.
	/// </summary>
	private Queue< Global.AchievementTypes > showAchievedPanelQueue = new Queue< Global.AchievementTypes >();
	
	/// <summary>
	/// Subclasses that override this without calling base skip both the resolution change and the
	/// Global registration.
	/// </summary>
	protected virtual void Awake()
	{
		Screen.SetResolution( 800, 480, true );
		
		Global.sceneController = this;
	}
	
	private void OnApplicationFocus()
	{
	}
	
	/// <summary>
	/// Reapplies the 800x480 full-screen resolution each time the app resumes (pauseStatus false),
	/// so a resolution changed while paused is set again.
	/// </summary>
	protected virtual void OnApplicationPause( bool pauseStatus )
    {
		if ( !pauseStatus )
		{
			Screen.SetResolution( 800, 480, true );
		}
    }
	
	private void OnApplicationQuit()
	{
	}
	
	protected virtual IEnumerator Start()
	{
		// Time.timeScale outlives scene loads, so it is reset here so that a value left by an
		// earlier scene does not carry over.
		Time.timeScale = 1f;
		
		yield return null;
	}
	
	// Update is called once per frame
	protected void Update()
	{
		// Unity reports the Android back button as KeyCode.Escape; presses are ignored while the
		// fade filter is active, so back cannot fire mid-fade.
		if ( RuntimePlatform.Android == Application.platform )
		{
			if ( !mainFadeFilter.gameObject.active && Input.GetKeyUp(KeyCode.Escape) )
			{
				OnDeviceBackButtonClicked();
			}
		}
		
		// achievedPanelScript is only set by ShowAchievement, so the queue is not drained before
		// the first ShowAchievement call; waiting on IsShow keeps popups from overlapping.
		if ( null != achievedPanelScript && showAchievedPanelQueue.Count > 0 && !achievedPanelScript.IsShow )
		{
			achievedPanelScript.Show( showAchievedPanelQueue.Dequeue() );
		}
	}
	
	protected void UnloadUnusedAssets()
	{
		Debug.Log( "Do Unload Assets" );
		Resources.UnloadUnusedAssets();
		// Clears the request flag so the unload runs once per request.
		Global.doUnloadUnusedAssets = false;
	}
	
	protected void ReScaleAllUIs()
	{
	}
	
	protected void RelocateAllUIs()
	{
	}
	
	/// <summary>
	/// Recursively scales the x and y of every descendant's local position by adjustValue and keeps
	/// z; for example (10, -4, 2) with 1.5 becomes (15, -6, 2).
	/// </summary>
	private void AdjustLocalPositions(Transform parentTransform, float adjustValue)
	{
		foreach (Transform childTransform in parentTransform)
		{
			if ( childTransform == parentTransform )
				continue;
				
			childTransform.localPosition = new Vector3( childTransform.localPosition.x * adjustValue,
															childTransform.localPosition.y * adjustValue,
															childTransform.localPosition.z );
			
			AdjustLocalPositions( childTransform, adjustValue );
		}
	}
	
	/// <summary>
	/// Logs how many achievements were loaded, then reports "Achievement01" at 100 percent whatever
	/// the array holds, and opens the platform achievements UI.
	/// </summary>
	protected void ProcessLoadedAchievements (IAchievement[] achievements) 
	{
		Debug.Log ("ProcessLoadedAchievements");
		if (achievements.Length == 0) Debug.Log ("Error: no achievements found");
		else Debug.Log ("Got " + achievements.Length + " achievements");
		
		// The callback runs when the report completes, so the achievements UI may open before
		// either result is logged.
		Social.ReportProgress ("Achievement01", 100.0, result => { 
			if (result) Debug.Log ("Successfully reported achievement progress");
			else Debug.Log ("Failed to report achievement"); 
		});
		Social.ShowAchievementsUI ();
	}
	
	protected IEnumerator ShowBanner()
	{
		Debug.Log( "Wait Banner loading" );
		
		yield return null;
		
	}
	
	/// <summary>
	/// Empty virtual hooks from here on let subclasses react to battle events; in a scene that does
	/// not override them, calls have no effect.
	/// </summary>
	public virtual void ShowOneShotMultiHitMessage( int multiHitCount )
	{
		
	}
	
	public virtual void ShowCriticalHitMessage()
	{
		
	}
	
	public virtual void ShowComboMessage()
	{
		
	}
	
	public virtual void ShowLandmineDetectedMessage()
	{
		
	}
	
	public virtual void ShowNoTntMessage()
	{
		
	}
	
	public virtual void OnShowDamage( float damage )
	{
		
	}
	
	public virtual void OnShowNukeFlash()
	{
		
	}
	
	public virtual void OnItemGet( Global.ItemTypes itemType )
	{
		
	}
	
	public virtual void OnDamaged( float damage )
	{

	}
	
	public virtual void OnEnemyCriticalHitted()
	{
		
	}
	
	public virtual void OnEnemyKilled( Global.UnitTypes unitType, int unitLevel )
	{
		
	}
	
	public virtual void OnFlyingTargetHitted( Global.FlyingTargetTypes targetType )
	{
		
	}
	
	public virtual void OnTargetBoardHitted( Global.TargetBoardTypes targetType )
	{
		
	}
	
	public virtual void OnFlyingTargetMissed()
	{
		
	}
	
	public virtual void ShakeCamera( Global.ShakeTypes shakeType )
	{
		
	}
	
	/// <summary>
	/// Fades the overlay from transparent to opaque at 0.8 alpha per second, so about 1.25 s; at 60
	/// fps each frame adds about 0.0133. The overlay stays shown afterward.
	/// </summary>
	protected IEnumerator FadeOutScene()
	{
		mainFadeFilter.transform.localScale = new Vector3( 1000.0f, 1000.0f, 1f );
		mainFadeFilter.gameObject.SetActiveRecursively( true );
		mainFadeFilter.Hide( false );
		
		// Writes sharedMaterial, so every renderer using that material sees the alpha change, not
		// only this one.
		mainFadeFilter.renderer.sharedMaterial.color = new Color( mainFadeFilter.renderer.sharedMaterial.color.r,
																		mainFadeFilter.renderer.sharedMaterial.color.g,
																		mainFadeFilter.renderer.sharedMaterial.color.b,
																		0f );

		Color newColor = mainFadeFilter.renderer.sharedMaterial.color;
		
		isFadeIn = false;
		
		// The loop stops once alpha reaches or passes 1; the last step can leave it slightly above
		// 1.
		while ( newColor.a < 1f )
		{
			newColor.a += Time.deltaTime * 0.8f;
			mainFadeFilter.renderer.sharedMaterial.color = newColor;
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Reverse of FadeOutScene: starts opaque, drops alpha by 0.8 per second, then hides the
	/// overlay and sets isFadeIn.
	/// </summary>
	protected IEnumerator FadeInScene()
	{
		mainFadeFilter.transform.localScale = new Vector3( 1000.0f, 1000.0f, 1f );
		mainFadeFilter.gameObject.SetActiveRecursively( true );
		mainFadeFilter.Hide( false );
		
		// Accessing renderer.material gives this renderer its own material instance, so the
		// sharedMaterial read that follows sees the alpha just set.
		mainFadeFilter.renderer.material.color = new Color( mainFadeFilter.renderer.sharedMaterial.color.r,
																		mainFadeFilter.renderer.sharedMaterial.color.g,
																		mainFadeFilter.renderer.sharedMaterial.color.b,
																		1f );
		
		Color newColor = mainFadeFilter.renderer.sharedMaterial.color;
		
		while ( newColor.a > 0f )
		{
			newColor.a -= Time.deltaTime * 0.8f;
			mainFadeFilter.renderer.material.color = newColor;
			
			yield return null;
		}
		
		// Scale zero plus deactivation makes sure the overlay no longer covers the screen or
		// blocks input.
		mainFadeFilter.transform.localScale = Vector3.zero;
		mainFadeFilter.gameObject.SetActiveRecursively( false );
		mainFadeFilter.Hide( true );
		
		isFadeIn = true;
	}
	
	/// <summary>
	/// Instant version of the fades: true shows the overlay fully opaque, false hides it with no
	/// animation.
	/// </summary>
	protected void ShowFadeFilter( bool show )
	{
		if ( show )
		{
			mainFadeFilter.transform.localScale = new Vector3( 1000.0f, 1000.0f, 1f );
			mainFadeFilter.gameObject.SetActiveRecursively( true );
			mainFadeFilter.Hide( false );
			
			mainFadeFilter.renderer.material.color = new Color( mainFadeFilter.renderer.sharedMaterial.color.r,
																			mainFadeFilter.renderer.sharedMaterial.color.g,
																			mainFadeFilter.renderer.sharedMaterial.color.b,
																			1f );
		}
		else
		{
			mainFadeFilter.transform.localScale = new Vector3( 0.0f, 0.0f, 1f );
			mainFadeFilter.gameObject.SetActiveRecursively( false );
			mainFadeFilter.Hide( true );
		}
	}
	
	/// <summary>
	/// Returns true only the first time an achievement is earned; later calls change nothing and
	/// return false.
	/// </summary>
	public bool CheckAchievement( Global.AchievementTypes achievementType )
	{
		if ( !Global.isAchieved[ (int)achievementType ] )
		{
			Global.isAchieved[ (int)achievementType ] = true;
			
			// Key uses a two-digit index, e.g. type 7 gives "is_achieved_07"; PlayerPrefs.Save is
			// not called here.
			PlayerPrefs.SetInt( "is_achieved_" +
								string.Format( "{0:D2}", (int)achievementType ),
								1 );
			
			// Each achievement's gold-bar reward comes from achievementRewardAmountList at the
			// same index.
			Global.totalGoldBarCount += Global.achievementRewardAmountList[ (int)achievementType ];
			PlayerPrefs.SetInt( "total_gold_bar_count", Global.totalGoldBarCount );
			
			// With no achievedPanel, the reward is still granted and saved but no popup is queued.
			if ( null != this.achievedPanel )
			{
				// CompleteAllMissions goes to its own hook, which is empty in the base, instead of
				// the popup queue.
				if ( achievementType == Global.AchievementTypes.CompleteAllMissions )
				{
					ShowAchievementMissionAllCleared();
				}
				else
				{
					ShowAchievement( achievementType );
				}
			}
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Caches the panel's AchievedPanelScript on first use and only enqueues; Update does the
	/// showing. Needs achievedPanel to be set.
	/// </summary>
	public virtual void ShowAchievement( Global.AchievementTypes achievementType )
	{
		if ( null == this.achievedPanelScript )
		{
			achievedPanelScript = this.achievedPanel.GetComponent< AchievedPanelScript >();
		}
		
		showAchievedPanelQueue.Enqueue( achievementType );
	}
	
	/// <summary>
	/// Starts the non-public instance method named stateName + "State" on the runtime type as a
	/// coroutine, e.g. "Battle" runs BattleState(). The method must take no arguments and return
	/// IEnumerator. A public or missing method is not found, so Invoke on null throws. Coroutines
	/// started earlier are not stopped.
	/// </summary>
	protected void NextState( string stateName )
	{
		string methodName = stateName + "State";
		MethodInfo stateMethod = GetType().GetMethod( methodName, BindingFlags.NonPublic | BindingFlags.Instance );
		StartCoroutine( (IEnumerator)stateMethod.Invoke(this, null) );
	}

	/// <summary>
	/// The base returns null, so callers get null in scenes that do not override this.
	/// </summary>
	public virtual UnitController DeployUnit( Global.UnitTypes unitType, int level, Global.CampTypes campType, bool isElite,
												Vector3 position, Quaternion rotation )
	{
		return null;
	}
	
	public virtual void DeployTrap( Global.TrapTypes trapType, Global.CampTypes campType, Vector3 position, Quaternion rotation )
	{
		
	}
	
	public virtual void DeployFlyingTarget( Global.FlyingTargetTypes targetType, Vector3 position, Quaternion rotation )
	{
		
	}
	
	public virtual void DeployTargetBoard( Global.TargetBoardTypes targetType, Global.TargetBoardActionTypes actionType,
											float moveAmount, float actionTime, int loopCount, 
											Vector3 position, Quaternion rotation )
	{
		
	}
	
	/// <summary>
	/// The base returns null, like DeployUnit.
	/// </summary>
	public virtual GameObject DeployWarhead( Global.WarheadTypes warheadType, Global.CampTypes campType,
													Vector3 position, Quaternion rotation )
	{
		return null;
	}
	
	public virtual void DeployItem( Global.ItemTypes itemType,
										Vector3 position, Quaternion rotation )
	{
		
	}
	
	public virtual void DeployFlesh( Global.FleshTypes fleshType,
										Vector3 position, Quaternion rotation,
										Vector3 moveAngle, float moveForce )
	{
		
	}
	
	public virtual void DeployEffect( Global.EffectTypes effectType,
										Vector3 position, Quaternion rotation )
	{
		
	}

	public virtual void OnAchievementsButtonClicked()
	{
		Debug.Log( "On Achievements Button Clicked" );
	}
	
	public void OnLeaderboardButtonClicked()
	{
		Debug.Log( "user id :" + Social.localUser.id +":");
	}
	
	public virtual void OnDeviceBackButtonClicked()
	{

	}
	
	public virtual void ShowAchievementMissionAllCleared()
	{

	}
	
	/// <summary>
	/// Maps the store product ID to an item type. An unknown ID becomes Count and reaches the error
	/// log in the overload below.
	/// </summary>
	public virtual void PurchaseInAppItemSucceeded( string p_id )
	{
		Global.InAppItemTypes tIAITypes = findInAppItemTypes( p_id );
		
		PurchaseInAppItemSucceeded( tIAITypes );
	}

	public virtual void PurchaseInAppItemSucceeded( Global.InAppItemTypes p_type )
	{
		switch ( p_type )
		{
		// Adds to the current slot's money, saved under a key like "total_money_in_slot_02" for
		// slot 2.
		case Global.InAppItemTypes.Money00:
			Global.totalMoneys[ Global.currentSlotIdx ] += Global.inAppItemAmounts[ (int)p_type ];
			PlayerPrefs.SetInt( "total_money_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx ), Global.totalMoneys[ Global.currentSlotIdx ] );
			PlayerPrefs.Save();
			break;
		// The three gold-bar cases differ only in the amount taken from inAppItemAmounts.
		case Global.InAppItemTypes.GoldBar00:
			Global.totalGoldBarCount += Global.inAppItemAmounts[ (int)p_type ];
			PlayerPrefs.SetInt( "total_gold_bar_count", Global.totalGoldBarCount );
			PlayerPrefs.Save();
			break;
		case Global.InAppItemTypes.GoldBar01:
			Global.totalGoldBarCount += Global.inAppItemAmounts[ (int)p_type ];
			PlayerPrefs.SetInt( "total_gold_bar_count", Global.totalGoldBarCount );
			PlayerPrefs.Save();
			break;
		case Global.InAppItemTypes.GoldBar02:
			Global.totalGoldBarCount += Global.inAppItemAmounts[ (int)p_type ];
			PlayerPrefs.SetInt( "total_gold_bar_count", Global.totalGoldBarCount );
			PlayerPrefs.Save();
			break;
		case Global.InAppItemTypes.SurvivalUnlock:
			Global.survivalModeUnLocked = true;
			PlayerPrefs.SetInt("survival_mode_unlocked", 1);
			PlayerPrefs.Save();
			break;
		// Revives are counted only in PlayerPrefs, read, incremented and saved; no Global field
		// changes.
		case Global.InAppItemTypes.Revive:
			int tReviveCount = PlayerPrefs.GetInt("revive_count", 0) + 1;
			PlayerPrefs.SetInt("revive_count", tReviveCount);
			PlayerPrefs.Save();
			Debug.Log("revive_count");
			break;
		// Grants two fixed weapon and detail pairs, marks both equipped at level 0 and saves each
		// in the current slot, then adds support ammo and money.
		case Global.InAppItemTypes.GiftPack:
			int tWeaponType = 3;
			int tWeaponLevel = 0;
			int tDetailType = 3;
			
			Global.haveWeapons[ tWeaponType, tWeaponLevel ] = true;
			Global.haveWeaponDetails[ tDetailType ] = true;
			Global.haveWeaponDetailAmmoCounts[ tDetailType ] = Global.weaponMaxAmmoCounts[ tWeaponType, tWeaponLevel ];
			Global.equippedWeaponLevels[ tWeaponType ] = 0;
			Global.equippedWeaponDetails[ tDetailType ] = 0;
			
			PlayerPrefs.SetInt( "have_weapon_" + 
								string.Format( "{0:D2}", tWeaponType ) + "_" +
								string.Format( "{0:D2}", 0 ) +
								"_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx ), 1 );
			
			PlayerPrefs.SetInt( "equip_weapon_level_" + 
								string.Format( "{0:D2}", tWeaponType ) +
								"_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx ), 0 );
			
			PlayerPrefs.SetInt( "have_weapon_ammo_count_" + 
								string.Format( "{0:D2}", tWeaponType ) +
								"_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx ), Global.haveWeaponAmmoCounts[ tWeaponType ] );
			
			PlayerPrefs.SetInt( "have_weaponDetail_" + 
								string.Format( "{0:D2}", tDetailType ) + "_" +
								string.Format( "{0:D2}", 0 ) +
								"_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx ), 1 );
			
			PlayerPrefs.SetInt( "equip_weaponDetail_" + 
								string.Format( "{0:D2}", tDetailType ) +
								"_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx ), 0 );
			
			PlayerPrefs.SetInt( "have_weaponDetail_ammo_count_" + 
								string.Format( "{0:D2}", tDetailType ) +
								"_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx ), Global.haveWeaponDetailAmmoCounts[ tDetailType ] );
			
			tWeaponType = 4;
			tWeaponLevel = 1;
			tDetailType = 4;
			
			Global.haveWeapons[ tWeaponType, tWeaponLevel ] = true;
			Global.haveWeaponDetails[ tDetailType ] = true;
			Global.haveWeaponDetailAmmoCounts[ tDetailType ] = Global.weaponMaxAmmoCounts[ tWeaponType, tWeaponLevel ];
			Global.equippedWeaponLevels[ tWeaponType ] = 0;
			Global.equippedWeaponDetails[ tDetailType ] = 0;
			
			PlayerPrefs.SetInt( "have_weapon_" +
								string.Format( "{0:D2}", tWeaponType ) + "_" +
								string.Format( "{0:D2}", 0 ) +
								"_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx), 1 );
			
			PlayerPrefs.SetInt( "equip_weapon_level_" +
								string.Format( "{0:D2}", tWeaponType ) + 
								"_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx), 0 );
			
			PlayerPrefs.SetInt( "have_weapon_ammo_count_" +
								string.Format( "{0:D2}", tWeaponType ) +
								"_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx), Global.haveWeaponAmmoCounts[ tWeaponType ] );
			
			PlayerPrefs.SetInt( "have_weaponDetail_" +
								string.Format( "{0:D2}", tDetailType ) + "_" +
								string.Format( "{0:D2}", 0 ) +
								"_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx), 1 );
			
			PlayerPrefs.SetInt( "equip_weaponDetail_" +
								string.Format( "{0:D2}", tDetailType ) + 
								"_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx), 0 );
			
			PlayerPrefs.SetInt( "have_weaponDetail_ammo_count_" +
								string.Format( "{0:D2}", tDetailType ) +
								"_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx), Global.haveWeaponDetailAmmoCounts[ tDetailType ] );
			
			// In battle, 5 is added to each of the first two battle support counts with no cap and
			// nothing saved; outside battle, the saved counts are raised by 5 and capped, e.g. 8
			// with a max of 10 becomes 10.
			if ( IsInBattleScene )
			{
				for ( int i = 0; i < 2; ++i )
				{
					Global.battleSupportAmmoCounts[ i ] += 5;
				}
			}
			else
			{
				for ( int i = 0; i < 2; ++i )
				{
					Global.haveSupportAmmoCounts[ i ] = Mathf.Clamp( Global.haveSupportAmmoCounts[ i ] + 5, 0, Global.supportMaxAmmoCounts[ i ] );
					
					PlayerPrefs.SetInt( "have_support_ammo_count_" +
										string.Format( "{0:D2}", i ) +
										"_in_slot_" + string.Format( "{0:D2}", Global.currentSlotIdx),
										Global.haveSupportAmmoCounts[ i ] );
				}
			}
			
			// Gift-pack money always goes to slot 0, not the current slot.
			Global.totalMoneys[ 0 ] += Global.inAppItemAmounts[ (int)p_type ];
			PlayerPrefs.SetInt( "total_money_in_slot_" + string.Format( "{0:D2}", 0 ), Global.totalMoneys[ 0 ] );
			// giftPack_flag records that the gift pack was bought.
			PlayerPrefs.SetInt( "giftPack_flag", 1);
			PlayerPrefs.Save();
			break;
		// Bombing and Nuke only raise the in-battle counts at index 0 and 1 and are not saved.
		case Global.InAppItemTypes.Bombing:
			Global.battleSupportAmmoCounts[0]++;
			Debug.Log( "BuyBombing" );
			break;
		case Global.InAppItemTypes.Nuke:
			Global.battleSupportAmmoCounts[1]++;
			Debug.Log( "BuyNuke" );
			break;
		case Global.InAppItemTypes.Count:
			Debug.LogError( "Product ID error." );
			break;
		}
	}
	
	public virtual void PurchaseInAppItemFailed( Global.InAppItemTypes p_type )
	{
		
	}
	
	/// <summary>
	/// Relies on each inAppBillingItemIDs index matching its InAppItemTypes value. Returns the
	/// first exact match, or Count when none matches.
	/// </summary>
	protected Global.InAppItemTypes findInAppItemTypes( string p_id )
	{
		Global.InAppItemTypes tRetTypes = Global.InAppItemTypes.Count;
		
		for ( int i = 0; i < Global.inAppBillingItemIDs.Length; ++i )
		{
			if ( Global.inAppBillingItemIDs[ i ].Equals( p_id ) )
			{
				tRetTypes = (Global.InAppItemTypes)i;
				break;
			}
		}
		
		return tRetTypes;
	}
	
	public virtual void SuccessConnectARMService()
	{
		
	}
	
	public virtual void FailedIAPLibInit()
	{
		
	}
	
	public virtual void SuccessItemAuthInfo( string p_id )
	{
		
	}
	
	public virtual void FailedItemAuthInfo( string p_id )
	{
		
	}
	
	public virtual void FailedByNetwork()
	{
		
	}
	
	public virtual void CloseLoading()
	{
		
	}
	
	public virtual void ShowSNSConfirmationDialog( Global.SNSType snsType)
	{
		
	}
	
	public virtual void ShowSNSPostUpdate( Global.SNSType snsType)
	{
		
	}
	

	protected void GoToFacebookPage()
	{
	}
}
