/*
 * Scales a shown weapon by the first preset with its type; with no match its scale is left
 * unchanged.
 */
using UnityEngine;

public class MenuArmorySizeCorrection : MonoBehaviour
{
	[System.Serializable]
	public class Preset
	{
		public int weaponType;
		public Vector3 localScale;
	}

	public Preset[] presets;

	public void CorrectSize(int weaponType, GameObject weapon)
	{
		foreach (Preset preset in presets)
		{
			if (preset.weaponType == weaponType)
			{
				weapon.transform.localScale = preset.localScale;
				break;
			}
		}
	}
}
