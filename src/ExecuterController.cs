using System.Collections;
using UnityEngine;

/// <summary>
/// An air strike or flare call, made by instantiating a support or star-shell executer prefab: it
/// sends warheadCount warheads of its type, one every interval seconds, and goes. Bombs fall on the
/// enemies (or anywhere on the field when there are none); the block buster falls from the nuke
/// deploy point and the star shell rises from its base point.
/// </summary>
public class ExecuterController : MonoBehaviour {
	public Global.CampTypes campType;
	public Global.WarheadTypes warheadType;
	public int warheadCount = 1;
	public float interval = 0.3f;

	IEnumerator Start() {
		for (int idx = 0; idx < warheadCount; idx++) {
			Global.sceneController.DeployWarhead(warheadType, campType, DropPosition(), DropRotation());
			yield return new WaitForSeconds(interval);
		}
		Destroy(gameObject);
	}

	protected Vector3 DropPosition() {
		switch (warheadType) {
			case Global.WarheadTypes.NukeWarhead:
				return Global.nukeDeployPointTransform.position;
			case Global.WarheadTypes.StarShellWarhead:
				return Global.starShellDeployBasePosition;
		}
		Vector3 target = new Vector3(Random.Range(Global.stageOutLeftPositionX, Global.frontLinePositionX), 0f,
			Random.Range(Global.stageOutBackwardPositionZ, Global.stageOutForwardPositionZ));
		if (Global.enemyUnitControllerList.Count > 0) {
			target = Global.enemyUnitControllerList[Random.Range(0, Global.enemyUnitControllerList.Count)].transform.position;
		}
		return new Vector3(target.x, Global.stageOutUpperPositionY, target.z);
	}

	protected Quaternion DropRotation() {
		return Quaternion.Euler(new Vector3(warheadType == Global.WarheadTypes.StarShellWarhead ? -90f : 90f, 0f, 0f));
	}
}
