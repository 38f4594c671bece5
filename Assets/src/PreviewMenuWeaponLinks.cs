/*
 * Gathers the weapon preview block's parts as inspector links; its one action writes the
 * description line.
 */
using UnityEngine;

// The parts of the weapon preview block
public class PreviewMenuWeaponLinks : MonoBehaviour
{
	public MenuWeaponLoaded weaponLoaded;
	public LoadingBundle weaponsLoading;
	public GameObject modelblock;
	public GameObject camoblock;
	public MenuWeaponLights lights;
	public MenuPreviewWeaponPosCorrection posCorrection;
	public MenuPreviewWeaponSizeCorrection posScale;
	public tk2dTextMesh desc;

	public void UpdateDesc(string name, string bonus)
	{
		// Joined with no separator, so any spacing must already be inside name or bonus.
		desc.text = name + bonus;
	}
}
