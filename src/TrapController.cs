using UnityEngine;

/// <summary>
/// A trap of the field. A mine (the mine field the trap phase lays) joins the mine list when it
/// starts, senses an enemy walking onto it and goes off; a TNT waits for the TNT button. Going off
/// hurts every enemy in the blast radius with the trap's damage rating.
/// </summary>
public class TrapController : MonoBehaviour {
	public Global.TrapTypes trapType;
	public Global.CampTypes campType;
	public float senseRadius = 10f;
	public float blastRadius = 15f;
	protected bool isTriggered;

	void Start() {
		if (trapType == Global.TrapTypes.Mine) {
			Global.mineFieldControllerList.Add(this);
		}
	}

	public virtual void Deploy(Vector3 position, Quaternion rotation) {
		transform.position = position;
		transform.rotation = rotation;
		gameObject.SetActiveRecursively(true);
	}

	/// <summary>
	/// The blast waits for the next frame, so that the caller may be walking the trap list.
	/// </summary>
	public virtual void OnTriggered() {
		isTriggered = true;
	}

	void Update() {
		if (trapType == Global.TrapTypes.Mine && !isTriggered) {
			foreach (UnitController unit in Global.enemyUnitControllerList) {
				Vector3 offset = unit.transform.position - transform.position;
				if (unit.transform.position.y < 5f && new Vector3(offset.x, 0f, offset.z).magnitude <= senseRadius) {
					Global.sceneController.ShowLandmineDetectedMessage();
					OnTriggered();
					break;
				}
			}
		}
		if (isTriggered) {
			Explode();
		}
	}

	protected virtual void Explode() {
		int kills = UnitController.DamageEnemiesInRadius(transform.position, blastRadius, Global.trapDamageRatings[(int)trapType], trapType == Global.TrapTypes.Mine);
		if (kills > 1) {
			Global.sceneController.ShowOneShotMultiHitMessage(kills);
		}
		Global.sceneController.DeployEffect(trapType == Global.TrapTypes.Tnt ? Global.EffectTypes.TntGroundExplosion : Global.EffectTypes.GroundExplosionSmall,
			transform.position, Quaternion.identity);
		Global.mineFieldControllerList.Remove(this);
		gameObject.SetActiveRecursively(false);
	}
}
