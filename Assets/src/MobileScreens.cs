using UnityEngine;

// Screen shapes the GUI has layout overrides for; GetConsent tells whether this screen is of that shape.
public static class MobileScreens
{
	public enum ScreenResolutionEnum
	{
		Ratio4x3,
		Ratio3x2,
		Ratio16x10,
		Ratio16x9
	}

	private static readonly float[] ratios = { 4f / 3f, 3f / 2f, 16f / 10f, 16f / 9f };

	public static bool GetConsent(ScreenResolutionEnum resolution)
	{
		// Uses the long side over the short side, so orientation does not matter: 1920x1080 gives
		// 1.778, which is within 0.05 of 16:9.
		float aspect = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
		return Mathf.Abs(aspect - ratios[(int)resolution]) < 0.05f;
	}
}
