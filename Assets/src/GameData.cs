// The tutorial's final step reached, -1 until then (MenuMyFriends lets the ratings be pressed after it).
public static class GameData
{
	/// <summary>
	/// Static, so the value persists across scene loads until the app restarts.
	/// </summary>
	public static int tutorial_final_step = -1;
}
