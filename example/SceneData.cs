using UnityEngine;

/// <summary>
/// What the scene files and prefabs would hold beyond blank placeholders: array lengths other than
/// the default, tagged markers and the points the battle geometry needs, and which script a prefab
/// or a Resources path carries when the code asks for a base class.
/// </summary>
public static class SceneData {
	/// <summary>Called when a scene loads, before its blank fields are wired.</summary>
	public static void Setup(string scene, MonoBehaviour controller) {
		if (scene == "TitleScene") {
			// The about picture and the more-games button start hidden.
			TitleSceneController title = (TitleSceneController)controller;
			title.gAboutGamePic = new GameObject("gAboutGamePic");
			title.gAboutGamePic.SetActive(false);
			title.buttonMoreGame = (UIButton)Engine.AddToScene(typeof(UIButton));
			title.buttonMoreGame.gameObject.SetActive(false);
		}
		if (scene != "BattleScene") return;
		BattleSceneController battle = (BattleSceneController)controller;
		battle.enemyButtons = new UIStateToggleBtn[10];
		battle.tutorialArrows = new PackedSprite[7];
		battle.helpBattlePanels = new GameObject[3];
		battle.scoreTexts = new SpriteText[7];
		battle.scoreLabels = new SpriteText[7];
		battle.mainCamera = Camera.mainCamera;
		// The buy panels open only when a support runs out.
		battle.BuyBombPanel = new GameObject("BuyBombPanel");
		battle.BuyBombPanel.SetActive(false);
		battle.BuyNukePanel = new GameObject("BuyNukePanel");
		battle.BuyNukePanel.SetActive(false);

		Marker("FrontLinePoint", new Vector3(100, 0, 0));
		Marker("StageOutUpperPoint", new Vector3(0, 80, 0));
		Marker("StageOutBottomPoint", new Vector3(0, -10, 0));
		Marker("StageOutForwardPoint", new Vector3(0, 0, 60));
		Marker("StageOutBackwardPoint", new Vector3(0, 0, -60));
		Marker("StageOutLeftPoint", new Vector3(-200, 0, 0));
		Marker("StageOutRightPoint", new Vector3(200, 0, 0));
		Marker("StarShellDeployBasePoint", new Vector3(0, 5, 0));
		Marker("NukeDeployPoint", new Vector3(-30, 150, 0));

		// Enemies come from x = -150, across z -40..40, and walk along +x to the front line at x = 100.
		battle.frontLinePointTransform = Point(100, 0, 0);
		battle.unitSpawnForwardPointTransform = Point(-150, 0, 40, 90);
		battle.unitSpawnBackwardPointTransform = Point(-150, 0, -40, 90);
		battle.airCarrierSpawnPointTransform = Point(-150, 50, 0);
		battle.spiderSideSpawnTopPointTransform = Point(-150, 20, 45);
		battle.spiderSideSpawnBottomPointTransform = Point(-150, 2, 45);
		battle.heroBattlePointTransforms = new[] { Point(130, 6, -5), Point(130, 6, 5) };
		battle.heroTrapShootingPointTransform = Point(0, 2, -30);
		battle.heroShootingRangePointTransform = Point(0, 2, 0);
		battle.defaultLookAtPointTransform = Point(0, 0, 0);
		battle.miniMapLeftTopPointTransform = Point(-10, 10, 0);
		battle.miniMapRightBottomPointTransform = Point(10, 0, 0);
		battle.barrelAreaLeftBackwardPointTransoform = Point(-100, 0, -30);
		battle.barrelAreaRightForwardPointTransoform = Point(60, 0, 30);
		battle.minBaseHpPointTransform = Point(0, 0, 0);
		battle.maxBaseHpPointTransform = Point(10, 0, 0);

		// Clay shooters stand left and right in front of the trap-shooting point; boards stand in six
		// lines of five points ahead of the shooting-range point.
		battle.leftFlyingTargetShooters = new[] { Shooter(-25, 1, 0), Shooter(-25, 1, 10) };
		battle.rightFlyingTargetShooters = new[] { Shooter(25, 1, 0), Shooter(25, 1, 10) };
		battle.targetBoardLine00AppearPoints = Line(40);
		battle.targetBoardLine01AppearPoints = Line(50);
		battle.targetBoardLine02AppearPoints = Line(60);
		battle.targetBoardLine03AppearPoints = Line(70);
		battle.targetBoardLine04AppearPoints = Line(80);
		battle.targetBoardLine05AppearPoints = Line(90);
	}

