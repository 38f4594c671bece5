/// <summary>
/// Upgrade stage of a helmet part, carrying the attribute deltas it adds.
/// </summary>
public class HelmetPartStage : BattleItemPartStage
{
	public HelmetAttributes attributes;
}
