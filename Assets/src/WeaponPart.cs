/// <summary>
/// Rifle part whose type is one of nine slots, buttstock through trigger.
/// </summary>
public class WeaponPart : BattleItemPart<WeaponPart.WeaponPartType, WeaponPartStage>
{
	public enum WeaponPartType
	{
		buttstock = 0,
		sight = 1,
		silencer = 2,
		barrel = 3,
		smart = 4,
		magazine = 5,
		bipod = 6,
		bullets = 7,
		trigger = 8
	}
}