	/// <summary>Called for each new placeholder: prefabs and Resources paths get the script they carry.</summary>
	public static void Placeholder(Component owner, string name, GameObject go) {
		if (owner is EnemyController && name == "frontSpot") {
			go.transform.localPosition = new Vector3(0, 0, 2);
		} else if (name.StartsWith("Units/")) {
			go.AddComponent<EnemyController>();
		} else if (name == "tntPrefab") {
			go.AddComponent<TntController>();
		} else if (name == "minePrefab" || name == "mineFieldPrefab") {
			go.AddComponent<TrapController>();
		} else if (name == "barrelPrefab") {
			go.AddComponent<BarrelController>();
		} else if (name == "coinItemPrefab") {
			go.AddComponent<ItemController>();
		} else if (name.EndsWith("WarheadPrefab")) {
			go.AddComponent<WarheadController>();
		} else if (name.EndsWith("TargetBoardPrefab")) {
			go.AddComponent<TargetBoardController>();
		} else if (name == "flyingTargetPrefab") {
			go.AddComponent<FlyingTargetController>();
		} else if (name.StartsWith("flesh")) {
			go.AddComponent<FleshController>().fleshType = (Global.FleshTypes)System.Enum.Parse(typeof(Global.FleshTypes), name.Substring(5).Replace("Prefab", ""));
		} else if (name == "supportExecuterPrefabs[0]") {
			Executer(go, Global.WarheadTypes.BombingWarhead, 6);
		} else if (name == "supportExecuterPrefabs[1]") {
			Executer(go, Global.WarheadTypes.NukeWarhead, 1);
		} else if (name == "starShellExecuterPrefab") {
			Executer(go, Global.WarheadTypes.StarShellWarhead, 1);
		} else if (System.Array.IndexOf(billboardEffectPrefabs, name) >= 0) {
			BillboardEffect effect = go.AddComponent<BillboardEffect>();
			effect.colCount = 4;
			effect.rowCount = 2;
			effect.fps = 16;
			effect.frameCount = 8;
			effect.isOneShot = true;
			effect.onAnimEnd = BillboardEffect.EndActions.WorkOut;
		}
	}

	static readonly string[] billboardEffectPrefabs = {
		"groundExplosionSmallEffectPrefab", "rocketGroundExplosionEffectPrefab", "tntGroundExplosionEffectPrefab", "barrelExplosionEffectPrefab",
		"explosionSmallEffectPrefab", "grenadeExplosionEffectPrefab", "rocketExplosionEffectPrefab",
		"grenadeLauncherShotSmokeEffectPrefab", "rocketLauncherShotSmokeEffectPrefab"
	};

	static void Executer(GameObject go, Global.WarheadTypes warheadType, int count) {
		ExecuterController executer = go.AddComponent<ExecuterController>();
		executer.warheadType = warheadType;
		executer.warheadCount = count;
	}

	static void Marker(string tag, Vector3 position) {
		GameObject marker = new GameObject(tag) { tag = tag };
		marker.transform.position = position;
	}

	static Transform Point(float x, float y, float z, float yaw = 0) {
		Transform point = new GameObject("Point").transform;
		point.position = new Vector3(x, y, z);
		point.rotation = Quaternion.Euler(new Vector3(0, yaw, 0));
		return point;
	}

	static FlyingTargetShooterController Shooter(float x, float y, float z) {
		FlyingTargetShooterController shooter = (FlyingTargetShooterController)Engine.AddToScene(typeof(FlyingTargetShooterController));
		shooter.transform.position = new Vector3(x, y, z);
		return shooter;
	}

	static Transform[] Line(float z) {
		Transform[] points = new Transform[5];
		for (int i = 0; i < 5; i++) points[i] = Point(-20 + 10 * i, 0, z);
		return points;
	}
}
