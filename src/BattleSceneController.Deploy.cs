/*
 * Spawns battle objects (traps, flying targets, target boards, items, warheads, flesh and effects)
 * and shakes the main camera. Most deploy methods follow one pattern. They search a shared Global
 * "nominee" list for a parked controller of the requested type and take it out of that list.
 * Failing that, they instantiate a prefab chosen by a switch on the type. Then they write the type
 * and settings onto the controller and call its Deploy with the position and rotation. Traps skip
 * the reuse step. This code only removes entries from the nominee lists and never adds any back. A
 * type with no parked match and no switch case quietly deploys nothing.
 */
using UnityEngine;
using System.Collections;

/**
 * バトルシーンを制御するクラス.
 */
public partial class BattleSceneController : SceneController {

	/// <summary>
	/// トラップを設置する
	/// </summary>
	/// <param name="trapType">トラップ種別</param>
	/// <param name="position">トラップ初期座標</param>
	/// <param name="rotation">トラップ初期角度</param>
	public override void DeployTrap(Global.TrapTypes trapType, Global.CampTypes campType, Vector3 position, Quaternion rotation)
	{
		// Stays null for any trap type other than Mine and Tnt, and in that case the method ends
		// without creating anything.
		GameObject trapInstance = null;

		switch ( trapType ) {
			case Global.TrapTypes.Mine:
				trapInstance = Instantiate(minePrefab, position, rotation) as GameObject;
				break;
			case Global.TrapTypes.Tnt:
				trapInstance = Instantiate(tntPrefab, position, rotation) as GameObject;
				break;
				
			default:
				// なにもしない
				break;
		}
		
		if ( trapInstance != null ) {
			// The mine and TNT prefabs are expected to carry a TrapController; type and camp are
			// written onto it before Deploy is called with the same position and rotation the
			// instance was created at.
			TrapController trapController = trapInstance.GetComponent<TrapController>();
			trapController.trapType = trapType;
			trapController.campType = campType;
			trapController.Deploy(position,rotation);
		}

	}


	/// <summary>
	/// 飛翔物ターゲットを設置する
	/// </summary>
	/// <param name="targetType">飛翔物ターゲット種別</param>
	/// <param name="position">ターゲット初期座標</param>
	/// <param name="rotation">ターゲット初期角度</param>
	public override void DeployFlyingTarget(Global.FlyingTargetTypes targetType, Vector3 position, Quaternion rotation)
	{
		// A parked clay of the same type is reused; otherwise a new one is made from the prefab.
		FlyingTargetController flyingTargetController = null;
		// The first parked controller of the same type wins, so list order decides which instance
		// is recycled.
		foreach ( FlyingTargetController controller in Global.nomineeFlyingTargetControllerList ) {
			if ( targetType == controller.targetType ) { flyingTargetController = controller; break; }
		}
		// Removal happens after the loop because changing a List inside foreach makes the
		// enumerator throw InvalidOperationException. When nothing matched, the argument is null,
		// and a list without null entries is left unchanged.
		Global.nomineeFlyingTargetControllerList.Remove(flyingTargetController);
		if ( flyingTargetController == null ) {
			// All flying target types share one prefab, so the type assigned just below is what
			// makes the new instance the requested kind.
			flyingTargetController = (Instantiate(flyingTargetPrefab, position, rotation) as GameObject).GetComponent<FlyingTargetController>();
		}
		flyingTargetController.targetType = targetType;
		flyingTargetController.Deploy(position,rotation);
	}
	
