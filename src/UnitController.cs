using UnityEngine;

/// <summary>
/// A unit of the battle. DeployUnit sets its type, level, camp and material and calls Deploy; it
/// joins the enemy list, takes damage and dies, and WorkOut parks it in the reuse list.
/// </summary>
public class UnitController : MonoBehaviour {
	public Global.EntityTypes entityType;
	public Global.UnitTypes unitType;
	public int level;
	public Global.CampTypes campType;
	public bool isElite;
	public Material orgMaterial;
	public float hp;

	protected GameObject thisGameObject;

	protected virtual void Awake() {
		thisGameObject = gameObject;
	}

	/// <summary>
	/// Hit points come from the unit table, raised by half for each level and doubled for an elite;
	/// difficulty 0 halves them and hard multiplies them by 1.35, as the enemy info panel shows.
	/// </summary>
	public virtual void Deploy(Vector3 position, Quaternion rotation) {
		transform.position = position;
		transform.rotation = rotation;
		thisGameObject.SetActiveRecursively(true);

		hp = Global.unitHpRatings[(int)unitType] * (1f + 0.5f * level) * (isElite ? 2f : 1f) * DifficultyRate(1f, 0.5f, 1.35f);
		Global.enemyUnitControllerList.Add(this);
	}

	protected static float DifficultyRate(float normal, float easy, float hard) {
		if ((int)Global.currentStageInfo.stageDifficultyType == 0) {
			return easy;
		}
		return Global.currentStageInfo.stageDifficultyType == Global.DifficultyTypes.Hard ? hard : normal;
	}

	/// <summary>
	/// Returns true when this hit killed the unit.
	/// </summary>
	public bool TakeDamage(float damage) {
		if (hp <= 0f) {
			return false;
		}
		hp -= damage;
		Global.sceneController.OnShowDamage(damage);
		if (hp > 0f) {
			return false;
		}

		Global.sceneController.OnEnemyKilled(unitType, level);
		Global.totalKillsCount++;
		PlayerPrefs.SetInt("total_kills_count", Global.totalKillsCount);
		CheckTotalAchievements(Global.totalKillsCount, Global.AchievementTypes.TotalKills5000, Global.AchievementTypes.TotalKills100000);

		Vector3 chest = transform.position + new Vector3(0f, 2f, 0f);
		for (int i = 0; i < 2; i++) {
			Global.sceneController.DeployFlesh((Global.FleshTypes)Random.Range(0, 4), chest, Quaternion.identity,
				new Vector3(Random.Range(-1f, 1f), 1f, Random.Range(-1f, 1f)), Random.Range(10f, 20f));
		}
		Global.sceneController.DeployEffect(Global.EffectTypes.BloodSplat, chest, Quaternion.identity);
		Global.sceneController.DeployEffect(Global.EffectTypes.BloodGround, new Vector3(chest.x, 0f, chest.z), Quaternion.identity);

		WorkOut();
		return true;
	}

	public virtual void WorkOut() {
		thisGameObject.SetActiveRecursively(false);
		Global.enemyUnitControllerList.Remove(this);
		if (!Global.nomineeUnitControllerList.Contains(this)) {
			Global.nomineeUnitControllerList.Add(this);
		}
	}

	/// <summary>
	/// Grants each achievement from first to last whose to-do amount the total has reached.
	/// </summary>
	public static void CheckTotalAchievements(int total, Global.AchievementTypes first, Global.AchievementTypes last) {
		for (Global.AchievementTypes type = first; type <= last; type++) {
			if (total >= Global.achievementToDoAmountList[(int)type]) {
				Global.sceneController.CheckAchievement(type);
			}
		}
	}

	/// <summary>
	/// An explosion: every enemy within radius (on the ground plane) takes the damage. Returns the
	/// number killed; mine kills are added to the saved land-mine total.
	/// </summary>
	public static int DamageEnemiesInRadius(Vector3 center, float radius, float damage, bool byMine) {
		int kills = 0;
		foreach (UnitController unit in Global.enemyUnitControllerList.ToArray()) {
			Vector3 offset = unit.transform.position - center;
			if (new Vector3(offset.x, 0f, offset.z).magnitude <= radius && unit.TakeDamage(damage)) {
				kills++;
			}
		}
		if (byMine && kills > 0) {
			Global.totalTrapKillsCounts[0] += kills;
			PlayerPrefs.SetInt("total_trap_kills_count_00", Global.totalTrapKillsCounts[0]);
			CheckTotalAchievements(Global.totalTrapKillsCounts[0], Global.AchievementTypes.TotalLandMineKills100, Global.AchievementTypes.TotalLandMineKills1000);
		}
		return kills;
	}
}
