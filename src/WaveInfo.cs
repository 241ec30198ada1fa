/// <summary>
/// One wave of a stage: unitCount units of one type and level.
/// </summary>
public class WaveInfo
{
	public Global.UnitTypes unitType;
	public int unitLevel;
	public int unitCount;
}