	/// <summary>
	/// ターゲットボードを配置する
	/// </summary>
	/// <param name="targetType">ターゲットボード種別</param>
	/// <param name="position">ターゲットボード初期座標</param>
	/// <param name="rotation">ターゲットボード初期角度</param>
	public override void DeployTargetBoard(Global.TargetBoardTypes targetType, Global.TargetBoardActionTypes actionType, float moveAmount, float actionTime, int loopCount, Vector3 position, Quaternion rotation)
	{
		TargetBoardController targetBoardController = null;

		// 候補リストを取得
		System.Collections.Generic.List<TargetBoardController> nomineeTargetBoardControllerList = Global.nomineeTargetBoardControllerList;
		// An index loop is used so the matching entry can be removed by position.
		for ( int i = 0; i < nomineeTargetBoardControllerList.Count; i++ ) {
			// 同じタイプのものがあった場合
			if ( targetType == nomineeTargetBoardControllerList[i].targetBoardType ) {
				// それを採用
				targetBoardController = nomineeTargetBoardControllerList[i];
				// 候補リストから取り出す（ポインタを取り出すようなものなので）
				nomineeTargetBoardControllerList.RemoveAt(i);
				// Breaking right after RemoveAt keeps the index loop valid; continuing would skip
				// the element that shifts down into slot i.
				break;
			}
		}

		// 見つからなかったら
		if ( targetBoardController == null ) {
			// 新規追加
			GameObject targetBoardObject = null;

			// Only reached when no parked board of this type exists; an unlisted type leaves
			// targetBoardObject null and nothing is deployed.
			switch ( targetType ) {
				case Global.TargetBoardTypes.Normal:
					targetBoardObject = Instantiate(normalTargetBoardPrefab, position, rotation) as GameObject;
					break;
				case Global.TargetBoardTypes.Bonus:
					targetBoardObject = Instantiate(bonusTargetBoardPrefab, position, rotation) as GameObject;
					break;
				case Global.TargetBoardTypes.Danger:
					targetBoardObject = Instantiate(dangerTargetBoardPrefab, position, rotation) as GameObject;
					break;
					
				default:
					// なにもしない
					break;
			}
			
			if ( targetBoardObject != null ) {
				targetBoardController = targetBoardObject.GetComponent<TargetBoardController>();
			}
		}

		// ターゲットボード設定
		if ( targetBoardController != null ) {
			// Every setting is overwritten, so a recycled board never keeps the action, move
			// amount, time or loop count from its previous use.
			targetBoardController.targetBoardType = targetType;
			targetBoardController.actionType = actionType;
			targetBoardController.moveAmount = moveAmount;
			targetBoardController.actionTime = actionTime;
			targetBoardController.loopCount = loopCount;
			targetBoardController.Deploy(position,rotation);
		}

	}

	/// <summary>
	/// アイテムを設置する
	/// </summary>
	/// <param name="itemType">アイテム種別</param>
	/// <param name="position">アイテム初期座標</param>
	/// <param name="rotation">アイテム初期角度</param>
	public override void DeployItem(Global.ItemTypes itemType, Vector3 position, Quaternion rotation)
	{
		ItemController itemController = null;
		
		// 候補リストを取得
		System.Collections.ArrayList nomineeItemControllerList = Global.nomineeItemControllerList;
		// The item nominee list is a non-generic ArrayList, unlike the typed lists used by the
		// other deploy methods.
		for ( int i = 0; i < nomineeItemControllerList.Count; i++ ) {
			// The cast throws InvalidCastException if the list holds anything that is not an
			// ItemController.
			ItemController controller = (ItemController)nomineeItemControllerList[i];
			// 同じタイプのものがあった場合
			if ( itemType == controller.itemType ) {
				// それを採用
				itemController = controller;
				// 候補リストから取り出す（ポインタを取り出すようなものなので）
				nomineeItemControllerList.RemoveAt(i);
				break;
			}
		}
		
		// 見つからなかったら
		if ( itemController == null ) {
			// 新規追加
			GameObject itemObject = null;
			
			// Coin is the only item type with a prefab; any other type that is not parked yields
			// no item.
			switch ( itemType ) {
			case Global.ItemTypes.Coin:
				itemObject = Instantiate(coinItemPrefab, position, rotation) as GameObject;
				break;
				
			default:
				// なにもしない
				break;
			}
			
			if ( itemObject != null ) {
				itemController = itemObject.GetComponent<ItemController>();
			}
		}
		
		// アイテム設定
		if ( itemController != null ) {
			itemController.itemType = itemType;
			itemController.Deploy(position,rotation);
		}
		
	}
	
