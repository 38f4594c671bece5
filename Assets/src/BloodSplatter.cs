using UnityEngine;

// Blood on the screen when the player is hit: an impact shows the sprite, the stronger the more opaque, then it fades.
public class BloodSplatter : MonoBehaviour
{
	public tk2dSprite sprite;
	public float fadeTime = 1.5f;

	public bool ImpactLow;
	public bool ImpactMedium;
	public bool ImpactHigh;

	void Update()
	{
		Color c = sprite.color;
		float impact = ImpactHigh ? 1f : ImpactMedium ? 0.66f : ImpactLow ? 0.33f : 0;
		ImpactLow = ImpactMedium = ImpactHigh = false;
		// A hit can only raise alpha. With a 1.5 s fade, full opacity drains to nothing in 1.5
		// seconds.
		c.a = Mathf.Max(impact, c.a - Time.deltaTime / fadeTime);
		sprite.color = c;
	}
}
