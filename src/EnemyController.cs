using UnityEngine;

/// <summary>
/// An enemy unit: it walks along +x towards the front line at its speed, and once its front spot
/// reaches the line it attacks the base every second.
/// </summary>
public class EnemyController : UnitController {
	private const float AttackInterval = 1f;

	public Transform frontSpot;
	protected float remainAttackTime;

	public Transform thisTransform { get; private set; }

	protected override void Awake() {
		base.Awake();
		thisTransform = transform;
	}

	public override void Deploy(Vector3 position, Quaternion rotation) {
		base.Deploy(position, rotation);
		remainAttackTime = 0f;
	}

	void Update() {
		if (frontSpot.position.x < Global.frontLinePositionX) {
			float speed = Global.unitSpeedRatings[(int)unitType] * DifficultyRate(1f, 1f, 1.1f);
			thisTransform.position += new Vector3(speed * Time.deltaTime, 0f, 0f);
			return;
		}

		remainAttackTime -= Time.deltaTime;
		if (remainAttackTime <= 0f) {
			remainAttackTime = AttackInterval;
			Global.sceneController.OnDamaged(Global.unitAttackRatings[(int)unitType]);
		}
	}
}
