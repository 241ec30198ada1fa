using UnityEngine;

/// <summary>
/// A clay of the trap-shooting stage: launched from a shooter's head along its rotation, it flies and
/// falls. Shot by the hero it breaks and leaves a result mark; on the ground it counts as missed.
/// Either way it leaves the flying-target list for the reuse list.
/// </summary>
public class FlyingTargetController : MonoBehaviour {
	private const float LaunchSpeed = 40f, Gravity = 15f;

	public Global.FlyingTargetTypes targetType;
	protected Vector3 velocity;

	public void Deploy(Vector3 position, Quaternion rotation) {
		transform.position = position;
		transform.rotation = rotation;
		gameObject.SetActiveRecursively(true);
		velocity = rotation * new Vector3(0f, 0f, LaunchSpeed);
		Global.flyingTargetControllerList.Add(this);
	}

	void Update() {
		velocity += new Vector3(0f, -Gravity * Time.deltaTime, 0f);
		transform.position += velocity * Time.deltaTime;
		if (transform.position.y <= 0f) {
			Global.sceneController.OnFlyingTargetMissed();
			WorkOut();
		}
	}

	public void Break() {
		Global.sceneController.OnFlyingTargetHitted(targetType);
		Instantiate(((BattleSceneController)Global.sceneController).clayResultMarkPrefab, transform.position, Quaternion.identity);
		WorkOut();
	}

	protected void WorkOut() {
		Global.flyingTargetControllerList.Remove(this);
		gameObject.SetActiveRecursively(false);
		Global.nomineeFlyingTargetControllerList.Add(this);
	}
}
