/// <summary>
/// Shared store of the player's rank points, read by the profile header when it shows the player's
/// own profile.
/// </summary>
public static class Rankpoints {
	public static long Value;
}
