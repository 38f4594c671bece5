/// <summary>
/// Helmet part whose type is one of five slots, armor through smart.
/// </summary>
public class HelmetPart : BattleItemPart<HelmetPart.HelmetPartType, HelmetPartStage>
{
	public enum HelmetPartType
	{
		armor = 0,
		battery = 1,
		special = 2,
		secretiveness = 3,
		smart=4
	}
}
