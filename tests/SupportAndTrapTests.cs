/*
 * Exercises in-battle support calls, traps and pickups. StartFight starts a battle with
 * StartBattle(0, stage), waits 7, runs any trap-placement taps, confirms the traps and waits 2
 * more. Ghoul drops an enemy at a chosen point. The tests then check ammo counts, cooldown button
 * states, kills, trap triggers, star-shell lighting and reused pieces and effects through the
 * Global lists and the Battle controller.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SupportAndTrapTests : GameTest {
	/// <summary>
	/// The trap taps run between the 7-second setup and the completion tap, so the traps are placed
	/// before the fight begins.
	/// </summary>
	void StartFight(int stage, params string[] trapTaps) {
		StartBattle(0, stage);
		Run("run 7");
		Run(trapTaps);
		Run("tap OnTrapCompletedButtonClicked", "run 2");
	}

	/// <summary>
	/// Deploys through the scene controller into the enemy camp at ground height, turned 90 degrees
	/// about Y.
	/// </summary>
	static UnitController Ghoul(float x, float z) {
		return Global.sceneController.DeployUnit(Global.UnitTypes.Ghoul, 0, Global.CampTypes.Enemy, false, new Vector3(x, 0, z), Quaternion.Euler(0, 90, 0));
	}

	static int Kills { get { return Global.totalKillsCount; } }

	[Fact]
	public void BombingUsesAmmoCountsTheCallAndStrikesTheEnemies() {
		// Starting at 19 makes this call the 20th, which grants the TotalBombingCount20
		// achievement.
		PlayerPrefs.SetInt("total_support_00_call_count", 19);
		StartFight(2);
		Run("run 3", "tap supportButtons[0]");
		Assert.Equal("4", Battle.supportCountLabels[0].Text);
		Assert.Equal(20, PlayerPrefs.GetInt("total_support_00_call_count"));
		Assert.True(Global.isAchieved[(int)Global.AchievementTypes.TotalBombingCount20]);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, Battle.supportButtons[0].controlState);
		Assert.True(Battle.supportCoolTimeGauges[0].gameObject.activeInHierarchy);
		Run("run 4");
		Assert.True(Kills > 0);

		// During cooldown both the tap and a direct handler call are refused: the count stays 4
		// and the error sound plays. The button is usable again within 12 more.
		Run("tap supportButtons[0]");
		Battle.OnSupportButtonClicked(Battle.supportButtons[0]);
		Assert.Equal(4, Global.battleSupportAmmoCounts[0]);
		Assert.True(Logged("plays buttonErrorSound"));
		Run("run 12");
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, Battle.supportButtons[0].controlState);
	}

	[Fact]
	public void BlockBusterKillsEveryEnemyWithTheNukeFlash() {
		StartFight(2);
		// The block buster empties the enemy list within 4 and leaves the nuke flash showing.
		Run("run 3", "tap supportButtons[1]", "run 4");
		Assert.Empty(Global.enemyUnitControllerList);
		Assert.True(Battle.nukeFlash.activeInHierarchy);
	}

	[Fact]
	public void WithoutSupportAmmoTheBuyPanelOpensAndGoesToBilling() {
		StartFight(2);
		// With no block-buster ammo, the button opens the buy panel and pauses time instead of
		// firing.
		Global.battleSupportAmmoCounts[1] = 0;
		Run("tap supportButtons[1]");
		Assert.True(Battle.BuyNukePanel.activeInHierarchy);
		Assert.Equal(0f, Time.timeScale);
		// The block buster goes out as order 8. Without answersPaid the count stays 0, and closing
		// the panel restores a timeScale of 1.
		Run("tap CallBuyNuke", "run 0.1", "tap CloseBuyNuke");
		Assert.Contains("payWrapper.Unity_Order(8)", AndroidJavaObject.calls);
		Assert.Equal(0, Global.battleSupportAmmoCounts[1]);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Battle.BuyNukePanel.activeInHierarchy);
	}

	[Fact]
	public void TntButtonSetsOffThePlacedTntOnceAndThenHasNone() {
		// trapButtons[1] picks the TNT kind before placing it at install slot 2,2; the mine test
		// places at the same slot without choosing and gets a mine.
		StartFight(2, "tap trapButtons[1]", "tap trapInstallButtons[2,2]");
		// Only the ghoul near the placed charge is removed; the one at -100, -30 is out of its
		// reach.
		UnitController near = Ghoul(0, 10), far = Ghoul(-100, -30);
		Run("tap OnTntButtonClicked", "run 0.1");
		Assert.False(near.gameObject.activeInHierarchy);
		Assert.True(far.gameObject.activeInHierarchy);
		Assert.Empty(Global.tntControllerList);
		Assert.True(Global.isAchieved[(int)Global.AchievementTypes.FirstUseTnt]);
		// With the TNT list empty, a second press only shows the no-TNT text.
		Run("tap OnTntButtonClicked");
		Assert.False(Battle.noTntText.IsHidden());
	}

	[Fact]
	public void AnEnemyWalkingOntoAMineSetsItOff() {
		StartFight(2, "tap trapInstallButtons[2,2]");
		UnitController walker = Ghoul(-20, 10);
		// The walker is still active at 0.5 and gone by 1.5, once it reaches the mine.
		Run("run 0.5");
		Assert.True(walker.gameObject.activeInHierarchy);
		Run("run 1");
		Assert.False(walker.gameObject.activeInHierarchy);
		Assert.False(Battle.landMineDetectedText.IsHidden());
		// The trap kill is saved under the key ending in 00, and the used mine leaves the list.
		Assert.Equal(1, PlayerPrefs.GetInt("total_trap_kills_count_00"));
		Assert.Empty(Global.mineFieldControllerList);
	}

	[Fact]
	public void StarShellLightsTheNightForItsTimeAndCoolsDown() {
		// The unit material returns to the night colour afterwards, so this stage is played at
		// night.
		StartFight(4);
		Run("tap OnStarShellButtonClicked", "run 0.1");
		Assert.True(Global.isStarShellExist);
		Assert.Equal((Color)Global.nightStarShellColor, Battle.unitMaterial.color);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, Battle.starShellButton.controlState);
		Assert.True(Logged("plays starShellShotSound"));
		Run("tap OnStarShellButtonClicked");
		Assert.True(Logged("plays buttonErrorSound"));
		// The light ends within 12 and restores the night colour, but the button only leaves
		// cooldown by 20 in total, with an iTween on it.
		Run("run 12");
		Assert.False(Global.isStarShellExist);
		Assert.Equal((Color)Global.unitNightColor, Battle.unitMaterial.color);
		Run("run 8");
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, Battle.starShellButton.controlState);
		Assert.NotEmpty(Battle.starShellButton.GetComponents<iTween>());
	}

	[Fact]
	public void AShotBarrelBlowsUpTheEnemiesBesideIt() {
		StartFight(2);
		// The hero is turned towards the first barrel so that one trigger press hits it; the ghoul
		// 5 to its side is caught in the blast.
		BarrelController barrel = (BarrelController)Global.barrelControllerList[0];
		UnitController beside = Ghoul(barrel.transform.position.x - 5, barrel.transform.position.z);
		Battle.heroController.transform.LookAt(barrel.transform);
		Run("tap OnTriggerButtonPressed");
		Assert.False(barrel.gameObject.activeInHierarchy);
		Assert.False(beside.gameObject.activeInHierarchy);
	}

	[Fact]
	public void ADroppedCoinIsPickedUpByAShotAndCountsInTheResults() {
		// A coin rate of 1 makes every wave drop a coin, and the loop steps until the first one
		// appears.
		Global.coinAppearRatePerWave = 1f;
		StartFight(2);
		while (Global.itemControllerList.Count == 0) Run("run 1");
		Assert.False(Battle.dropCoinText.IsHidden());
		ItemController coin = (ItemController)Global.itemControllerList[0];
		// After 2 more the hero aims at the coin; the shot picks it up, puts it back in the
		// nominee list and counts one coin for the stage.
		Run("run 2");
		Battle.heroController.transform.LookAt(coin.transform);
		Run("tap OnTriggerButtonPressed");
		Assert.False(Battle.earnedCoinText.IsHidden());
		Assert.Contains(coin, Global.nomineeItemControllerList.Cast<ItemController>());
		Assert.Equal(1, Field<int>("gainedCoinCountInCurrentStage"));
	}

	[Fact]
	public void KillsThrowPiecesAndEffectsThatAreReusedByType() {
		StartFight(2);
		// One killed ghoul puts 10 flesh pieces in the nominee list at once, and there are 12 by
		// 3.1.
		Ghoul(0, 0).TakeDamage(999);
		Assert.Equal(10, Global.nomineeFleshControllerList.Count);
		Run("run 3.1");
		Assert.Equal(12, Global.nomineeFleshControllerList.Count);
		EffectController blood = Global.nomineeEffectControllerList.First(e => e.effectType == Global.EffectTypes.BloodSplat);

		// A blood-ground effect leaves the blood-splat entry in the list, because reuse takes only
		// a matching type. The next kill's splat takes that entry out and makes it active again.
		Battle.DeployEffect(Global.EffectTypes.BloodGround, Vector3.zero, Quaternion.identity);
		Assert.Contains(blood, Global.nomineeEffectControllerList);
		Ghoul(0, 0).TakeDamage(999);
		Assert.DoesNotContain(blood, Global.nomineeEffectControllerList);
		Assert.True(blood.gameObject.activeInHierarchy);
	}
}