	/// <summary>
	/// 弾頭を配置する
	/// </summary>
	/// <param name="warheadType">弾頭種別</param>
	/// <param name="position">弾頭初期座標</param>
	/// <param name="rotation">弾頭初期角度</param>
	public override GameObject DeployWarhead(Global.WarheadTypes warheadType, Global.CampTypes campType, Vector3 position, Quaternion rotation)
	{

		WarheadController warheadController = null;
		
		// 候補リストを取得
		System.Collections.Generic.List<WarheadController> nomineeWarheadControllerList = Global.nomineeWarheadControllerList;
		// Tracks the index of the current foreach element so the match can be removed by position
		// with RemoveAt.
		int count = 0;
		foreach ( WarheadController controller in nomineeWarheadControllerList ) {

			// 同じタイプのものがあった場合
			if ( warheadType == controller.warheadType ) {
				// それを採用
				warheadController = controller;
				// 候補リストから取り出す（ポインタを取り出すようなものなので）
				nomineeWarheadControllerList.RemoveAt(count);
				// The break must follow RemoveAt immediately: the list has changed, and another
				// MoveNext on the enumerator would throw.
				break;
			}
			count++;
		}
		
		// 見つからなかったら
		if ( warheadController == null ) {
			// 新規追加
			GameObject warheadObject = null;
			
			// Each warhead type maps to its own prefab; types not listed leave warheadObject null.
			switch ( warheadType ) {
				case Global.WarheadTypes.GrenadeWarhead: 
					warheadObject = Instantiate(grenadeWarheadPrefab, position, rotation) as GameObject;
					break;
				case Global.WarheadTypes.RocketLauncherWarhead:
					warheadObject = Instantiate(rocketLauncherWarheadPrefab, position, rotation) as GameObject;
					break;
				case Global.WarheadTypes.BombingWarhead:
					warheadObject = Instantiate(bombingWarheadPrefab, position, rotation) as GameObject;
					break;
				case Global.WarheadTypes.NukeWarhead:
					warheadObject = Instantiate(nukeWarheadPrefab, position, rotation) as GameObject;
					break;
				case Global.WarheadTypes.FireballWarhead:
					warheadObject = Instantiate(fireballWarheadPrefab, position, rotation) as GameObject;
					break;
				case Global.WarheadTypes.StarShellWarhead:
					warheadObject = Instantiate(starShellWarheadPrefab, position, rotation) as GameObject;
					break;
				case Global.WarheadTypes.ScorpionWarhead:
					warheadObject = Instantiate(scorpionWarheadPrefab, position, rotation) as GameObject;
					break;
				case Global.WarheadTypes.BombermanWarhead:
					warheadObject = Instantiate(bombermanWarheadPrefab, position, rotation) as GameObject;
					break;
				default:
					// なにもしない
					break;
			}
			
			if ( warheadObject != null ) {
				warheadController = warheadObject.GetComponent<WarheadController>();
			}
		}
		
		// 弾頭設定
		if ( warheadController != null ) {
			// The caller receives the GameObject of the reused or new warhead, or null when none
			// was parked and the type has no prefab case.
			warheadController.warheadType = warheadType;
			warheadController.campType = campType;
			warheadController.Deploy(position,rotation);
		}		
		// 弾頭送信
		return warheadController != null ? warheadController.gameObject : null;
	}

	/// <summary>
	/// 肉を設置する
	/// </summary>
	/// <param name="fleshType">肉種別</param>
	/// <param name="position">初期座標</param>
	/// <param name="rotation">初期角度</param>
	public override void DeployFlesh(Global.FleshTypes fleshType, Vector3 position, Quaternion rotation,
	                                 Vector3 moveAngle, float moveForce )
	{
		
		FleshController fleshController = null;
		
		// 候補リストを取得
		System.Collections.Generic.List<FleshController> nomineeFleshControllerList = Global.nomineeFleshControllerList;
		// Same index-tracking removal as in DeployWarhead; the break after RemoveAt is what keeps
		// the foreach from failing.
		int count = 0;
		foreach ( FleshController controller in nomineeFleshControllerList ) {
			
			// 同じタイプのものがあった場合
			if ( fleshType == controller.fleshType ) {
				// それを採用
				fleshController = controller;
				// 候補リストから取り出す（ポインタを取り出すようなものなので）
				nomineeFleshControllerList.RemoveAt(count);
				break;
			}
			count++;
		}
		
		// 見つからなかったら
		if ( fleshController == null ) {
			// 新規追加
			// InstantiateFlesh picks the prefab. A null result leaves nothing deployed for this
			// call.
			GameObject fleshObject = InstantiateFlesh(fleshType, position, rotation);
			
			// GetComponent runs only on a newly created object; a recycled controller already came
			// from the nominee list.
			if ( fleshObject != null ) {
				fleshController = fleshObject.GetComponent<FleshController>();
			}
		}
		
		// 肉設定
		if ( fleshController != null ) {
			fleshController.fleshType = fleshType;
			// Unlike the other Deploy calls, flesh also receives a movement direction and force
			// along with position and rotation.
			fleshController.Deploy(position,rotation, moveAngle, moveForce);
		}		
	}

