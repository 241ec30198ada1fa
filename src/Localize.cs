/*
 * Holds the UI text the scenes show, in simplified Chinese, as public static fields grouped by
 * screen: title, alerts, save slots, battle, tutorial, battle help, tips and unit descriptions.
 * Because the fields are neither const nor readonly, any code can reassign them at run time, and
 * the tip list can also grow or shrink.
 */
using System.Collections.Generic;

/// <summary>
/// UI strings shown by the scenes, in simplified Chinese.
/// </summary>
public static class Localize {
	public static string textTitleTouchToStart = "点击屏幕开始";
	public static string textTitleAskQuit = "确定要退出游戏吗？";

	/// <summary>
	/// The yes, no and OK labels share one declaration, but each is still a separate static field
	/// that can be set on its own.
	/// </summary>
	public static string textAlertYes = "是", textAlertNo = "否", textAlertOK = "确定";
	public static string textAchieved = "成就达成！";

	public static string textSlotNewGame = "新游戏";
	/// <summary>
	/// The {0} in these two strings is a composite-format placeholder, so
	/// string.Format(textSlotChapter, 3) yields 第3章. If a string is shown without formatting, the
	/// braces stay in the displayed text.
	/// </summary>
	public static string textSlotChapter = "第{0}章", textSlotDay = "第{0}天";
	public static string textSlotTime = "时间";
	public static string textSlotProgress = "进度";
	public static string textSlotAskDelete = "确定要删除这个存档吗？";
	public static string textSlotSurvivalUnlock = "解锁生存模式";
	public static string textSlotRestore = "恢复购买";
	public static string textSlotSurvivalDesc = "生存模式：怪物无穷无尽，坚守越久越好！";

	/// <summary>
	/// These use the same placeholder form as the slot strings, so each needs string.Format with a
	/// number before it is displayed.
	/// </summary>
	public static string textBattleChapter = "第{0}章", textBattleDay = "第{0}天";
	public static string textBattleReady = "准备", textBattleGo = "开始！";
	public static string textBattleBonusStage = "奖励关卡";
	public static string textBattleNoAmmo = "弹药耗尽！", textBattleReload = "装弹中";
	public static string textBattleLandMineDetected = "发现地雷！";
	public static string textBattleNoTnt = "没有炸药了！";
	public static string textBattleNotAllowedIndoors = "室内无法使用！";
	public static string textBattleResume = "继续", textBattleRestart = "重新开始", textBattleExit = "退出";
	public static string textBattleContinue = "继续前进", textBattleTryAgain = "再次挑战";
	public static string textBattleDropCoin = "金币掉落！", textBattleEarnedCoin = "获得金币！";
	public static string textBattleFirstDefenseLineBroken = "第一道防线被突破！";
	public static string textBattleSecondDefenseLineBroken = "第二道防线被突破！";
	public static string textBattleTotalReward = "总奖励";
	public static string textBattleMine = "地雷", textBattleTnt = "炸药";
	public static string textBattleTrapNoteComment = "点击格子布置陷阱，再次点击可收回。";
	public static string textBattleMineNoteComment = "敌人踩中即会爆炸。";
	public static string textBattleTntNoteComment = "射击即可引爆，伤及周围敌人。";
	public static string textBattleTrapDamage = "伤害";
	public static string textBattleTrapNightForbidden = "夜间无法布置陷阱。";
	public static string textBattleTrapNoAmmo = "陷阱数量不足。";
	public static string textBattleTrapNoMoreInstall = "无法再布置更多陷阱。";
	public static string textBattleNoMoney = "金币不足。";
	public static string textBattleSurvivingRatio = "生存几率";
	public static string textBattleCommentsUnknown = "敌情不明，小心应对。";
	public static string textBattleCommentsNormal = "敌军数量一般，稳住阵地。";
	public static string textBattleCommentsHard = "敌军来势汹汹，做好准备！";
	public static string textBattleCommentsHell = "地狱般的战斗，九死一生！";
	public static string textBattleCommentsNight = "夜间作战，视野受限！";
	/// <summary>
	/// The six score labels for the battle result are declared in pairs and triples on two lines,
	/// but each is still its own field.
	/// </summary>
	public static string textBattleScoreKills = "杀敌", textBattleMaxCombo = "最高连击", textBattleCriticalHits = "暴击";
	public static string textBattleCoins = "金币", textBattleDefenseLines = "守住防线", textBattleTargetHits = "命中目标";
	public static string textBattleReward = "奖励";

	public static string textTutorialAimAndShotEnemyText = "瞄准敌人并开火！";
	public static string textTutorialReloadAndShotEnemyText = "装弹后继续射击敌人！";
	public static string textTutorialTriggerTntText = "敌人靠近炸药时，按下炸药按钮引爆它！";
	public static string textTutorialCallBlockBusterText = "呼叫空中支援，投下巨型炸弹！";
	public static string textTutorialChangeNextWeaponText = "切换到下一把武器。";
	public static string textTutorialChangePreviousWeaponText = "切换回上一把武器。";
	public static string textTutorialUsePauseText = "点击这里可以暂停游戏。";
	public static string textTutorialGoodLuckText = "准备就绪，祝你好运！";

	public static string textBattleHelpPauseText = "暂停";
	public static string textBattleHelpTriggerText = "开火";
	public static string textBattleHelpReloadAmmoText = "装弹";
	public static string textBattleHelpChangeWeaponText = "切换武器";
	public static string textBattleHelpAirSupportText = "空中支援";
	public static string textBattleHelpAmmoCountText = "剩余弹药";
	public static string textBattleHelpBaseHpText = "基地耐久";
	public static string textBattleHelpTntText = "引爆炸药";
	public static string textBattleHelpAimingText = "拖动瞄准";
	public static string textBattleHelpPlayerBaseText = "我方基地";

	/// <summary>
	/// This is a List rather than an array, so entries can be added or removed at run time. The
	/// eight tips shown are set by the static initializer before the class is first used.
	/// </summary>
	public static List<string> textTipList = new List<string> {
		"弹药打完前及时装弹，别在关键时刻卡壳。",
		"战斗前布置地雷和炸药，能拖住成群的敌人。",
		"情况危急时呼叫空中支援，轰炸清场。",
		"爆头会造成暴击，伤害大幅提升。",
		"连续命中可形成连击，获得更多奖励。",
		"夜间作战请装备夜视镜或发射照明弹。",
		"击杀敌人会掉落金币，记得拾取。",
		"基地耐久归零即告失败，别让敌人靠近。"
	};

	/// <summary>
	/// This array holds ten entries. Reading an index outside 0 to 9 throws
	/// IndexOutOfRangeException, so any caller that indexes it must stay within that range.
	/// </summary>
	public static string[] textUnitCommentList = {
		"行动缓慢的食尸鬼，成群结队地涌来。",
		"飞行速度极快的蝙蝠，难以瞄准。",
		"身披重甲的战士，擅长近身肉搏。",
		"钻地潜行的鼹鼠，会突然从地下冒出。",
		"巫师会召唤食尸鬼并释放火球。",
		"蜘蛛能沿墙壁攀爬，绕过防线。",
		"自爆兵冲到基地前引爆自身。",
		"空中运输机，会投下自爆兵。",
		"体型巨大的蛮兵，皮糙肉厚。",
		"蝎子在远处喷射石块和毒液。"
	};
}
