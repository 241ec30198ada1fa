/// <summary>
/// One round of a shooting-range stage: totalTargetCount boards, of which bonusTargetCount are bonus
/// boards and dangerTargetCount danger boards; the rest are normal.
/// </summary>
public class ShootingRangeRoundInfo
{
	public int totalTargetCount;
	public int bonusTargetCount;
	public int dangerTargetCount;
}
