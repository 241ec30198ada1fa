using System.Collections.Generic;

/// <summary>
/// One stage (a day) of a chapter: its type, difficulty, barrels, defense-line step and waves, and
/// the rounds of a bonus stage.
/// </summary>
public class StageInfo
{
	public string title;
	public Global.StageTypes stageType;
	public Global.DifficultyTypes stageDifficultyType;
	public int barrelCount;
	public int defenseLineStep;
	public List<WaveInfo> waveInfoList = new List<WaveInfo>();
	public List<TrapShootingRoundInfo> trapShootingRoundInfoList = new List<TrapShootingRoundInfo>();
	public List<ShootingRangeRoundInfo> shootingRangeRoundInfoList = new List<ShootingRangeRoundInfo>();
}
