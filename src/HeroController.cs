using UnityEngine;

/// <summary>
/// The player's gunner. The battle places it and sets its camera limits; swipes turn its aim within
/// them, and each trigger pull fires one shot of the current weapon detail along the aim.
/// </summary>
public class HeroController : MonoBehaviour {
	private const float AimDegreesPerPixel = 0.1f;
	private const float FastSwipeRate = 2f;
	private const float HeadRadius = 1f, BodyRadius = 2f, HeadHeight = 4f, BodyHeight = 2f, TargetRadius = 2f;

	public float cameraLeftLimitAngle;
	public float cameraRightLimitAngle;
	public float cameraUpLimitAngle;
	public float cameraDownLimitAngle;

	protected bool isPlaying;
	protected float aimYaw, aimPitch;
	protected Quaternion baseRotation = Quaternion.identity;

	protected BattleSceneController Battle {
		get { return (BattleSceneController)Global.sceneController; }
	}

	/// <summary>
	/// The aim starts from where the battle has turned the hero.
	/// </summary>
	public void Ready() {
		baseRotation = transform.rotation;
		aimYaw = 0f;
		aimPitch = 0f;
	}

	public void StartPlay() {
		isPlaying = true;
	}

	public void StopPlay() {
		isPlaying = false;
	}

	/// <summary>
	/// Right and up swipes turn the aim right and up, by the swipe sensitivity, twice as far for a
	/// fast swipe, never past the camera limit angles.
	/// </summary>
	public void MoveAimPoint(Vector2 delta, bool isFast) {
		if (!isPlaying) {
			return;
		}
		float rate = AimDegreesPerPixel * Global.swipeRateSensitivity * (isFast ? FastSwipeRate : 1f);
		aimYaw = Mathf.Clamp(aimYaw + delta.x * rate, -cameraLeftLimitAngle, cameraRightLimitAngle);
		aimPitch = Mathf.Clamp(aimPitch - delta.y * rate, -cameraUpLimitAngle, cameraDownLimitAngle);
		transform.rotation = baseRotation * Quaternion.Euler(new Vector3(aimPitch, aimYaw, 0f));
	}

	public void OnTriggerPulled() {
		if (!isPlaying) {
			return;
		}
		if (Global.remainWeaponAmmoCount <= 0) {
			Battle.ShowNoAmmoText();
			return;
		}

		int weaponDetailIdx = (int)Global.currentWeaponDetail;
		int weaponType = Battle.getWeaponTypeFromDetail(weaponDetailIdx);
		int weaponLevel = Battle.getWeaponLevelFromDetail(weaponDetailIdx);
		Global.remainWeaponAmmoCount--;
		Global.haveWeaponDetailAmmoCounts[weaponDetailIdx]--;
		Global.sceneController.ShakeCamera(Global.ShakeTypes.Small);

		Vector3 muzzle = transform.position + transform.forward * 2f;
		if (weaponType == (int)Global.WeaponTypes.GrenadeLauncher) {
			Global.sceneController.DeployWarhead(Global.WarheadTypes.GrenadeWarhead, Global.CampTypes.Player, muzzle, transform.rotation);
			Global.sceneController.DeployEffect(Global.EffectTypes.GrenadeLauncherShotSmoke, muzzle, transform.rotation);
		} else if (weaponType == (int)Global.WeaponTypes.RocketLauncher) {
			Global.sceneController.DeployWarhead(Global.WarheadTypes.RocketLauncherWarhead, Global.CampTypes.Player, muzzle, transform.rotation);
			Global.sceneController.DeployEffect(Global.EffectTypes.RocketLauncherShotSmoke, muzzle, transform.rotation);
		} else {
			Shoot(Global.weaponDamages[weaponType, weaponLevel]);
		}

		Battle.RefreshWeaponAmmoCounts();
	}

