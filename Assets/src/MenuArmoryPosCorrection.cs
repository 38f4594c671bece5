/*
 * Moves a shown weapon to the position of the first preset with its type; with no match it stays
 * where it is.
 */
using UnityEngine;

public class MenuArmoryPosCorrection : MonoBehaviour
{
	[System.Serializable]
	public class Preset
	{
		public int weaponType;
		public Vector3 position;
	}

	public Preset[] presets;

	public void CorrectPosition(int weaponType, GameObject weapon)
	{
		foreach (Preset preset in presets)
		{
			if (preset.weaponType == weaponType)
			{
				weapon.transform.localPosition = preset.position;
				break;
			}
		}
	}
}
