/*
 * Checks the battle scene's preparation phase through the shared game host. Each test starts a new
 * game on a save slot at a chosen day index, advances simulated time and taps controls by name,
 * then reads scene fields and global state. The tests cover setup, trap placement with its limits
 * and refunds, night and bonus variations, the enemy info panel, the hand-over into the Battle
 * state, the back key and the weapon detail tables. Story tests wait seven seconds after loading,
 * which the first test shows lands in the BoobyTrap state.
 */
using UnityEngine;
using Xunit;

public class BattleSetupTests : GameTest {
	[Fact]
	public void SetupLoadsTheSlotAndBuildsTheStageBeforeTrapPlacement() {
		StartBattle(0, 7);
		Run("run 7");
		BattleSceneController battle = Battle;
		Assert.Equal(BattleSceneController.States.BoobyTrap, battle.state);
		Assert.False(battle.BuyBombPanel.activeSelf);
		Assert.False(battle.BuyNukePanel.activeSelf);
		// The current stage info is the very object held in the chapter list, not an equal copy,
		// so changes made through either reach the other.
		Assert.Same(Global.chapterInfoList[0].stageInfoList[7], Global.currentStageInfo);
		Assert.Equal(300, Global.haveWeaponDetailAmmoCounts[0]);
		Assert.Equal(new[] { 5, 3 }, Global.battleSupportAmmoCounts);
		Assert.Equal(100f, Global.remainBaseHp);
		// The first defense line sits at the stage's step times 15, while the second sits 15 past
		// the global first-line position, so only the first depends on the stage.
		Assert.Equal(Global.currentStageInfo.defenseLineStep * 15f, battle.defenseLines[0].transform.position.x);
		Assert.Equal(Global.firstDefenseLinePositionX + 15f, battle.defenseLines[1].transform.position.x);
		// Ghouls were met before, bats are new on day 8: both shown, only the bat tagged NEW.
		Assert.False(battle.enemyButtons[0].IsHidden());
		Assert.Null(battle.enemyButtons[0].transform.FindChild("newTextTagPrefab(Clone)"));
		Assert.NotNull(battle.enemyButtons[1].transform.FindChild("newTextTagPrefab(Clone)"));
		Assert.True(battle.enemyButtons[2].IsHidden());
		Assert.Equal("第8天", battle.stageNameLabel.Text);
		Assert.Equal(Localize.textBattleReady, battle.readyText.Text);
		// On an ordinary day the hero stands at battle point 1; a trap-shooting day uses its own
		// point, as the next test shows.
		Assert.Equal(battle.heroBattlePointTransforms[1].position, battle.heroController.transform.position);
		Assert.False(battle.tntButton.IsHidden());
		Assert.True(battle.starShellButton.IsHidden());
		Assert.Equal(Global.currentStageInfo.barrelCount, Global.barrelControllerList.Count);
		// Before any wave the scene already holds 12 idle flesh effects and some idle units in the
		// nominee lists, which keep objects ready for reuse.
		Assert.Equal(12, Global.nomineeFleshControllerList.Count);
		Assert.NotEmpty(Global.nomineeUnitControllerList);
	}

	[Fact]
	public void NightAndBonusStagesChangeTheButtonsAndTheFirstState() {
		// Day index 4 is a night stage, where the TNT button gives way to the star shell button.
		StartBattle(0, 4);
		Run("run 7");
		Assert.True(Battle.tntButton.IsHidden());
		Assert.False(Battle.starShellButton.IsHidden());

		// Host.Start(null) puts the game back on a fresh device, so the second stage starts from a
		// new slot.
		Host.Start(null);
		StartBattle(0, 9);
		Run("run 3");
		Assert.True(Battle.tntButton.IsHidden());
		Assert.True(Battle.starShellButton.IsHidden());
		// Day index 9 is a trap-shooting day: neither support button shows, the hero moves to the
		// trap-shooting point, and three seconds later the state is TrapShooting.
		Assert.Equal(Battle.heroTrapShootingPointTransform.position, Battle.heroController.transform.position);
		Run("run 3");
		Assert.Equal(BattleSceneController.States.TrapShooting, Battle.state);
	}

