using UnityEngine;

/// <summary>
/// A board of the shooting range: it stands up at its point and joins the board list. Once doMove is
/// set it acts: OneWay slides by moveAmount over actionTime, UpAndDown rises and sinks over
/// actionTime, ComeAndGo slides by moveAmount and back loopCount times, each over actionTime. Shot, it
/// reports its type and falls; at the end of its action, or when it has fallen, it leaves the list
/// for the reuse list.
/// </summary>
public class TargetBoardController : MonoBehaviour {
	private const float RiseHeight = 3f, FallTime = 0.5f;

	public Global.TargetBoardTypes targetBoardType;
	public Global.TargetBoardActionTypes actionType;
	public float moveAmount;
	public float actionTime;
	public int loopCount;
	public bool doMove;

	protected Vector3 startPosition;
	protected float elapsedTime;
	protected bool isHitted;

	public void Deploy(Vector3 position, Quaternion rotation) {
		transform.position = position;
		transform.rotation = rotation;
		gameObject.SetActiveRecursively(true);
		startPosition = position;
		elapsedTime = 0f;
		doMove = false;
		isHitted = false;
		Global.targetBoardControllerList.Add(this);
	}

	void Update() {
		if (isHitted) {
			elapsedTime += Time.deltaTime;
			transform.rotation = Quaternion.Euler(new Vector3(-90f * Mathf.Clamp01(elapsedTime / FallTime), 0f, 0f));
			if (elapsedTime >= FallTime) {
				WorkOut();
			}
			return;
		}
		if (!doMove) {
			return;
		}

		elapsedTime += Time.deltaTime;
		float duration = actionType == Global.TargetBoardActionTypes.ComeAndGo ? actionTime * loopCount : actionTime;
		float t = Mathf.Clamp01(elapsedTime / duration);
		switch (actionType) {
			case Global.TargetBoardActionTypes.OneWay:
				transform.position = startPosition + new Vector3(moveAmount * t, 0f, 0f);
				break;
			case Global.TargetBoardActionTypes.UpAndDown:
				transform.position = startPosition + new Vector3(0f, RiseHeight * (float)System.Math.Sin(System.Math.PI * t), 0f);
				break;
			case Global.TargetBoardActionTypes.ComeAndGo:
				float loop = t * loopCount;
				float swing = 1f - System.Math.Abs(1f - 2f * (loop - (int)loop));
				transform.position = startPosition + new Vector3(moveAmount * swing, 0f, 0f);
				break;
		}
		if (t >= 1f) {
			WorkOut();
		}
	}

	public void Hit() {
		if (isHitted) {
			return;
		}
		isHitted = true;
		elapsedTime = 0f;
		Global.sceneController.OnTargetBoardHitted(targetBoardType);
		Global.sceneController.DeployEffect(Global.EffectTypes.TargetBoardSpatter, transform.position, Quaternion.identity);
	}

	protected void WorkOut() {
		Global.targetBoardControllerList.Remove(this);
		gameObject.SetActiveRecursively(false);
		Global.nomineeTargetBoardControllerList.Add(this);
	}
}
