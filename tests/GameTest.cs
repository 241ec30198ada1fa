using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game on a fresh device through the host, as the example does, with the
/// stand-ins printing into Engine.log instead of the console; no script may throw along the way.
/// </summary>
public abstract class GameTest : System.IDisposable {
	protected GameTest() {
		Engine.Output = null;
		Host.Start(null);
	}

	/// <summary>No script may have thrown along the way.</summary>
	public void Dispose() {
		Assert.DoesNotContain(Engine.log, line => line.StartsWith("[Exception]"));
	}

	protected static void Run(params string[] lines) {
		foreach (string line in lines) Host.Execute(line);
	}

	protected static bool Logged(string text) {
		return Engine.log.Any(line => line.Contains(text));
	}

	protected static T Field<T>(string path) {
		return (T)Host.Resolve(path);
	}

	protected static BattleSceneController Battle {
		get { return (BattleSceneController)Host.Controller; }
	}

	/// <summary>A new game on the slot, its stage set to the given day index, and BattleScene loaded.</summary>
	protected static void StartBattle(int slot, int stage) {
		if (slot == 1) PlayerPrefs.SetInt("survival_mode_unlocked", 1);
		Run("run 1", "load SlotScene", "run 1", "tap slotButtons[" + slot + "]");
		Global.currentStageIdxs[slot] = stage;
		PlayerPrefs.SetInt("current_stage_idx_in_slot_0" + slot, stage);
		Run("run 2");
	}
}
