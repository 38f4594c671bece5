/// <summary>
/// Upgrade stage of a rifle part, holding the attribute deltas it adds.
/// </summary>
public class WeaponPartStage : BattleItemPartStage
{
	public WeaponAttributes attributes;
}
