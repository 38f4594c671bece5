/*
 * Handles clicks on one booster button in battle. With boosters in stock, a click sends a use or
 * off request to the socket server and sets SAUser.booster_pending. With none, it opens a buy
 * confirmation panel, revealed through a mask animation, whose buy button spends crystals. Sibling
 * buttons share currenttype to track whose panel is open, and a press elsewhere closes it through
 * OnAnyPress. Keys 1 to 3 simulate clicks on the matching buttons.
 */
using UnityEngine;

public class GameBoosters : MonoBehaviour {

	public SniperArena.BoosterTypes type;
	public tk2dUIItem buybutton;
	public tk2dUIMask mask;
	public GameObject confirm;
	private bool showconfirm = false;
	private Vector2 maskclosescale;
	public float animspeed = 7.5f;
	private float velo = 0;

	private SniperArena.BoosterTypes currenttype;
	private ShopItem buyItem;
	private tk2dUIItem btn;

	/// <summary>
	/// Counts unscaled seconds, so time scale does not affect it. IsDone becomes true once more
	/// than one second has passed since Reset.
	/// </summary>
	public struct Triger
	{
		private float counter;
		public void Reset()
		{
			counter = 0;
		}
		public	void Iterate()
		{
			counter += Time.unscaledDeltaTime;
		}
		public bool IsDone()
		{
			return counter > 1f;
		}
	}
	private Triger triger;

	void Start ()
	{
		// The mask's starting size is the closed size that Off and each reopening restore.
		maskclosescale = mask.size;
		GetComponent<tk2dUIItem>().OnClick += OnClick;
		buybutton.OnClick += OnBuyBooster;
		tk2dUIManager.Instance.OnAnyPress += OnAnyPress;
		currenttype = (SniperArena.BoosterTypes)System.Enum.Parse(typeof(SniperArena.BoosterTypes), name.ToLower());
		foreach (ShopItem item in Shop.items[3].Values) {
			if(item.group == Shop.Groups.Boosters && item.item_id == 1 + ((int)currenttype * 3)) {
				buyItem = item;
				break;
			}
		}
		btn = GetComponent<tk2dUIItem>();
	}

	private void OnBuyBooster()
	{
		// Without enough crystals nothing happens and the panel stays open.
		if (Money.Cry >= buyItem.price) {
			Money.Pay(buyItem.price, Money.MoneyTypes.Crystals);
			SocketServerLink.Instance.BuyBoosterInBattle(buyItem);
			Sounds.gameMenu.PlaySound("waste_gems");
			Off();
		}
	}

	public void OnAnyPress()
	{
		// Only the button whose panel was opened last reacts. The first non-null pressed item
		// closes the panel unless it is this button or its buy button.
		if (type == currenttype) {
			foreach (var item in tk2dUIManager.Instance.PressedUIItems) {
				if(item != null) {
					if (item != GetComponent<tk2dUIItem>() && item != buybutton)
					{
						Off();
					}
					break;
				}
			}
			var pressed = tk2dUIManager.Instance.PressedUIItem;
			if (pressed != null && pressed != GetComponent<tk2dUIItem>() && pressed != buybutton) {
				Off();
			}
		}
	}

