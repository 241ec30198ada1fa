/*
 * Shot yaws this transform and pitches the head locally. It then has the SceneController, found by
 * tag in Start, deploy the target at the head's resulting position and rotation.
 */
using UnityEngine;

public class FlyingTargetShooterController : MonoBehaviour {
	public Transform headTransform;
	
	protected Transform thisTransform;
	protected SceneController sceneController;

	void Start () {
		thisTransform = base.transform;
		sceneController = GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>();
	}
	
	public void Shot(Global.FlyingTargetTypes targetType, Vector3 angle) {
		thisTransform.rotation = Quaternion.Euler(new Vector3(0f, angle.y, 0.0f));
		headTransform.localRotation = Quaternion.Euler(new Vector3(angle.x, 0f, 0.0f));
		
		sceneController.DeployFlyingTarget(targetType, headTransform.position, headTransform.rotation);
	}
}
