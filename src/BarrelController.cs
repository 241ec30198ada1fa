using UnityEngine;

/// <summary>
/// An explosive barrel standing on the field: shot, it blows up and hurts the enemies beside it.
/// </summary>
public class BarrelController : MonoBehaviour {
	public float blastRadius = 15f;
	public float damage = 300f;

	public void Deploy(Vector3 position, Quaternion rotation) {
		transform.position = position;
		transform.rotation = rotation;
		gameObject.SetActiveRecursively(true);
		Global.barrelControllerList.Add(this);
	}

	public void Explode() {
		Global.barrelControllerList.Remove(this);
		int kills = UnitController.DamageEnemiesInRadius(transform.position, blastRadius, damage, false);
		if (kills > 1) {
			Global.sceneController.ShowOneShotMultiHitMessage(kills);
		}
		Global.sceneController.DeployEffect(Global.EffectTypes.BarrelExplosion, transform.position, Quaternion.identity);
		Global.sceneController.ShakeCamera(Global.ShakeTypes.Big);
		gameObject.SetActiveRecursively(false);
	}
}
