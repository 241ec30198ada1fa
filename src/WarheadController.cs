using UnityEngine;

/// <summary>
/// A shell, bomb or flare. Deploy launches it along its rotation: grenades arc, rockets fly straight,
/// bombs and the block buster fall. It explodes on the ground or at an enemy: enemies in its radius
/// take its damage (an enemy warhead hits the base instead), with its effect and a camera shake. The
/// star shell lights the night field for its time instead. Then it goes back into the reuse list.
/// </summary>
public class WarheadController : MonoBehaviour {
	private const float Gravity = 30f, EnemyHitRadius = 3f, MaxFlightTime = 5f;

	public Global.WarheadTypes warheadType;
	public Global.CampTypes campType;

	// Per warhead type, in the order of Global.WarheadTypes.
	private static readonly float[] speeds = { 60f, 90f, 60f, 40f, 40f, 10f, 40f, 30f };
	private static readonly float[] damages = { 120f, 300f, 300f, 5000f, 10f, 0f, 8f, 30f };
	private static readonly float[] radiuses = { 8f, 10f, 16f, 1000f, 5f, 0f, 5f, 8f };
	private static readonly Global.EffectTypes[] effects = {
		Global.EffectTypes.GrenadeExplosion, Global.EffectTypes.RocketExplosion, Global.EffectTypes.ExplosionSmall, Global.EffectTypes.NukeExplosion,
		Global.EffectTypes.ExplosionSmall, Global.EffectTypes.FlashBang, Global.EffectTypes.ExplosionSmall, Global.EffectTypes.ExplosionSmall
	};

	protected Vector3 velocity;
	protected float flightTime;

	public void Deploy(Vector3 position, Quaternion rotation) {
		transform.position = position;
		transform.rotation = rotation;
		gameObject.SetActiveRecursively(true);
		velocity = rotation * new Vector3(0f, 0f, speeds[(int)warheadType]);
		flightTime = 0f;

		if (warheadType == Global.WarheadTypes.StarShellWarhead) {
			Global.isStarShellExist = true;
			((BattleSceneController)Global.sceneController).ChangeMaterialColorType(Global.MaterialColorTypes.NightStarShell);
		}
	}

	void Update() {
		flightTime += Time.deltaTime;
		if (warheadType == Global.WarheadTypes.StarShellWarhead) {
			transform.position += velocity * Time.deltaTime;
			if (flightTime >= Global.starShellLightTime) {
				Global.isStarShellExist = false;
				((BattleSceneController)Global.sceneController).ChangeMaterialColorType(Global.haveAssistances[1] ? Global.MaterialColorTypes.NightVision : Global.MaterialColorTypes.Night);
				WorkOut();
			}
			return;
		}

		if (warheadType == Global.WarheadTypes.GrenadeWarhead) {
			velocity += new Vector3(0f, -Gravity * Time.deltaTime, 0f);
		}
		transform.position += velocity * Time.deltaTime;
		if (transform.position.y <= 0f || flightTime >= MaxFlightTime || (campType == Global.CampTypes.Player && NearEnemy())) {
			Explode();
		}
	}

	protected bool NearEnemy() {
		foreach (UnitController unit in Global.enemyUnitControllerList) {
			if (Vector3.Distance(unit.transform.position + new Vector3(0f, 2f, 0f), transform.position) <= EnemyHitRadius) {
				return true;
			}
		}
		return false;
	}

	protected void Explode() {
		Vector3 position = new Vector3(transform.position.x, Mathf.Max(transform.position.y, 0f), transform.position.z);
		if (campType == Global.CampTypes.Enemy) {
			Global.sceneController.OnDamaged(damages[(int)warheadType]);
		} else {
			int kills = UnitController.DamageEnemiesInRadius(position, radiuses[(int)warheadType], damages[(int)warheadType], false);
			if (kills > 1) {
				Global.sceneController.ShowOneShotMultiHitMessage(kills);
			}
		}
		if (warheadType == Global.WarheadTypes.NukeWarhead) {
			Global.sceneController.OnShowNukeFlash();
		}
		Global.sceneController.DeployEffect(effects[(int)warheadType], position, Quaternion.identity);
		bool isBig = warheadType == Global.WarheadTypes.BombingWarhead || warheadType == Global.WarheadTypes.NukeWarhead;
		Global.sceneController.ShakeCamera(isBig ? Global.ShakeTypes.Big : Global.ShakeTypes.Small);
		WorkOut();
	}

	protected void WorkOut() {
		gameObject.SetActiveRecursively(false);
		Global.nomineeWarheadControllerList.Add(this);
	}
}
