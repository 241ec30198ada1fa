/*
 * Waits one frame, plays the intro movie full screen on black with touch to skip, then loads
 * TitleScene.
 */
using UnityEngine;
using System.Collections;

public class IntroSceneController : SceneController {
	protected override void Awake() {
		base.Awake();
	}

	protected override IEnumerator Start() {
		base.Start();

		yield return null;
		Handheld.PlayFullScreenMovie("WatchTower.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
		yield return new WaitForEndOfFrame();
		Application.LoadLevel("TitleScene");
	}
}
