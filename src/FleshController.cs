using UnityEngine;

/// <summary>
/// A piece thrown from a killed unit: it flies along its angle with its force, falls, lies on the
/// ground for a while and goes back into the reuse list.
/// </summary>
public class FleshController : MonoBehaviour {
	private const float Gravity = 30f;

	public Global.FleshTypes fleshType;
	public float lifeTime = 3f;
	protected Vector3 velocity;
	protected float remainLifeTime;

	public void Deploy(Vector3 position, Quaternion rotation, Vector3 moveAngle, float moveForce) {
		transform.position = position;
		transform.rotation = rotation;
		gameObject.SetActiveRecursively(true);
		velocity = moveAngle.normalized * moveForce;
		remainLifeTime = lifeTime;
	}

	void Update() {
		remainLifeTime -= Time.deltaTime;
		if (remainLifeTime <= 0f) {
			WorkOut();
			return;
		}
		if (transform.position.y > 0f || velocity.y > 0f) {
			velocity += new Vector3(0f, -Gravity * Time.deltaTime, 0f);
			Vector3 next = transform.position + velocity * Time.deltaTime;
			transform.position = new Vector3(next.x, Mathf.Max(next.y, 0f), next.z);
		}
	}

	public void WorkOut() {
		gameObject.SetActiveRecursively(false);
		Global.nomineeFleshControllerList.Add(this);
	}
}