	[Fact]
	public void TrapPlacementKeepsToAmmoAndInstallLimitAndRefunds() {
		StartBattle(0, 2);
		// Trap button 1 selects TNT, whose name and damage of 400 are shown.
		Run("run 7", "tap trapButtons[1]");
		Assert.Equal(Localize.textBattleTnt, Battle.selectedTrapNameLabel.Text);
		Assert.Equal("400", Battle.trapDamageLabel.Text);
		// With 5 TNT charges, three installs leave 2, and a fourth in row 1 is refused with the
		// install-limit alert.
		Global.haveTrapAmmoCounts[1] = 5;
		Run("tap trapInstallButtons[0,0]", "tap trapInstallButtons[0,1]", "tap trapInstallButtons[0,2]");
		Assert.Equal(2, Global.haveTrapAmmoCounts[1]);
		Assert.Equal("2", Battle.remainTrapCountLabels[1].Text);
		Run("tap trapInstallButtons[1,0]");
		Assert.True(Battle.alertPanel.activeInHierarchy);
		Assert.Equal(Localize.textBattleTrapNoMoreInstall, Battle.alertText.Text);
		// Tapping the occupied cell [0,0] again lifts its TNT and refunds one charge, taking the
		// count from 2 to 3.
		Run("tap OnAlertOKButtonClicked", "tap trapInstallButtons[0,0]");
		Assert.False(Battle.alertPanel.activeInHierarchy);
		Assert.Equal(3, Global.haveTrapAmmoCounts[1]);

		// With no mines left, choosing trap 0 and tapping a free cell raises the no-ammo alert
		// instead.
		Global.haveTrapAmmoCounts[0] = 0;
		Run("tap trapButtons[0]", "tap trapInstallButtons[3,3]");
		Assert.Equal(Localize.textBattleTrapNoAmmo, Battle.alertText.Text);
	}

	[Fact]
	public void NightStagesForbidTraps() {
		StartBattle(0, 4);
		// On night day index 4 the install tap is refused before it spends anything, so the mine
		// count stays at the starting 5.
		Run("run 7", "tap trapInstallButtons[0,0]");
		Assert.Equal(Localize.textBattleTrapNightForbidden, Battle.alertText.Text);
		Assert.Equal(5, Global.haveTrapAmmoCounts[0]);
	}

	[Fact]
	public void EnemyInfoShowsTheUnitAsTheDifficultyScalesIt() {
		// On day index 64 the panel shows the Ghoul's stats as scaled for that day: HP 135, speed
		// 11 and attack 5.
		StartBattle(0, 64);
		Run("run 7", "tap enemyButtons[0]");
		Assert.True(Battle.enemyInfoPanel.activeInHierarchy);
		Assert.Equal("Ghoul", Battle.enemyInfoPicture.CurrentAnim);
		Assert.Equal(Localize.textUnitCommentList[0], Battle.enemyCommentLabel.Text);
		Assert.Equal("135", Battle.enemyHpLabel.Text);
		Assert.Equal("11", Battle.enemySpeedLabel.Text);
		Assert.Equal("5", Battle.enemyAttackLabel.Text);
		Run("tap OnEnemyInfoExitButtonClicked");
		Assert.False(Battle.enemyInfoPanel.activeInHierarchy);
	}

	[Fact]
	public void CompletingTheTrapsLaysThemAndStartsTheBattle() {
		StartBattle(0, 2);
		// With mines selected by default, cell [2,1] lays a mine at (0, 0, -10). After switching
		// to TNT, cell [0,3] lays it at (-40, 0, 30). Completing placement moves the state to
		// Ready.
		Run("run 7", "tap trapInstallButtons[2,1]", "tap trapButtons[1]", "tap trapInstallButtons[0,3]", "tap OnTrapCompletedButtonClicked", "run 0.1");
		Assert.Equal(new Vector3(0, 0, -10), ((TrapController)Global.mineFieldControllerList[0]).transform.position);
		Assert.Equal(new Vector3(-40, 0, 30), Global.tntControllerList[0].transform.position);
		Assert.Equal(BattleSceneController.States.Ready, Battle.state);
		// The top play panel starts above its rest position and has slid down to y 0 within 1.5 s,
		// by which time the state is Battle.
		Assert.True(Battle.playPanelTop.transform.localPosition.y > 0f);
		Run("run 1.5");
		Assert.Equal(0f, Battle.playPanelTop.transform.localPosition.y, 2);
		Assert.Equal(BattleSceneController.States.Battle, Battle.state);
	}

	[Fact]
	public void BackKeyDuringTrapPlacementLeavesForStoreOrSlots() {
		StartBattle(0, 2);
		// In a story slot the back key leads to the store, while in the survival slot (1) it leads
		// back to the slot list.
		Run("run 7", "key Escape", "run 2");
		Assert.Equal("StoreScene", Engine.sceneName);

		Host.Start(null);
		StartBattle(1, 0);
		Run("run 4", "key Escape", "run 2");
		Assert.Equal("SlotScene", Engine.sceneName);
	}

	[Fact]
	public void WeaponDetailsMapToTypeAndLevel() {
		StartBattle(0, 2);
		// Details 0 to 5 are types 0 to 5 at level 0. Details 6 to 11 revisit types 1, 2, 3, 3, 4
		// and 5 at level 1, except detail 9, which is type 3 at level 2.
		int[] types = { 0, 1, 2, 3, 4, 5, 1, 2, 3, 3, 4, 5 };
		int[] levels = { 0, 0, 0, 0, 0, 0, 1, 1, 1, 2, 1, 1 };
		for (int detail = 0; detail < 12; detail++) {
			Assert.Equal(types[detail], Battle.getWeaponTypeFromDetail(detail));
			Assert.Equal(levels[detail], Battle.getWeaponLevelFromDetail(detail));
		}
	}
}