	/// <summary>
	/// Reuses or creates an effect of the given type. It follows the same nominee-list pattern as
	/// the other deploy methods and adds per-type start-up for billboard animations.
	/// </summary>
	public override void DeployEffect(Global.EffectTypes effectType, Vector3 position, Quaternion rotation)
	{
		EffectController effectController = null;
		
		// 候補リストを取得
		System.Collections.Generic.List<EffectController> nomineeEffectControllerList = Global.nomineeEffectControllerList;
		// Index of the current element, kept in step with the foreach so RemoveAt removes the
		// matched effect; the break that follows prevents the enumerator from failing.
		int count = 0;
		foreach ( EffectController controller in nomineeEffectControllerList ) {
			
			// 同じタイプのものがあった場合
			if ( effectType == controller.effectType ) {
				// それを採用
				effectController = controller;
				// 候補リストから取り出す（ポインタを取り出すようなものなので）
				nomineeEffectControllerList.RemoveAt(count);
				break;
			}
			count++;
		}
		
		// 見つからなかったら
		if ( effectController == null ) {
			// 新規追加
			GameObject effectObject = null;
			
			switch ( effectType ) {
				case Global.EffectTypes.NukeExplosion: // 核爆発
					effectObject = Instantiate(nukeExplosionPrefab, position, rotation) as GameObject;
					break;
				case Global.EffectTypes.BulletSpark: // 銃弾火花
					effectObject = Instantiate(bulletSparkEffectPrefab, position, rotation) as GameObject;
					break;
				case Global.EffectTypes.Burst: // 爆風
					effectObject = Instantiate(burstEffectPrefab, position, rotation) as GameObject;
					break;
				case Global.EffectTypes.RocketLauncherShot: // ロケランショット
					effectObject = Instantiate(rocketLauncherShotEffectPrefab, position, rotation) as GameObject;
					break;
				case Global.EffectTypes.BloodSplat: // 血飛沫
					effectObject = Instantiate(bloodSplatEffectPrefab, position, rotation) as GameObject;
					break;
				case Global.EffectTypes.BloodGround: // 血たまり
					effectObject = Instantiate(bloodGroundEffectPrefab, position, rotation) as GameObject;
					break;
				case Global.EffectTypes.GroundExplosionSmall: // 小地面爆発
					effectObject = Instantiate(groundExplosionSmallEffectPrefab, position, rotation) as GameObject;
					// StartAnim is called only on freshly instantiated billboard effects; a
					// billboard effect reused from the nominee list does not get this call here.
					effectObject.GetComponent<BillboardEffect>().StartAnim();
					break;
				case Global.EffectTypes.RocketGroundExplosion: // ロケット用地面爆発
					effectObject = Instantiate(rocketGroundExplosionEffectPrefab, position, rotation) as GameObject;
					effectObject.GetComponent<BillboardEffect>().StartAnim();
					break;
				case Global.EffectTypes.TntGroundExplosion: // TNT用地面爆発
					effectObject = Instantiate(tntGroundExplosionEffectPrefab, position, rotation) as GameObject;
					effectObject.GetComponent<BillboardEffect>().StartAnim();
					break;
				case Global.EffectTypes.BarrelExplosion: // ドラム缶爆発
					effectObject = Instantiate(barrelExplosionEffectPrefab, position, rotation) as GameObject;
					effectObject.GetComponent<BillboardEffect>().StartAnim();
					break;
				case Global.EffectTypes.GroundBulletSpatter: // 地面エフェクト
					effectObject = Instantiate(groundBulletSpatterEffectPrefab, position, rotation) as GameObject;
					break;
				case Global.EffectTypes.WizardDieFlame: // 魔法使い死亡地面エフェクト
					effectObject = Instantiate(wizardDieFlameEffectPrefab, position, rotation) as GameObject;
					break;


				case Global.EffectTypes.ExplosionSmall: // 小爆発
					effectObject = Instantiate(explosionSmallEffectPrefab, position, rotation) as GameObject;
					effectObject.GetComponent<BillboardEffect>().StartAnim();
					break;
				case Global.EffectTypes.GrenadeExplosion: // 手榴弾用爆発
					effectObject = Instantiate(grenadeExplosionEffectPrefab, position, rotation) as GameObject;
					effectObject.GetComponent<BillboardEffect>().StartAnim();
					break;
				case Global.EffectTypes.RocketExplosion: // ロケットランチャー用爆発
					effectObject = Instantiate(rocketExplosionEffectPrefab, position, rotation) as GameObject;
					effectObject.GetComponent<BillboardEffect>().StartAnim();
					break;

				case Global.EffectTypes.FlashBang: // フラバン用爆発
					// The result is not stored, so effectObject stays null and the flash-bang
					// object gets no effect type or Deploy call from this method.
					Instantiate(flashBangEffectPrefab, position, rotation);
					break;

				case Global.EffectTypes.GrenadeLauncherShotSmoke: // グレランショット煙
					effectObject = Instantiate(grenadeLauncherShotSmokeEffectPrefab, position, rotation) as GameObject;
					effectObject.GetComponent<BillboardEffect>().StartAnim();
					break;
				case Global.EffectTypes.RocketLauncherShotSmoke: // ロケランショット煙
					effectObject = Instantiate(rocketLauncherShotSmokeEffectPrefab, position, rotation) as GameObject;
					effectObject.GetComponent<BillboardEffect>().StartAnim();
					break;
				case Global.EffectTypes.ExplosionParticle: // 爆裂爆発パーティクル
					effectObject = Instantiate(explosionParticlePrefab, position, rotation) as GameObject;
					break;
				case Global.EffectTypes.GroundExplosionParticle: // 地面に対しての爆発
					effectObject = Instantiate(groundExplosionParticlePrefab, position, rotation) as GameObject;
					break;
				
				// Nothing is created for this type, so unless a parked instance was found, the
				// call has no effect.
				case Global.EffectTypes.TargetBoardPieces:
					// 未実装
					break;
					
				case Global.EffectTypes.TargetBoardSpatter:// ターゲットボードが破壊された時に飛び散る円盤状の破片
					effectObject = Instantiate(targetBoardSpatterParticlePrefab, position, rotation) as GameObject;
					break;
				case Global.EffectTypes.WallSpatter:// ターゲットボードが貫通した時に飛び散る木の破片
					effectObject = Instantiate(wallSpatterParticlePrefab, position, rotation) as GameObject;
					break;
				case Global.EffectTypes.WizardDieParticle:// 魔法使いが死亡した時に飛び散る破片
					effectObject = Instantiate(wizardDieParticleEffectPrefab, position, rotation) as GameObject;
					break;
				case Global.EffectTypes.DustOneShotParticle:// 土の塊が飛び出すパーティクルエフェクト
					effectObject = Instantiate(dustOneShotParticleEffectPrefab, position, rotation) as GameObject;
					break;
				default:
					// なにもしない
					break;
			}
			
			// Each case that assigns effectObject leads here; an EffectController is looked up
			// only on newly created objects.
			if ( effectObject != null ) {
				effectController = effectObject.GetComponent<EffectController>();
			}
		}
		
		// エフェクト設定
		if ( effectController != null ) {
			effectController.effectType = effectType;
			effectController.Deploy(position,rotation);
		}				

	}

