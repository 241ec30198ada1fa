using UnityEngine;

/// <summary>
/// A one-shot visual effect (particles, blood, explosions). DeployEffect takes it from the reuse list
/// or makes it; it plays for lifeTime seconds and then goes back into the reuse list.
/// BillboardEffect builds on it for sprite-sheet effects.
/// </summary>
public class EffectController : MonoBehaviour {
	public enum EntityType {
		SPRITE,
		PARTICLE
	}

	public Global.EffectTypes effectType;
	public EntityType entityType;
	public float lifeTime = 1f;
	protected Transform thisTransform;
	protected GameObject thisGameObject;
	protected float remainLifeTime;

	protected virtual void Awake() {
		thisTransform = transform;
		thisGameObject = gameObject;
	}

	public virtual void Deploy(Vector3 position, Quaternion rotation) {
		thisTransform.position = position;
		thisTransform.rotation = rotation;
		thisGameObject.SetActiveRecursively(true);
		remainLifeTime = lifeTime;
	}

	void Update() {
		remainLifeTime -= Time.deltaTime;
		if (remainLifeTime <= 0f) {
			thisGameObject.SetActiveRecursively(false);
			Global.nomineeEffectControllerList.Add(this);
		}
	}
}
