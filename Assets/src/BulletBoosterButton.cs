using UnityEngine;

// The bullet booster button of the battle HUD; the times (UTC seconds) of the player's last shot and last look around.
public class BulletBoosterButton : MonoBehaviour
{
	/// <summary>
	/// Static, so every button shares the same pair of values.
	/// </summary>
	public static int NoShootTime;
	public static int LastMoveTime;
}
