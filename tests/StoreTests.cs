/*
 * Covers the purchase and reward paths. StoreLib.BuyItem forwards orders to the Android pay
 * wrapper, and the test reads them from AndroidJavaObject.calls; answersPaid makes that fake side
 * report success. Granted items must show up both in Global fields and in PlayerPrefs. Helpers
 * first put the game in the slot scene or a running battle. Further tests cover product-ID lookup,
 * the mapping of native requests, ad calls, achievement grants with their sliding panel, and
 * social reporting.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class StoreTests : GameTest {
	/// <summary>
	/// Passes the title, loads the slot scene directly and lets it settle for 2.
	/// </summary>
	static void InSlotScene() {
		Run("run 1", "load SlotScene", "run 2");
	}

	/// <summary>
	/// Marking the tutorial as played keeps the first slot's battle out of the tutorial flow that
	/// stage 0 otherwise runs, so after 15 it is a plain battle.
	/// </summary>
	static void ToBattle() {
		PlayerPrefs.SetInt("is_tutorial_played", 1);
		Run("run 2", "tap buttonStatGame", "run 3", "tap slotButtons[0]", "run 15");
	}

	/// <summary>
	/// Makes the fake pay side answer paid and buys through the scene's own result handler. The
	/// 0.05 step lets the answer arrive before the next buy; without it, a second buy would be
	/// refused while the first is still pending.
	/// </summary>
	static void PaidBuy(int item) {
		AndroidJavaObject.answersPaid = true;
		StoreLib.BuyItem(item, StoreLib.OnResultRecharge);
		Run("run 0.05");
	}

	[Fact]
	public void BuyInitialisesOnceOrdersAndRefusesASecondBuyWhileOneWaits() {
		InSlotScene();
		Run("tap OnPurchaseSurvivalUnlockButtonClicked");
		List<string> answers = new List<string>();
		// Item 4 is still pending, so this second buy is answered at once with paid false and its
		// own item number, and no order is sent for it.
		StoreLib.BuyItem(6, (paid, item) => answers.Add(paid + " " + item));
		Assert.Equal(new[] { "False 6" }, answers);
		// The first buy of the session also initialises the wrapper, so two calls appear; the
		// survival unlock goes out as order 4.
		Assert.Equal(new[] { "payWrapper.Unity_Init()", "payWrapper.Unity_Order(4)" }, AndroidJavaObject.calls);

		// After the wait the gift buy goes through and adds a third call. Since answersPaid stays
		// false, nothing is granted or saved.
		Run("run 0.05", "tap OnBuyGiftClicked", "run 0.05");
		Assert.Equal("payWrapper.Unity_Order(6)", AndroidJavaObject.calls.Last());
		Assert.Equal(3, AndroidJavaObject.calls.Count);
		Assert.False(Global.survivalModeUnLocked);
		Assert.False(PlayerPrefs.HasKey("survival_mode_unlocked"));
		Assert.False(PlayerPrefs.HasKey("giftPack_flag"));
	}

	[Fact]
	public void PaidItemsGrantMoneyGoldBarsSurvivalAndTheGiftPackAndSaveThem() {
		InSlotScene();
		int money = Global.totalMoneys[0];
		// Items 0 to 4 and 6 are bought one after another; the totals below are their combined
		// rewards of 15000 money and 185 gold bars.
		foreach (int item in new[] { 0, 1, 2, 3, 4, 6 }) PaidBuy(item);

		Assert.Equal(money + 15000, PlayerPrefs.GetInt("total_money_in_slot_00"));
		Assert.Equal(185, Global.totalGoldBarCount);
		Assert.Equal(185, PlayerPrefs.GetInt("total_gold_bar_count"));
		Assert.True(Global.survivalModeUnLocked);
		Assert.Equal(1, PlayerPrefs.GetInt("survival_mode_unlocked"));
		Assert.True(Global.haveWeapons[3, 0] && Global.haveWeapons[4, 1]);
		Assert.Equal(30, PlayerPrefs.GetInt("have_weaponDetail_ammo_count_04_in_slot_00"));
		Assert.Equal(Global.haveSupportAmmoCounts[1], PlayerPrefs.GetInt("have_support_ammo_count_01_in_slot_00"));
		Assert.Equal(1, PlayerPrefs.GetInt("giftPack_flag"));
		Assert.True(Field<UIButton>("giftButton").IsHidden());
	}

	[Fact]
	public void ProductIdsFindTheirItemAndAnUnknownIdIsAnError() {
		InSlotScene();
		// The ID at index 1 must map to its item and add 10 gold bars; an unknown ID only logs an
		// error.
		Global.sceneController.PurchaseInAppItemSucceeded(Global.inAppBillingItemIDs[1]);
		Assert.Equal(10, Global.totalGoldBarCount);
		Global.sceneController.PurchaseInAppItemSucceeded("no_such_item");
		Assert.True(Logged("[Error] Product ID error."));
	}

	[Fact]
	public void PaidReviveClosesThePanelRestoresTimeAndFillsTheBase() {
		ToBattle();
		// Zero base HP makes the battle open the revive panel and pause time.
		Global.remainBaseHp = 0f;
		Run("run 0.1");
		Assert.True(Field<GameObject>("revivePanel").activeInHierarchy);
		Assert.Equal(0f, Time.timeScale);

		AndroidJavaObject.answersPaid = true;
		// A paid revive closes the panel and unpauses time. It also refills base HP to the maximum
		// for the current level, saves a revive count of 1 and returns the state to Battle.
		Run("tap OnReviveButtonClicked", "run 0.1");
		Assert.False(Field<GameObject>("revivePanel").activeInHierarchy);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(Global.maxBaseHps[Global.currentBaseHpLevel], Global.remainBaseHp);
		Assert.Equal(1, PlayerPrefs.GetInt("revive_count"));
		Assert.Equal("Battle", Field<object>("state").ToString());
	}

	[Fact]
	public void BattleBuyPanelBuysOneBombingOrBlockBusterWhenPaid() {
		ToBattle();
		int[] before = (int[])Global.battleSupportAmmoCounts.Clone();
		// Without answersPaid the order goes out but the counts stay equal to the clone.
		Run("tap CallBuyBomb", "run 0.1");
		Assert.Equal(before, Global.battleSupportAmmoCounts);

		AndroidJavaObject.answersPaid = true;
		Run("tap CallBuyBomb", "run 0.05", "tap CallBuyNuke", "run 0.05");
		Assert.Equal(before[0] + 1, Global.battleSupportAmmoCounts[0]);
		Assert.Equal(before[1] + 1, Global.battleSupportAmmoCounts[1]);
		// The bomb buy raises index 0 and the nuke buy raises index 1, and the label for index 1
		// must show the new count.
		Assert.Equal((before[1] + 1).ToString(), Field<SpriteText>("supportCountLabels[1]").Text);
	}

	[Fact]
	public void NativeRequestsReachThePayWrapperAndTheLeaderboard() {
		NativeAndroid native = new NativeAndroid();
		NativeAction[] actions = { NativeAction.LoadStore, NativeAction.InAppPurchaseGold1, NativeAction.InAppPurchaseGold2,
			NativeAction.InAppPurchaseGold3, NativeAction.InAppPurchaseSuviveUnlock, NativeAction.InAppPurchaseRevive,
			NativeAction.InAppPurchaseGiftPack, NativeAction.MoreGame, NativeAction.Rating, NativeAction.Login, NativeAction.ShowGameCenter };
		// Each action is sent once, in order. LoadStore maps to Unity_Init, the gold, survival,
		// revive and gift purchases map to orders 1 to 6, and Login and ShowGameCenter add no
		// pay-wrapper call. The game-center request shows up only as the leaderboard UI log.
		foreach (NativeAction action in actions) native.Request(new NativeParamBase(action));
		Assert.Equal(new[] { "Unity_Init()", "Unity_Order(1)", "Unity_Order(2)", "Unity_Order(3)", "Unity_Order(4)",
			"Unity_Order(5)", "Unity_Order(6)", "MoreGame()", "Rating()" }.Select(c => "payWrapper." + c), AndroidJavaObject.calls);
		Assert.True(Logged("[Social] leaderboard UI"));
	}

	[Fact]
	public void AdCallsReachThePluginOnceInitialised() {
		// Before InitAd, show and hide reach no plugin call.
		StoreLib.ShowAd();
		StoreLib.HideAd();
		Assert.Empty(AndroidJavaObject.calls);

		// The second InitAd adds no call. The first ShowAd repositions to bottomCenter, sent as 4,
		// and then shows; the repeat at the same position only shows. The fake reports a DPI of 0.
		StoreLib.InitAd("unit");
		StoreLib.InitAd("unit");
		StoreLib.ShowAd(AdPosition.bottomCenter);
		StoreLib.ShowAd(AdPosition.bottomCenter);
		StoreLib.HideAd();
		Assert.Equal(0, StoreLib.GetDPI());
		Assert.Equal(new[] { "InitAdMob(unit, 0)", "ReposAdMob(4)", "ShowAdMob()", "ShowAdMob()", "HideAdMob()", "GetDPI()" }
			.Select(c => StoreLib.AndroidClassName + "." + c), AndroidJavaObject.calls);
	}

	[Fact]
	public void AchievementIsGrantedOnceAndItsPanelSlidesInHoldsAndSlidesOut() {
		InSlotScene();
		// The first check grants the achievement and returns true. The repeat returns false and
		// pays nothing more, so the saved gold stays at 10.
		Assert.True(Global.sceneController.CheckAchievement(Global.AchievementTypes.TotalKills5000));
		Assert.False(Global.sceneController.CheckAchievement(Global.AchievementTypes.TotalKills5000));
		Assert.True(Global.isAchieved[0]);
		Assert.Equal(1, PlayerPrefs.GetInt("is_achieved_00"));
		Assert.Equal(10, PlayerPrefs.GetInt("total_gold_bar_count"));

		AchievedPanelScript panel = Field<GameObject>("achievedPanel").GetComponent<AchievedPanelScript>();
		Transform board = panel.background.transform;
		// The board slides to y -9 by 0.5 and holds there at 2.3. By 3.8 it is back at 0 and the
		// panel no longer shows.
		Run("run 0.5");
		Assert.Contains(Global.achievementTitleList[0], panel.messageLabel.Text);
		Assert.Equal("+ 10", panel.goldAmountLabel.Text);
		Assert.Equal(-9f, board.localPosition.y, 2);
		Run("run 1.8");
		Assert.Equal(-9f, board.localPosition.y, 2);
		Run("run 1.5");
		Assert.Equal(0f, board.localPosition.y, 2);
		Assert.False(panel.IsShow);
	}

	[Fact]
	public void SeveralAchievementsQueueAndShowOneAfterAnother() {
		InSlotScene();
		// Both grants pay at once, 10 gold bars each for 20, but their panels queue: the second
		// title only replaces the first after 3.6 plus 0.2.
		Global.sceneController.CheckAchievement(Global.AchievementTypes.TotalKills5000);
		Global.sceneController.CheckAchievement(Global.AchievementTypes.TotalHeadShot100);
		Assert.Equal(20, Global.totalGoldBarCount);
		AchievedPanelScript panel = Field<GameObject>("achievedPanel").GetComponent<AchievedPanelScript>();
		Run("run 3.6");
		Assert.Contains(Global.achievementTitleList[0], panel.messageLabel.Text);
		Run("run 0.2");
		Assert.Contains(Global.achievementTitleList[4], panel.messageLabel.Text);
		Assert.True(panel.IsShow);
	}

	[Fact]
	public void LeaderboardLogsTheUserIdAndLoadedAchievementsReportAndShowTheUI() {
		InSlotScene();
		Run("tap OnLeaderboardButtonClicked");
		Assert.True(Logged("user id ::"));

		// The private handler is invoked through reflection with an empty array to reach its
		// empty-result path. The logs show that it then reports Achievement01 at 100, that the
		// report fails, and that the achievements UI opens.
		typeof(SceneController).GetMethod("ProcessLoadedAchievements", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(Global.sceneController, new object[] { new IAchievement[0] });
		Assert.True(Logged("Error: no achievements found"));
		Assert.True(Logged("[Social] report Achievement01 at 100"));
		Assert.True(Logged("Failed to report achievement"));
		Assert.True(Logged("[Social] achievements UI"));
	}
}
