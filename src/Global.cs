/*
 * Holds the static state every scene shares: enums, tuning tables indexed by those enums, per-slot
 * progress arrays indexed by currentSlotIdx, and the live and reuse lists of battle objects.
 * Battle controllers add themselves to a live list on Deploy and move to the matching nominee list
 * when they finish, so later deploys can reuse them. The initial values here are the launch state,
 * which Host.Start restores by clearing the static fields and rerunning the initializer. Settings
 * are written to and read back from PlayerPrefs by the Save and Load pairs at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game state shared by every scene, the tuning tables and the saved settings.
/// </summary>
public static class Global {
	/// <summary>
	/// The 22 values index isAchieved and the four parallel achievement lists below, so order
	/// matters. SaveStageProgress also adds to ClearDay10, so ClearDay10 to ClearDay70 must stay
	/// consecutive: day 30 gives ClearDay10 + (30 / 10 - 1), which is ClearDay30.
	/// </summary>
	public enum AchievementTypes {
		TotalKills5000, TotalKills10000, TotalKills50000, TotalKills100000,
		TotalHeadShot100, TotalHeadShot1000, TotalHeadShot5000,
		TotalLandMineKills100, TotalLandMineKills1000,
		TotalBombingCount20, TotalBlockBusterCount10,
		MaxComboCount10, MaxComboCount40,
		FirstUseTnt,
		ClearDay10, ClearDay20, ClearDay30, ClearDay40, ClearDay50, ClearDay60, ClearDay70,
		CompleteAllMissions
	}
	public enum CampTypes { Player, Enemy }
	public enum DifficultyTypes { None, Normal, Hard }
	public enum EffectTypes {
		NukeExplosion, BulletSpark, Burst, RocketLauncherShot, BloodSplat, BloodGround,
		GroundExplosionSmall, RocketGroundExplosion, TntGroundExplosion, BarrelExplosion, GroundBulletSpatter, WizardDieFlame,
		ExplosionSmall, GrenadeExplosion, RocketExplosion, FlashBang, GrenadeLauncherShotSmoke, RocketLauncherShotSmoke,
		ExplosionParticle, GroundExplosionParticle, TargetBoardPieces, TargetBoardSpatter, WallSpatter, WizardDieParticle, DustOneShotParticle
	}
	public enum EntityTypes { Unit }
	public enum FleshTypes { Hand00, Hand01, Leg00, Leg01 }
	public enum FlyingTargetTypes { Normal, Bonus }
	public enum GrenadeLauncherLevels { FragGrenadeLauncher, ArrowGrenadeLauncher }
	/// <summary>
	/// Count is the last value and not an item; inAppItemAmounts and inAppBillingItemIDs each have
	/// nine entries, one for every value before it.
	/// </summary>
	public enum InAppItemTypes { Money00, GoldBar00, GoldBar01, GoldBar02, SurvivalUnlock, Revive, GiftPack, Bombing, Nuke, Count }
	public enum ItemTypes { Coin }
	public enum MaterialColorTypes { Day, Night, NightVision, NightStarShell }
	public enum SNSType { }
	public enum ShakeTypes { Small, Big }
	public enum StageTypes { Normal, NightBattle, TrapShooting, ShootingRange }
	public enum TargetBoardActionTypes { OneWay, UpAndDown, ComeAndGo }
	public enum TargetBoardTypes { Normal, Bonus, Danger }
	public enum TrapTypes { Mine, Tnt }
	// The first ten have prefabs and per-unit tables; Zombie has neither.
	public enum UnitTypes { Ghoul, Bat, Warrior, Mole, Wizard, Spider, Bomberman, AirCarrier, Tron, Scorpion, Zombie }
	/// <summary>
	/// ExecuterController launches NukeWarhead from nukeDeployPointTransform and StarShellWarhead
	/// from starShellDeployBasePosition, pointing the star shell up (-90 degrees on x). Every other
	/// type falls from stageOutUpperPositionY, pointing down.
	/// </summary>
	public enum WarheadTypes { GrenadeWarhead, RocketLauncherWarhead, BombingWarhead, NukeWarhead, FireballWarhead, StarShellWarhead, ScorpionWarhead, BombermanWarhead }
	// Detail i is weapon type i at level 0 for i < 6, then the higher levels (see SlotSceneController).
	public enum WeaponDetails {
		/// <summary>
		/// For example, FlashBangLauncher (9) maps to type 3 (GrenadeLauncher) at level 2, the cell
		/// weaponNames[3, 2]. The arrays of length 12 below are indexed by these values.
		/// </summary>
		Rifle, SubMachineGun, SniperRifle, FragGrenadeLauncher, RocketLauncher, Vulcan,
		DualSubMachineGun, HeavySniperRifle, ArrowGrenadeLauncher, FlashBangLauncher, MultiRocketLauncher, HeavyVulcan
	}
	/// <summary>
	/// Row index of every [type, level] table.
	/// </summary>
	public enum WeaponTypes { Rifle, SubMachineGun, SniperRifle, GrenadeLauncher, RocketLauncher, Vulcan }

	// Store item indices
	public const int FABRIC_INDEX = 7;
	public const int IRON_INDEX = 8;
	public static int SUPPORT_INDEX = 7;

	// Shared by the scenes
	public static SceneController sceneController;
	public static SoundManager soundManager;
	public static bool doUnloadUnusedAssets;
	public static bool InAppBillingSupported = true;

	// Achievements and the totals they count
	public static bool[] isAchieved = new bool[22];
	/// <summary>
	/// Kept in AchievementTypes order; the descriptions, rewards and target amounts follow the same
	/// order, 22 entries each.
	/// </summary>
	public static string[] achievementTitleList = {
		"屠夫新手", "屠夫", "屠夫大师", "屠夫之王",
		"神枪手", "狙击专家", "爆头之王",
		"地雷专家", "地雷大师",
		"空袭指挥官", "重磅炸弹",
		"十连击", "四十连击",
		"初次引爆",
		"坚守十天", "坚守二十天", "坚守三十天", "坚守四十天", "坚守五十天", "坚守六十天", "坚守七十天",
		"完成全部任务"
	};
	public static string[] achievementDescList = {
		"累计消灭5000个敌人", "累计消灭10000个敌人", "累计消灭50000个敌人", "累计消灭100000个敌人",
		"累计爆头100次", "累计爆头1000次", "累计爆头5000次",
		"用地雷消灭100个敌人", "用地雷消灭1000个敌人",
		"呼叫轰炸20次", "呼叫重磅炸弹10次",
		"达成10连击", "达成40连击",
		"第一次引爆TNT",
		"完成第10天", "完成第20天", "完成第30天", "完成第40天", "完成第50天", "完成第60天", "完成第70天",
		"完成全部任务"
	};
	public static int[] achievementRewardAmountList = { 10, 20, 50, 100, 10, 30, 80, 20, 50, 10, 10, 10, 30, 5, 5, 10, 15, 20, 25, 30, 35, 200 };
	/// <summary>
	/// The amount needed to earn each achievement; every entry from MaxComboCount10 on is 1.
	/// </summary>
	public static int[] achievementToDoAmountList = { 5000, 10000, 50000, 100000, 100, 1000, 5000, 100, 1000, 20, 10, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
	public static int totalKillsCount;
	public static int totalHeadShotCount;
	/// <summary>
	/// Indexed by TrapTypes: 0 for mine kills, 1 for TNT.
	/// </summary>
	public static int[] totalTrapKillsCounts = new int[2];
	public static int[] totalSupportCallCounts = new int[2];

	// In-app purchases
	public static int totalGoldBarCount;
	/// <summary>
	/// Indexed by InAppItemTypes and parallel to inAppBillingItemIDs.
	/// </summary>
	public static int[] inAppItemAmounts = { 10000, 10, 55, 120, 1, 1, 5000, 1, 1 };
	public static string[] inAppBillingItemIDs = {
		"money_00", "gold_bar_00", "gold_bar_01", "gold_bar_02", "survival_unlock", "revive", "gift_pack", "bombing", "block_buster"
	};
	public static bool survivalModeUnLocked;
	public static int initialSurvivalMoney = 5000;

	// Slot progress (0 = story, 1 = survival)
	public static int currentSlotIdx;
	/// <summary>
	/// ScoreState adds the stage reward here and saves it under a key with the slot padded to two
	/// digits, so slot 1 writes "total_money_in_slot_01".
	/// </summary>
	public static int[] totalMoneys = new int[2];
	public static int[] currentChapterIdxs = new int[2];
	/// <summary>
	/// SaveStageProgress turns stage index s into day s + 1. If that reaches the chapter's stage
	/// count, the chapter index advances and this resets to 0. With 10 stages, finishing stage 9
	/// gives day 10 and opens the next chapter.
	/// </summary>
	public static int[] currentStageIdxs = new int[2];
	/// <summary>
	/// Saved both as a float and as a truncated int under separate keys.
	/// </summary>
	public static float[] totalPlayTimes = new float[2];
	/// <summary>
	/// ScoreState raises and saves only entry 1, the survival slot, and only when a stage beats it.
	/// </summary>
	public static int[] bestKillsCount = new int[2];
	public static int[] totalScores = new int[2];
	public static float bestSurvivalTime;
	public static DifficultyTypes[] currentDifficultyTypes = new DifficultyTypes[2];
	/// <summary>
	/// Its Count decides when clearing a chapter also earns CompleteAllMissions.
	/// </summary>
	public static List<ChapterInfo> chapterInfoList = new List<ChapterInfo>();
	/// <summary>
	/// Its stageType decides whether the defense lines count toward the reward: only Normal and
	/// NightBattle stages in the story slot.
	/// </summary>
	public static StageInfo currentStageInfo;
	public static int currentTipIdx;
	public static int gameOverRewardMoney;

	// Weapons [type, level]
	public static string[,] weaponNames = {
		{ "突击步枪", "", "" },
		{ "冲锋枪", "双持冲锋枪", "" },
		{ "狙击步枪", "重型狙击步枪", "" },
		{ "破片榴弹发射器", "箭形榴弹发射器", "闪光弹发射器" },
		{ "火箭筒", "多管火箭筒", "" },
		{ "火神机关炮", "重型火神机关炮", "" }
	};
	/// <summary>
	/// The number of levels each type has; it matches the non-empty names in each weaponNames row.
	/// Zeros in the tables below fill cells beyond that count.
	/// </summary>
	public static int[] weaponLevelCounts = { 1, 2, 2, 3, 2, 2 };
	public static int[,] weaponMaxAmmoCounts = { { 300, 0, 0 }, { 400, 500, 0 }, { 50, 80, 0 }, { 30, 40, 40 }, { 20, 30, 0 }, { 800, 1200, 0 } };
	public static int[,] weaponMaxAmmoCountInMagazines = { { 30, 0, 0 }, { 40, 50, 0 }, { 5, 8, 0 }, { 6, 6, 8 }, { 4, 6, 0 }, { 100, 150, 0 } };
	public static float[,] weaponDamages = { { 40, 0, 0 }, { 25, 35, 0 }, { 150, 250, 0 }, { 120, 160, 60 }, { 300, 400, 0 }, { 30, 45, 0 } };
	public static bool[,] haveWeapons = new bool[6, 3];
	public static int[] equippedWeaponLevels = new int[6];
	public static int[] haveWeaponAmmoCounts = new int[6];
	public static bool[] haveWeaponDetails = new bool[12];
	public static int[] equippedWeaponDetails = new int[12];
	/// <summary>
	/// SaveStageProgress writes all 12 counts, one key per detail padded to two digits.
	/// </summary>
	public static int[] haveWeaponDetailAmmoCounts = new int[12];
	public static int remainWeaponAmmoCount;
	public static WeaponTypes lastWeaponType, currentWeaponType;
	public static WeaponDetails lastWeaponDetail, currentWeaponDetail;

	// Air support (0 = bombing, 1 = block buster) and star shell
	public static int[] battleSupportAmmoCounts = new int[2];
	public static int[] haveSupportAmmoCounts = new int[2];
	public static int[] supportMaxAmmoCounts = { 10, 5 };
	public static float[] supportCoolTimes = { 15f, 30f };
	public static float starShellCoolTime = 20f;
	public static float starShellLightTime = 12f;
	public static bool isStarShellExist;

	// Traps (0 = mine, 1 = TNT) and assistances (1 = night-vision goggles)
	public static int[] haveTrapAmmoCounts = new int[2];
	/// <summary>
	/// All the trap tables are indexed by TrapTypes.
	/// </summary>
	public static int[] trapInitialCounts = { 5, 3 };
	public static int[] trapMaxAmmoCounts = { 10, 5 };
	public static int[] trapMaxInstallCounts = { 6, 3 };
	public static int[] trapDamageRatings = { 150, 400 };
	public static bool[] haveAssistances = new bool[2];

	// Base
	public static int currentBaseHpLevel;
	/// <summary>
	/// A paid revive resets this to maxBaseHps[currentBaseHpLevel]; SaveStageProgress saves it per
	/// slot.
	/// </summary>
	public static float remainBaseHp;
	/// <summary>
	/// One entry per base HP level, so currentBaseHpLevel runs from 0 to 4.
	/// </summary>
	public static float[] maxBaseHps = { 100f, 150f, 200f, 250f, 300f };

	// Units [type]
	public static int unitLevelCount = 3;
	/// <summary>
	/// Ten entries, Ghoul to Scorpion. The reward multiplies kills by this, divides by 10, then
	/// multiplies by level + 1: 3 Bat kills at level 0 give 3 * 60 / 10 * 1 = 18.
	/// </summary>
	public static int[] unitHpRatings = { 100, 60, 200, 150, 180, 120, 150, 400, 600, 250 };
	/// <summary>
	/// EnemyController moves a unit this many units per second along +x, times its difficulty rate,
	/// until its front spot reaches frontLinePositionX.
	/// </summary>
	public static int[] unitSpeedRatings = { 10, 25, 12, 14, 9, 16, 18, 15, 8, 11 };
	/// <summary>
	/// Damage a unit at the front line deals to the base once per second; a Bomberman deals 30.
	/// </summary>
	public static int[] unitAttackRatings = { 5, 3, 10, 6, 8, 5, 30, 12, 20, 10 };

	// Settings
	public static float bgmVolume = 1f;
	public static float fxVolume = 1f;
	public static bool isVibrate = true;
	/// <summary>
	/// Saved under "swipe_rate_sensitivity" when the battle's slider value is stored.
	/// </summary>
	public static float swipeRateSensitivity = 0.8f;
	public static float swipeSpeedClassifyPixelDistance = 10f;
	public static float ppiRate = 1f;

	// Battlefield layout
	public static float frontLinePositionX, firstDefenseLinePositionX, secondDefenseLinePositionX;
	public static float DefenseLineInterval = 15f;
	public static float DefenseLineStartPositionX = 0f;
	/// <summary>
	/// Filled in at battle setup. ExecuterController drops bombs at a random x between
	/// stageOutLeftPositionX and frontLinePositionX and a random z between the backward and forward
	/// bounds when no enemy is left.
	/// </summary>
	public static float stageOutUpperPositionY, stageOutBottomPositionY, stageOutForwardPositionZ, stageOutBackwardPositionZ, stageOutLeftPositionX, stageOutRightPositionX;
	public static Vector3 starShellDeployBasePosition;
	public static Transform nukeDeployPointTransform;
	public static Vector3 hidePosition = new Vector3(0f, -1000f, 0f);
	public static float coinAppearRatePerWave = 0.3f;
	public static float waveAreaWidth = 30f;

	// Cameras
	public static float zoomInMainCameraFieldOfView, zoomOutMainCameraFieldOfView;
	public static float mainCameraShootingRangeZoomInFieldOfView = 30f;
	public static float mainCameraShootingRangeZoomOutFieldOfView = 60f;
	public static float[] mainCameraBattleZoomInFieldOfViews = { 30f, 35f };
	public static float[] mainCameraBattleZoomOutFieldOfViews = { 60f, 65f };
	public static float trapShootingCameraLeftLimitAngle = 60f, trapShootingCameraRightLimitAngle = 60f, trapShootingCameraUpLimitAngle = 60f, trapShootingCameraDownLimitAngle = 10f;
	public static float shootingRangeCameraLeftLimitAngle = 40f, shootingRangeCameraRightLimitAngle = 40f, shootingRangeCameraUpLimitAngle = 20f, shootingRangeCameraDownLimitAngle = 20f;
	public static float[] battleCameraLeftLimitAngles = { 45f, 45f };
	public static float[] battleCameraRightLimitAngles = { 45f, 45f };
	public static float[] battleCameraUpLimitAngles = { 20f, 20f };
	public static float[] battleCameraDownLimitAngles = { 30f, 30f };

	// Material colours
	public static Color32 unitDayColor = new Color32(255, 255, 255, 255);
	public static Color32 backgroundDayColor = new Color32(255, 255, 255, 255);
	public static Color32 unitNightColor = new Color32(80, 80, 120, 255);
	public static Color32 backgroundNightColor = new Color32(60, 60, 100, 255);
	public static Color32 nightVisionColor = new Color32(120, 255, 120, 255);
	public static Color32 nightStarShellColor = new Color32(230, 230, 200, 255);

	// Battle objects: the live lists and the reuse (nominee) lists
	public static List<Collider> stageObstacleColliderList = new List<Collider>();
	/// <summary>
	/// Each nominee list holds finished objects waiting to be reused, alongside the live list of
	/// the same kind. FlyingTargetController, for example, leaves flyingTargetControllerList and
	/// joins nomineeFlyingTargetControllerList in WorkOut.
	/// </summary>
	public static List<UnitController> nomineeUnitControllerList = new List<UnitController>();
	public static List<WarheadController> nomineeWarheadControllerList = new List<WarheadController>();
	public static List<FleshController> nomineeFleshControllerList = new List<FleshController>();
	public static List<EffectController> nomineeEffectControllerList = new List<EffectController>();
	public static ArrayList nomineeFlyingTargetControllerList = new ArrayList();
	public static List<TargetBoardController> nomineeTargetBoardControllerList = new List<TargetBoardController>();
	public static ArrayList nomineeItemControllerList = new ArrayList();
	/// <summary>
	/// ExecuterController aims each bomb at a random entry here. ScoreState walks it from the end
	/// while calling WorkOut on each entry.
	/// </summary>
	public static List<UnitController> enemyUnitControllerList = new List<UnitController>();
	public static List<TntController> tntControllerList = new List<TntController>();
	/// <summary>
	/// BarrelController adds itself on Deploy and removes itself in Explode before dealing damage.
	/// </summary>
	public static ArrayList barrelControllerList = new ArrayList();
	public static ArrayList mineFieldControllerList = new ArrayList();
	public static ArrayList flyingTargetControllerList = new ArrayList();
	public static List<TargetBoardController> targetBoardControllerList = new List<TargetBoardController>();
	public static ArrayList itemControllerList = new ArrayList();

	/// <summary>
	/// Returns an empty string for a level the type lacks, such as (Rifle, 1).
	/// </summary>
	public static string GetWeaponName(WeaponTypes weaponType, int level) {
		return weaponNames[(int)weaponType, level];
	}

	/// <summary>
	/// The Save methods only set the value in PlayerPrefs; it reaches storage when PlayerPrefs.Save
	/// is called, as ScoreState does and as Program does at exit unless the game quit.
	/// </summary>
	public static void SaveBgmVolume() {
		PlayerPrefs.SetFloat("bgm_volume", bgmVolume);
	}

	public static void SaveFxVolume() {
		PlayerPrefs.SetFloat("fx_volume", fxVolume);
	}

	public static void SaveVibrate() {
		PlayerPrefs.SetInt("is_vibrate", isVibrate ? 1 : 0);
	}

	/// <summary>
	/// The default matches the field's initial value, so a missing key leaves the setting as at
	/// launch.
	/// </summary>
	public static void LoadBgmVolume() {
		bgmVolume = PlayerPrefs.GetFloat("bgm_volume", 1f);
	}

	public static void LoadFxVolume() {
		fxVolume = PlayerPrefs.GetFloat("fx_volume", 1f);
	}

	public static void LoadVibrate() {
		// Any nonzero value reads as on; a missing key reads as 1, which is on.
		isVibrate = PlayerPrefs.GetInt("is_vibrate", 1) != 0;
	}
}
