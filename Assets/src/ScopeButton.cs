using UnityEngine;

// The scope button of the battle HUD; ShootOutZoomCount counts the shots fired without the scope since it was last used.
public class ScopeButton : MonoBehaviour
{
	/// <summary>
	/// Static, so the count survives the HUD being destroyed and rebuilt.
	/// </summary>
	public static int ShootOutZoomCount;
}
