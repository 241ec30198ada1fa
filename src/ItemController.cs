using UnityEngine;

/// <summary>
/// A dropped item (a coin): it falls to the ground and is picked up when the hero shoots it.
/// </summary>
public class ItemController : MonoBehaviour {
	private const float FallSpeed = 10f;

	public Global.ItemTypes itemType;

	public void Deploy(Vector3 position, Quaternion rotation) {
		transform.position = position;
		transform.rotation = rotation;
		gameObject.SetActiveRecursively(true);
		Global.itemControllerList.Add(this);
	}

	void Update() {
		if (transform.position.y > 0f) {
			transform.position += new Vector3(0f, -Mathf.Min(FallSpeed * Time.deltaTime, transform.position.y), 0f);
		}
	}

	public void PickUp() {
		Global.itemControllerList.Remove(this);
		Global.sceneController.OnItemGet(itemType);
		gameObject.SetActiveRecursively(false);
		Global.nomineeItemControllerList.Add(this);
	}
}
