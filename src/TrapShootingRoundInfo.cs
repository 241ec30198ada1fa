using System.Collections.Generic;

/// <summary>
/// One round of a trap-shooting stage: numberOfTimes launches, each drawing a clay type from the
/// nominee list, targetCountAtOnce clays a launch with interval seconds between them.
/// </summary>
public class TrapShootingRoundInfo
{
	public int numberOfTimes;
	public int targetCountAtOnce;
	public float interval;
	public List<Global.FlyingTargetTypes> nomineeTargetTypeList = new List<Global.FlyingTargetTypes>();
}
