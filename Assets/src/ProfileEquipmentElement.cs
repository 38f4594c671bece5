using UnityEngine;

// A row of the profile's rifle or helmet list: a click shows that item in the preview.
public class ProfileEquipmentElement : MonoBehaviour
{
	public tk2dTextMesh textMesh1;
	public tk2dTextMesh textMesh2;

	private PlayerProfile.Weapon weapon;
	private PlayerProfile.Helmet helmet;
	private ProfileEquipmentsMenu menu;

	/// <summary>
	/// Only the item that matches the menu's activeEquipment is used. The other is a blank
	/// instance.
	/// </summary>
	public void Init(PlayerProfile.Weapon weapon, PlayerProfile.Helmet helmet, ProfileEquipmentsMenu menu)
	{
		this.weapon = weapon;
		this.helmet = helmet;
		this.menu = menu;
		// Call this once per row: each call adds another OnClick handler.
		GetComponent<tk2dUIItem>().OnClick += OnClick;
	}

	void OnClick()
	{
		menu.CustomInit(weapon, helmet);
	}
}