	/// <summary>
	/// The nearest thing on the aim line takes the shot: an enemy (a head hit is critical and does
	/// double damage), a barrel, a coin, a clay or a target board.
	/// </summary>
	protected void Shoot(float damage) {
		Vector3 origin = transform.position;
		Vector3 direction = transform.forward;
		float nearest = float.MaxValue;
		Component target = null;
		bool isHeadShot = false;

		foreach (UnitController unit in Global.enemyUnitControllerList) {
			float head = RayDistance(origin, direction, unit.transform.position + new Vector3(0f, HeadHeight, 0f), HeadRadius);
			float body = RayDistance(origin, direction, unit.transform.position + new Vector3(0f, BodyHeight, 0f), BodyRadius);
			float distance = Mathf.Min(head, body);
			if (distance < nearest) {
				nearest = distance;
				target = unit;
				isHeadShot = head <= body;
			}
		}
		foreach (Component other in OtherTargets()) {
			float distance = RayDistance(origin, direction, other.transform.position, TargetRadius);
			if (distance < nearest) {
				nearest = distance;
				target = other;
				isHeadShot = false;
			}
		}

		if (target == null) {
			if (direction.y < 0f) {
				Vector3 ground = origin + direction * (origin.y / -direction.y);
				Global.sceneController.DeployEffect(Global.EffectTypes.GroundBulletSpatter, ground, Quaternion.identity);
			}
			return;
		}

		Global.sceneController.DeployEffect(Global.EffectTypes.BulletSpark, origin + direction * nearest, Quaternion.identity);
		if (target is UnitController) {
			if (isHeadShot) {
				damage *= 2f;
				Global.sceneController.OnEnemyCriticalHitted();
				Global.totalHeadShotCount++;
				PlayerPrefs.SetInt("total_head_shot_count", Global.totalHeadShotCount);
				UnitController.CheckTotalAchievements(Global.totalHeadShotCount, Global.AchievementTypes.TotalHeadShot100, Global.AchievementTypes.TotalHeadShot5000);
			}
			((UnitController)target).TakeDamage(damage);
		} else if (target is BarrelController) {
			((BarrelController)target).Explode();
		} else if (target is ItemController) {
			((ItemController)target).PickUp();
		} else if (target is FlyingTargetController) {
			((FlyingTargetController)target).Break();
		} else {
			((TargetBoardController)target).Hit();
		}
	}

	protected static System.Collections.Generic.IEnumerable<Component> OtherTargets() {
		foreach (BarrelController barrel in Global.barrelControllerList) {
			yield return barrel;
		}
		foreach (ItemController item in Global.itemControllerList) {
			yield return item;
		}
		foreach (FlyingTargetController flyingTarget in Global.flyingTargetControllerList) {
			yield return flyingTarget;
		}
		foreach (TargetBoardController targetBoard in Global.targetBoardControllerList) {
			yield return targetBoard;
		}
	}

	/// <summary>
	/// How far along the aim line a sphere is first met, or float.MaxValue when the line misses it.
	/// </summary>
	protected static float RayDistance(Vector3 origin, Vector3 direction, Vector3 center, float radius) {
		Vector3 toCenter = center - origin;
		float along = Vector3.Dot(toCenter, direction);
		float miss = (toCenter - direction * along).magnitude;
		if (along < 0f || miss > radius) {
			return float.MaxValue;
		}
		return along - (float)System.Math.Sqrt(radius * radius - miss * miss);
	}

	public void ReloadAmmo() {
		int weaponDetailIdx = (int)Global.currentWeaponDetail;
		Global.remainWeaponAmmoCount = Mathf.Min(MagazineSize(weaponDetailIdx), Global.haveWeaponDetailAmmoCounts[weaponDetailIdx]);
		Battle.ShowReloadText();
		Battle.RefreshWeaponAmmoCounts();
	}

	/// <summary>
	/// The new weapon detail starts with a full magazine, or what is left of its stock.
	/// </summary>
	public void ChangeWeapon() {
		int weaponDetailIdx = (int)Global.currentWeaponDetail;
		Global.remainWeaponAmmoCount = Mathf.Min(MagazineSize(weaponDetailIdx), Global.haveWeaponDetailAmmoCounts[weaponDetailIdx]);
		Battle.RefreshWeaponAmmoCounts();
	}

	protected int MagazineSize(int weaponDetailIdx) {
		return Global.weaponMaxAmmoCountInMagazines[Battle.getWeaponTypeFromDetail(weaponDetailIdx), Battle.getWeaponLevelFromDetail(weaponDetailIdx)];
	}
}
