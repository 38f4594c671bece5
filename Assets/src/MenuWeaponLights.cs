/*
 * Sets the three menu lights either to one uniform intensity or to the intensities of a preset
 * matched by weapon type.
 */
using System;
using UnityEngine;

public class MenuWeaponLights : MonoBehaviour {

	public Light baseLight;
	public Light backLight;
	public Light supportLight;

	public Preset[] presets;

	[Serializable]
	public class Preset
	{
		public int weaponType;
		public float baseIntensity;
		public float backIntensity;
		public float supportIntensity;		
	}

	void OnEnable()
	{
	}

	/// <summary>
	/// The first preset whose weaponType matches wins; with no match the lights keep their current
	/// intensities.
	/// </summary>
	public void SetLightsForWeapon(int type)
	{
		foreach (Preset preset in presets)
		{
			if (preset.weaponType == type)
			{
				baseLight.intensity = preset.baseIntensity;
				backLight.intensity = preset.backIntensity;
				supportLight.intensity = preset.supportIntensity;
				break;
			}
		}
	}

    public void SetLightsOne()
    {
        baseLight.intensity = 1.1f;
        backLight.intensity = 1.1f;
        supportLight.intensity = 1.1f;
    }
}
