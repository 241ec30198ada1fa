using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// InitializeScene用.
/// </summary>
public class InitializeSceneController : SceneController {
	/// <summary>
	/// 開始処理
	/// </summary>
	protected override void Awake() {
		base.Awake();

		// Set once here, before any other scene loads, so later scenes start at 1136x640
		// full-screen landscape.
		Screen.SetResolution(1136, 640, true);
	}

	/// <summary>
	/// コルーチン開始処理
	/// </summary>
	protected override IEnumerator Start() {
		//ManagersGameObjectが必要かどうか、物理デバイス上では確定できないため、
		//前提条件を満たすLoadingSceneへ遷移させるための暫定シーンとして処理する。
		Application.LoadLevel("LoadingScene");

		// The yield keeps Start a coroutine as the base signature requires.
		yield return null;
	}
}
