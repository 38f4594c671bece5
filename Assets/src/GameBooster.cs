/*
 * Drives one in-battle booster button from the player's booster data. Start resolves the booster
 * type from the GameObject's lower-cased name, reads its price from the shop, and shows the price
 * and count. Update polls SAUser every frame. A change in the booster's on state calls
 * OnBoosterOnDelayed or OnBoosterOffDelayed, which swap the location booster to its timer view and
 * tint the bullet scope. The button is recolored each frame from the palette of the current HUD
 * skin.
 */
using System;
using UnityEngine;

public class GameBooster : MonoBehaviour {

	public GameObject onState;
	public GameObject offState;
	public GameObject timeState;
	public tk2dTextMesh costMesh;
	public tk2dTextMesh valueMesh;
	public tk2dTextMesh timeValueMesh;
	public int cost;
	public tk2dSprite scope;
	protected SniperArena.BoosterTypes type;
	protected bool booster_on;

	public class Colors
	{
		public Color gray;
		public Color orange;
		public Color red;
		public Color white;
	}
	private static Colors standart = new Colors { 
		gray = new Color(227f/255, 227f/255, 227f/255, 179f/255), 
		orange = new Color(255f/255, 180f/255, 0, 1),
		red = Color.red,
		white = Color.white
	};
	/// <summary>
	/// The custom palettes lower alpha to 154/255; customV differs from custom only in its white
	/// entry.
	/// </summary>
	private static Colors custom = new Colors { 
		gray = new Color(227f/255, 227f/255, 227f/255, 104f/255), 
		orange = new Color(255f/255, 180f/255, 0, 154f/255),
		red = new Color32(0xFF, 0, 0, 154),
		white = new Color32(0xFF, 0xFF, 0xFF, 154),
	};
	private static Colors customV = new Colors { 
		gray = new Color(227f/255, 227f/255, 227f/255, 104f/255), 
		orange = new Color(255f/255, 180f/255, 0, 154f/255),
		red = new Color32(0xFF, 0, 0, 154),
		white = new Color32(0x30, 0x65, 0x5D, 154),
	};

	public static Colors GetColors()
	{
		// The custom palettes are used only with the custom skin, and customV only when
		// GameSpecialDevice.power is also set.
		return HudSkin.current == HudSkin.Skin.custom? (GameSpecialDevice.power?customV:custom) : standart;
	}

	void Start ()
	{
		// The GameObject name must match an enum value after lowering, otherwise Enum.Parse
		// throws.
		type = (SniperArena.BoosterTypes)System.Enum.Parse(typeof(SniperArena.BoosterTypes), name.ToLower());
		foreach (ShopItem item in Shop.items[3].Values) {
			// Shop booster ids are 1 plus the type index times 3, so index 2 matches item 7. If
			// nothing matches, cost keeps its inspector value.
			if(item.group == Shop.Groups.Boosters && item.item_id == 1 + ((int)type * 3)) {
				cost = item.price;
				break;
			}
		}
		costMesh.text = cost.ToString();
		costMesh.Commit();
		valueMesh.text = SAUser.boosters[(int)type].ToString();
		valueMesh.Commit();
		offState.SetActive(false);
		onState.SetActive(true);
		GetComponent<Collider>().enabled = true;
	}

	private void SetColor (Color c)
	{
		foreach (tk2dSprite s in onState.GetComponentsInChildren<tk2dSprite>()) {
			s.color = c;
		}
		valueMesh.color = c;
		// timeState is optional; only buttons that have one get their timer view recolored.
		if(timeState!=null){
			foreach (tk2dSprite s2 in timeState.GetComponentsInChildren<tk2dSprite>()) {
				s2.color = c;
			}
			timeValueMesh.color = c;
		}
	}

	private void Update ()
	{
		var colors = GetColors();
		if (!booster_on && SAUser.GetBoosterState(type))
			OnBoosterOnDelayed();
		if (booster_on && !SAUser.GetBoosterState(type))
			OnBoosterOffDelayed();
		if (booster_on) {
			// Active boosters show red when permanent and orange otherwise. Inactive ones show
			// white while the player has any left, and gray at zero.
			SetColor(SAUser.GetBoosterPermanentState(type)? colors.red: colors.orange);
		} else {
			SetColor(SAUser.boosters[(int)type] > 0? colors.white: colors.gray);
		}
		valueMesh.text = SAUser.boosters[(int)type].ToString();
		valueMesh.Commit();
		// Only the location booster shows a countdown value, and only while it is active.
		if(type == SniperArena.BoosterTypes.location && SAUser.GetBoosterState(SniperArena.BoosterTypes.location)){
			timeValueMesh.text = SAUser.GetBoosterValue(SniperArena.BoosterTypes.location).ToString();
			timeValueMesh.Commit();
		}
	}

	private void OnBoosterOnDelayed()
	{
		if(type == SniperArena.BoosterTypes.location){
			onState.SetActive(false);
			timeState.SetActive(true);
		}
		if(type == SniperArena.BoosterTypes.bullet && scope!=null){
			scope.color = Color.red;
		}
		valueMesh.text = SAUser.boosters [(int)type].ToString ();
		valueMesh.Commit ();
		booster_on = true;
	}

	private void OnBoosterOffDelayed()
	{
		// Checking activeSelf lets buttons without a timer view keep onState as it is.
		if (timeState!=null && timeState.activeSelf) {
			timeState.SetActive(false);
			onState.SetActive(true);
		}
		if(type == SniperArena.BoosterTypes.bullet && scope!=null){
			scope.color = Color.white;
		}
		booster_on = false;
	}

	private void OnDestroy()
	{

	}
}