	private void OnClick()
	{
		// During the first battles, the first click on each booster type only shows an explanatory
		// dialog. PlayerPrefs remembers this under "BOOSTER_" plus the type name, so the dialog
		// appears once.
		if (SAUser.battles_counter <= ServerData.NEWBIE_BATTLES_COUNTER_2) {
			string index = "BOOSTER_" + type.ToString().ToUpper();
			if (PlayerPrefs.GetInt (index, 0) == 0) {
				var dlg = DialogCamera.Instance.CreateDailog<MessageGirl01Dialog>("MessageGirl04Dialog");
				dlg.SetHeader (Localization.GetTranslationForWordIndex (index + "_HEADER"));
				dlg.SetMessage (Localization.GetTranslationForWordIndex (index + "_TEXT"));
				dlg.okbutton.OnClick += () => { dlg.Close (); };
				dlg.Show ();
				PlayerPrefs.SetInt (index, 1);
				PlayerPrefs.Save ();
				return;
			}
		}
		if (SAUser.boosters[(int)type] > 0) {
			if (!SAUser.booster_pending) {
				var state = SAUser.GetBoosterState(type);
				// For the booster at index 0, an active non-permanent state more than one second
				// after the last toggle is treated as off. The click then sends UseBooster with
				// false instead of true.
				if (state && (int)type == 0 && !SAUser.GetBoosterPermanentState(type) && triger.IsDone()) {
					state = false;
				}
				if (state) {
					if (SAUser.GetBoosterPermanentState(type)) {
						SocketServerLink.Instance.OffBooster((int)type);
						if ((int)type == 0) {
							triger.Reset();
						}
					} else {
						SocketServerLink.Instance.UseBooster((int)type, true);
					}
				}  else {
					SocketServerLink.Instance.UseBooster((int)type, false);
					if ((int)type == 0) {
						triger.Reset();
					}
				}
				// Blocks further requests from every booster button until booster_pending is
				// cleared.
				SAUser.booster_pending = true;
			}
			
		} else {
			if(!showconfirm){
				// A mask height of 0 means the panel is fully shown, so a second click on the same
				// button closes it.
				if(mask.size.y == 0 && currenttype == type){
					Off();
				}else{
					// Closes every sibling panel and points them all at this type, so afterwards
					// only this button's OnAnyPress passes its type check.
					GameBoosters[] allbtns = transform.parent.GetComponentsInChildren<GameBoosters>();
					foreach (GameBoosters b in allbtns) {
						b.currenttype = type;
						b.Off();
					}
					showconfirm = true;
					confirm.SetActive(true);
					foreach (tk2dSlicedSprite sp in confirm.GetComponentsInChildren<tk2dSlicedSprite>(false)) {
						if (sp.name == "Background") {
							var hh3 = sp.CurrentSprite.name;
							// Uses the active button sprite only when the player's crystals cover
							// the price.
							var tt = (Money.Cry >= buyItem.price ? "BtnBlue" : "BtnUnactive");
							if (hh3 != tt) {
								sp.SetSprite (tt);
							}
						}
					}
					mask.size = maskclosescale;
					mask.Build();
					velo = 0;
				}
			}
		}
	}

	private void Update ()
	{
		triger.Iterate();
		// The && operator binds tighter than ||, so each key triggers only the button of its own
		// booster type.
		if (Input.GetKeyDown (KeyCode.Alpha1) && (int)type == 0 || Input.GetKeyDown (KeyCode.Alpha2) && type == SniperArena.BoosterTypes.bullet || Input.GetKeyDown (KeyCode.Alpha3) && type == SniperArena.BoosterTypes.location) {
			if (btn.gameObject.activeSelf) { 
				btn.SimulateClick();
			}
		}
		if(showconfirm){
			// Eases the mask height toward 0, then snaps it to 0 once it is 5 or less and stops
			// animating.
			mask.size = new Vector2(mask.size.x, Mathf.SmoothDamp(mask.size.y, 0, ref velo, animspeed * Time.deltaTime));
			mask.Build();
			if(mask.size.y <= 5){
				mask.size.y = 0;
				mask.Build();
				showconfirm = false;
			}
		}
	}

	public void Off()
	{
		if(confirm.activeSelf){
			mask.size = maskclosescale;
			mask.Build();
			showconfirm = false;
			confirm.SetActive(false);
		}
	}

	private void OnDestroy()
	{
		// Unsubscribes from the singleton manager so the destroyed button no longer receives
		// presses.
		tk2dUIManager.Instance.OnAnyPress -= OnAnyPress;
	}
}
