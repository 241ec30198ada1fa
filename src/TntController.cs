using UnityEngine;

/// <summary>
/// A placed TNT: it joins the TNT list when deployed and leaves it when the TNT button sets it off.
/// </summary>
public class TntController : TrapController {
	public override void Deploy(Vector3 position, Quaternion rotation) {
		base.Deploy(position, rotation);
		Global.tntControllerList.Add(this);
	}

	protected override void Explode() {
		base.Explode();
		Global.tntControllerList.Remove(this);
	}
}
