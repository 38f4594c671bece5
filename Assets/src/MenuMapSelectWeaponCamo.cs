/*
 * Shows up to four tuning badges for the active weapon and helmet (weapon camo, weapon handling,
 * helmet camo, helmet aero), each with its remaining uses and an icon. Every enable rebuilds the
 * row: a badge appears only if its type is above 0 and its count is not negative, and the visible
 * badges are packed leftward in that order.
 */
using UnityEngine;

public class MenuMapSelectWeaponCamo : MonoBehaviour {


	public GameObject weaponCamo;
	public tk2dTextMesh weaponCamoValueMesh;
	public RemoteSpriteRender weaponCamoIcon;

	public GameObject weaponHandling;
	public tk2dTextMesh weaponHandlingValueMesh;
	public RemoteSpriteRender weaponHandlingIcon;


	public GameObject helmetCamo;
	public tk2dTextMesh helmetCamoValueMesh;
	public RemoteSpriteRender helmetCamoIcon;
	
	public GameObject helmetAero;
	public tk2dTextMesh helmetAeroValueMesh;
	public RemoteSpriteRender helmetAeroIcon;


	private Weapon activeweapon;
	private Helmet activehelmet;

	private int positionCount;

	/// <summary>
	/// When set, one use (count_replay) is taken off before display, e.g. 3 left shows 2, and 0
	/// left hides the badge.
	/// </summary>
	public bool count_minus;

	private int count_replay = -1;

	void OnEnable() {
		activeweapon = Weapons.GetActiveWeapon();
		activehelmet = Helmets.GetActiveHelmet();

		// Reset so the layout starts again from the first slot on each enable.
		positionCount = 0;
		count_replay = 1;

		int camo_count = activeweapon.camo_leftuses;
		if (count_minus)
		{
			camo_count -= count_replay;
		}
		if (activeweapon.camo_type <= 0 || camo_count < 0) {
			weaponCamo.SetActive(false);
		} else {
			weaponCamo.SetActive(true);
			weaponCamoValueMesh.text = camo_count.ToString();
			string spriteName = Tunings.NameSquare(Tunings.TuningGroups.WeaponCamo, activeweapon.camo_type);
			weaponCamoIcon.SetSprite("tunings/" + spriteName, spriteName + ".png");
			SetPosition(weaponCamo);
		}

		int weapon_handling_count = activeweapon.handling_leftuses;
		if (count_minus)
		{
			weapon_handling_count -= count_replay;
		}
		if (activeweapon.handling_type <= 0 || weapon_handling_count < 0) {
			weaponHandling.SetActive(false);
		} else {
			weaponHandling.SetActive(true);
			weaponHandlingValueMesh.text = weapon_handling_count.ToString();
			weaponHandlingIcon.SetSprite("tunings/" + activeweapon.HandlingName, activeweapon.HandlingName + ".png");
			SetPosition(weaponHandling);
		}

		camo_count = activehelmet.camo_leftuses;
		if (count_minus)
		{
			camo_count -= count_replay;
		}
		if (activehelmet.camo_type <= 0 || camo_count < 0) {
			helmetCamo.SetActive(false);
		} else {
			helmetCamo.SetActive(true);
			helmetCamoValueMesh.text = camo_count.ToString();
			string spriteName = Tunings.NameSquare(Tunings.TuningGroups.HelmetCamo, activehelmet.camo_type);
			helmetCamoIcon.SetSprite("tunings/" + spriteName, spriteName + ".png");
			SetPosition(helmetCamo);
		}

		int helmet_aero_count = activehelmet.aero_leftuses;
		if (count_minus)
		{
			helmet_aero_count -= count_replay;
		}
		if (activehelmet.aero_type <= 0 || helmet_aero_count < 0) {
			helmetAero.SetActive(false);
		} else {
			helmetAero.SetActive(true);
			helmetAeroValueMesh.text = helmet_aero_count.ToString();
			helmetAeroIcon.SetSprite("tunings/" + activehelmet.AeroName, activehelmet.AeroName + ".png");
			SetPosition(helmetAero);
		}
	}

	private void SetPosition(GameObject tuning)
	{
		// Slots step 180 units left from -78, giving -78, -258, -438 and -618; y and z are kept.
		int positionX = -78 - (positionCount*180);
		positionCount++;
		tuning.transform.localPosition = new Vector3(positionX, tuning.transform.localPosition.y, tuning.transform.localPosition.z);
	}
}