	/// <summary>
	/// カメラを揺らします
	/// </summary>
	/// <param name="shakeType">カメラを揺らすタイプ</param>
	public override void ShakeCamera(Global.ShakeTypes shakeType)
	{
		// The current weapon detail value is split by helper methods into a weapon type and a
		// level.
		int weaponDetail = (int) Global.currentWeaponDetail;
		int weaponType   = getWeaponTypeFromDetail(weaponDetail);
		int weaponLevel  = getWeaponLevelFromDetail(weaponDetail);

		// SMGは発射時揺れない様に
		if ( weaponType == (int)Global.WeaponTypes.SubMachineGun ) {
			// Returning before iTween.Stop means a shake already in progress keeps running while
			// the sub-machine gun is selected.
			return;
		}
		// Stopping the running tween keeps shakes from stacking. The camera is then snapped back
		// to the gun camera so each new shake starts from the aim pose and not from a spot left by
		// an earlier shake.
		iTween.Stop(mainCamera.gameObject);

		// 狙っている方向に向き直す
		mainCamera.transform.position = gunCameraTransform.position;
		// Position and rotation are both reset, so a shake type with no case below still snaps the
		// camera back onto the aim.
		mainCamera.transform.rotation = gunCameraTransform.rotation;

		switch ( shakeType ) {
			case Global.ShakeTypes.Small: // 小
				// Small shakes along z by 1.5 units for 0.2 seconds.
				iTween.ShakePosition(mainCamera.gameObject, iTween.Hash("z", 1.5f, "time", 0.2f));
				break;
			case Global.ShakeTypes.Big: // 大
				// Big shakes along z by 2 units for 0.3 seconds, larger and longer than Small.
				iTween.ShakePosition(mainCamera.gameObject, iTween.Hash("z", 2, "time", 0.3f));
				break;
			
			// Types without a case get the reset to the gun camera above but no shake.
			default:
				// なにもしない
				break;
		}

	}

}
