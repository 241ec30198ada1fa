/*
 * Plays the two bonus day types, trap shooting on day index 9 and the shooting range on day index
 * 19. It turns the hero toward whatever target is up and pulls the trigger until the score panel
 * opens, then checks hit counts and rewards. It also checks how clays and boards leave play and
 * are parked in the nominee lists for reuse, and how each board action moves a board over time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BonusStageTests : GameTest {
	/// <summary>Shoots whatever target is up, reloading as needed, until the results show.</summary>
	void ShootUntilTheResults(System.Func<Component> target) {
		// The loop is capped at 1200 steps of 0.1 s, or 120 s of play, so a stage that never
		// reaches Score ends the loop instead of hanging. Steps with no target just let time pass,
		// and an empty magazine is reloaded before the shot.
		for (int step = 0; step < 1200 && Battle.state != BattleSceneController.States.Score; step++) {
			Run("run 0.1");
			Component next = target();
			if (next == null) continue;
			if (Global.remainWeaponAmmoCount == 0) Run("tap OnReloadAmmoButtonClicked");
			Battle.heroController.transform.LookAt(next.transform);
			Run("tap OnTriggerButtonPressed");
		}
	}

	[Fact]
	public void TrapShootingLaunchesEachRoundsClaysAndCountsTheHitsOnEveryPlay() {
		StartBattle(0, 9);
		// Restarting from the pause menu replays trap shooting from its start. Six seconds later
		// the state is back in TrapShooting, and 2.1 s more launches the first clay with its
		// sound.
		Run("run 20", "tap OnPauseButtonClicked", "tap OnRestartButtonClicked", "run 6");
		Assert.Equal(BattleSceneController.States.TrapShooting, Battle.state);
		Assert.False(Battle.readyText.IsHidden());
		Run("run 2.1");
		Assert.Single(Global.flyingTargetControllerList);
		Assert.True(Logged("plays clayShotSound"));

		ShootUntilTheResults(() => Global.flyingTargetControllerList.Cast<Component>().FirstOrDefault());
		Assert.True(Battle.scorePanel.activeInHierarchy);
		int normal = Field<int>("normalTargetHitCount"), bonus = Field<int>("bonusTargetHitCount");
		Assert.InRange(normal, 8, 16);
		Assert.InRange(bonus, 1, 5);
		// The fifth score line shows the normal and bonus counts and a third count of 0. The
		// reward is 20 per normal hit and 50 per bonus hit, so 10 and 2 give $300.
		Assert.Equal(normal + " / " + bonus + " / 0", Battle.scoreTexts[5].Text);
		Assert.Equal("0 / 2", Battle.scoreTexts[4].Text);
		Assert.Equal("$" + (normal * 20 + bonus * 50), Battle.scoreTexts[6].Text);
	}

	[Fact]
	public void AClayReachingTheGroundIsMissedAndParked() {
		StartBattle(0, 9);
		Run("run 8.1");
		FlyingTargetController clay = (FlyingTargetController)Global.flyingTargetControllerList[0];
		// A clay launched by 8.1 s and left alone is gone from the flying list 4 s later and
		// parked in the nominee list, with no hit counted.
		Run("run 4");
		Assert.DoesNotContain(clay, Global.flyingTargetControllerList.Cast<FlyingTargetController>());
		Assert.Contains(clay, Global.nomineeFlyingTargetControllerList.Cast<FlyingTargetController>());
		Assert.Equal(0, Field<int>("normalTargetHitCount"));
	}

	[Fact]
	public void ShootingRangePlacesEachRoundsBoardsAndCountsTheHits() {
		StartBattle(0, 19);
		Run("run 6.5");
		Assert.Equal(BattleSceneController.States.ShootingRange, Battle.state);
		// Round one puts up six boards, one of them a bonus board. A trigger press now leaves the
		// magazine at 30, and the boards start moving only 2 s later.
		Assert.Equal(6, Global.targetBoardControllerList.Count);
		Assert.Equal(1, Global.targetBoardControllerList.Count(board => board.targetBoardType == Global.TargetBoardTypes.Bonus));
		Run("tap OnTriggerButtonPressed");
		Assert.Equal(30, Global.remainWeaponAmmoCount);
		Assert.False(Global.targetBoardControllerList[0].doMove);
		Run("run 2");
		Assert.True(Global.targetBoardControllerList[0].doMove);

		// Danger boards are skipped, so only normal and bonus boards are shot.
		ShootUntilTheResults(() => Global.targetBoardControllerList.FirstOrDefault(board => board.targetBoardType != Global.TargetBoardTypes.Danger));
		Assert.True(Battle.scorePanel.activeInHierarchy);
		Assert.Equal(4, Field<int>("bonusTargetHitCount"));
		Assert.InRange(Field<int>("normalTargetHitCount"), 15, 20);
	}

	[Fact]
	public void BoardsSlideRiseOrSwingAndLeaveAtTheEndOfTheirAction() {
		StartBattle(0, 2);
		Run("run 7");
		Battle.DeployTargetBoard(Global.TargetBoardTypes.Normal, Global.TargetBoardActionTypes.OneWay, 10, 4, 0, Vector3.zero, Quaternion.identity);
		Battle.DeployTargetBoard(Global.TargetBoardTypes.Bonus, Global.TargetBoardActionTypes.UpAndDown, 0, 4, 0, Vector3.zero, Quaternion.identity);
		Battle.DeployTargetBoard(Global.TargetBoardTypes.Danger, Global.TargetBoardActionTypes.ComeAndGo, 10, 2, 2, Vector3.zero, Quaternion.identity);
		TargetBoardController[] boards = Global.targetBoardControllerList.ToArray();
		Run("run 1");
		Assert.All(boards, board => Assert.Equal(Vector3.zero, board.transform.position));
		// Until doMove is set no board moves, whatever its action.
		foreach (TargetBoardController board in boards) board.doMove = true;
		Run("run 1");
		// Once moving, the one-way board slides 2.5 units a second, covering 10 in 4 s. The
		// up-and-down board stands at y 3 after 2 s. The come-and-go board reaches x 10 in 1 s and
		// is back near 0 after 2 s.
		Assert.Equal(new Vector3(2.5f, 0, 0), boards[0].transform.position);
		Assert.Equal(new Vector3(10, 0, 0), boards[2].transform.position);
		Run("run 1");
		Assert.Equal(new Vector3(5, 0, 0), boards[0].transform.position);
		Assert.Equal(new Vector3(0, 3, 0), boards[1].transform.position);
		Assert.Equal(0f, boards[2].transform.position.x, 1);
		Run("run 2.1");
		Assert.Empty(Global.targetBoardControllerList);
		// Once every action has ended, all three boards have left the active list and sit in the
		// nominee list in deploy order.
		Assert.Equal(boards, Global.nomineeTargetBoardControllerList);

		Battle.DeployTargetBoard(Global.TargetBoardTypes.Bonus, Global.TargetBoardActionTypes.OneWay, 10, 4, 0, Vector3.zero, Quaternion.identity);
		// A new bonus board reuses the parked bonus board, boards[1], not the first board in the
		// parked list.
		Assert.Same(boards[1], Global.targetBoardControllerList[0]);
	}
}
