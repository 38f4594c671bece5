 
/// <summary>
/// Drives one state button of the weapon handling service panel. Its inherited buttonType decides
/// what it shows: a price or free-install view, a remaining-battles badge, a required-rank,
/// required-cup or required-tuning hint, or the installed state. For an empty weapon slot, a click
/// leads to BuyHandle, sometimes after a replace confirmation. BuyHandle pays in the tuning's
/// currency, sends a tuning purchase to the server and locks input. The server's OnTuningBuyed
/// event then sets the weapon's handling, reapplies stats, shows the installed button and unlocks
/// input. The parent MenuWeaponServiceButtons supplies menuCamo for every tuning and weapon lookup.
/// </summary>
public class MenuWeaponServiceButton : MenuStateButton 
{ 
	public UnityEngine.GameObject MenuLights; 
	private UnityEngine.Transform spinLight; 
	private MenuWeaponServiceButtons menuCamBtns; 
 
	void Update() 
	{ 
		// Spins spiner about its local Z axis at angle degrees per second; scaling by deltaTime
		// keeps the speed independent of frame rate.
		if(spiner != null) { 
			spiner.Rotate( new UnityEngine.Vector3(0f, 0f, angle * UnityEngine.Time.deltaTime) );	 
		} 
	} 
 
	void Awake() 
	{ 
		// Only empty, required and requiredCup buttons react to clicks; installed and
		// requiredTuning buttons are display-only.
		if(buttonType == MenuStateButton.ButtonType.empty || buttonType == MenuStateButton.ButtonType.required || buttonType == MenuStateButton.ButtonType.requiredCup) { 
			button.OnClick += OnClick; 
		} 
 
		// Lazy lookup of the parent container; SetCost and SetRemains repeat the same check, so
		// whichever runs first fills the field.
		if(menuCamBtns == null) 
			menuCamBtns = transform.parent.GetComponent<MenuWeaponServiceButtons>(); 
 
	} 
 
	public override void SetCost(int value) 
	{ 
		cost = value;     
		 
		if(menuCamBtns == null) 
			menuCamBtns = transform.parent.GetComponent<MenuWeaponServiceButtons>(); 
 
		// Only an empty slot in the weapon section gets the currency and free-install handling;
		// every other button just has its cost labels rewritten below.
		if(buttonType == MenuStateButton.ButtonType.empty && menuCamBtns.menuCamo.item == SniperArena.Items.weapon) { 
			// Green sprites mark a dollar price and blue a crystal price; any other money type
			// leaves both sets as they were.
			if(menuCamBtns.menuCamo.GetTuning().moneytype == Money.MoneyTypes.Dollars) { 
				blueSpites.SetActive(false); 
				greenSprites.SetActive(true); 
			} else if(menuCamBtns.menuCamo.GetTuning().moneytype == Money.MoneyTypes.Crystals) { 
				greenSprites.SetActive(false); 
				blueSpites.SetActive(true); 
			} 
			 
			yelowSprites.SetActive(false); 
			// Brings the button out of a waiting state left by an earlier purchase and restores
			// the Buy or Install caption, which depends on cost having been set above.
			InputEnabled(true); 
			 
			int left_uses = 0; 
			// A zero cost means a stored reward makes the install free, so the yellow set and the
			// reward's battle count are shown. left_uses is the total reward minus this one,
			// clamped at zero: a total of 5 and a reward of 3 gives 2.
			if(value == 0) {  
				greenSprites.SetActive(false); 
				blueSpites.SetActive(false); 
				yelowSprites.SetActive(true); 
				 
				Tunings.Tuning tuning = menuCamBtns.menuCamo.GetTuning(); 
				int reward = ServerData.GetTuningReward(tuning.tuningGroup, tuning.tuningType); 
				amountText.text = string.Format(Localization.GetTranslationForWordIndex("LEFT_BATTLES_2"), reward, Localization.GetTranslationForWordIndex("BATTLES", reward)); 
				 
				left_uses = System.Math.Max(0, ServerData.GetTotalTuningReward(tuning.tuningGroup, tuning.tuningType) - reward); 
			} 
			 
			// The badge is hidden when left_uses is zero, which is always the case for a paid
			// price.
			ValueBlock valueblock = GetComponentInChildren<ValueBlock>(); 
			valueblock.value = left_uses.ToString(); 
			valueblock.SetVisible(left_uses > 0); 
		} 
		 
		// An empty costText array only logs an error; the loop below then does nothing.
		if(costText.Length == 0) { 
			UnityEngine.Debug.LogError("Armory cost label not setted"); 
		} 
 
		foreach(tk2dTextMesh label in costText) { 
			label.text = cost.ToString("n", Util.GetNumberFormat()); 
			label.Commit(); 
		} 
	} 
 
	/// <summary>
	/// Only requiredTuning buttons show the handle icon. Its sprite name is zero-padded from
	/// tuning_required minus one, so a requirement of 3 selects handle02.
	/// </summary>
	public override void SetRequiredTuning(int tuning_required) 
	{ 
		if(buttonType == MenuStateButton.ButtonType.requiredTuning) { 
			iconRequired.SetSprite("handle" + (tuning_required - 1).ToString("D2")); 
			iconRequired.gameObject.SetActive(true); 
			textRequired.gameObject.SetActive(false); 
		} 
	} 
 
	public override void SetRemains(string requiredbtntext) 
	{ 
		// For the installed button, shows the total remaining reward for the current tuning and,
		// when given, the caption; other button types ignore the call.
		if (buttonType == MenuStateButton.ButtonType.installed) 
		{ 
			if(menuCamBtns == null) 
				menuCamBtns = transform.parent.GetComponent<MenuWeaponServiceButtons>(); 
				 
			Tunings.Tuning tuning = menuCamBtns.menuCamo.GetTuning(); 
			// Without a selected tuning the badge is left untouched; a total of zero hides it.
			if(tuning != null) { 
				int left_uses = ServerData.GetTotalTuningReward(tuning.tuningGroup, tuning.tuningType); 
				ValueBlock valueblock = GetComponentInChildren<ValueBlock>(); 
				valueblock.value = left_uses.ToString(); 
				valueblock.SetVisible(left_uses > 0); 
			} 
			 
			// A null caption leaves textRequired as it was.
			if(requiredbtntext != null) { 
				textRequired.gameObject.SetActive(true); 
				textRequired.text = requiredbtntext; 
			} 
		} 
	} 
	 
	void OnClick() 
	{ 
		// Required and requiredCup buttons only explain the unmet condition in a help dialog; they
		// never start a purchase.
		if(buttonType == MenuStateButton.ButtonType.required || buttonType == MenuStateButton.ButtonType.requiredCup) { 
			HelpDialog helpdlg = DialogCamera.Instance.CreateDailog<HelpDialog>(); 
			helpdlg.SetHeader(Localization.GetTranslationForWordIndex("OTHER_DELIVERY_HEADER")); 
			helpdlg.SetSubHeader(string.Empty); 
			if(buttonType == MenuStateButton.ButtonType.requiredCup) helpdlg.SetCup(requiredCup); 
			// The rank variant passes both the player's current rank points and the amount needed.
			if(buttonType == MenuStateButton.ButtonType.required)    helpdlg.SetRankpoints(Rankpoints.Value, requiredRankpoints); 
			helpdlg.Show(); 
		} 
 
		if (buttonType == MenuStateButton.ButtonType.empty && menuCamBtns.menuCamo.item == SniperArena.Items.weapon) { 
			Weapon weapon = menuCamBtns.menuCamo.GetCurrentWeapon(); 
			if(weapon != null) { 
				// Uses left on the installed handling mean the player must confirm replacing it,
				// and BuyHandle is passed as the confirm callback. With no uses left the purchase
				// starts at once.
				if(weapon.handling_leftuses > 0) { 
					YesNoDialog yesno = DialogCamera.Instance.CreateDailog<YesNoDialog>(); 
					yesno.Init(Localization.GetTranslationForWord(Localization.GetWord("OTHER_SERVICE_HEADER")), Localization.GetTranslationForWord(Localization.GetWord("OTHER_SERVICE_MESSAGE")), this.BuyHandle, null); 
					yesno.Show(); 
				} else { 
					BuyHandle(); 
				} 
			} 
		} 
	} 
 
	/// <summary>
	/// Charges cost in the tuning's currency through Money.Pay. On success it sends the purchase
	/// and waits for OnWeaponHandleBuyed; on failure it shows the matching not-enough-money screen
	/// and sends nothing.
	/// </summary>
	void BuyHandle() 
	{ 
		if(menuCamBtns.menuCamo.GetTuning().moneytype == Money.MoneyTypes.Dollars) { 
			if(Money.Pay(cost, Money.MoneyTypes.Dollars)) { 
				SocketServerLink.Instance.BuyTuning(Tunings.TuningGroups.WeaponHandling, menuCamBtns.menuCamo.GetCurrentWeapon().type, menuCamBtns.menuCamo.GetTuning().tuningType); 
				// Disabling the collider and input keeps a second click from sending another
				// purchase while the server replies.
				button.GetComponent<UnityEngine.Collider>().enabled = false; 
				InputEnabled(false); 
				// The spin light is looked up under MenuLights on each purchase; if MenuLights is
				// missing, a spinLight found earlier is still played.
				if(this.MenuLights != null)  
					spinLight = this.MenuLights.transform.Find("FX_Spin/FX_SpinLight"); 
 
				if(spinLight != null)  
					spinLight.GetComponent<UnityEngine.Animation>().Play("SpinLight_rotate"); 
			} else { 
				MenuNotEnoughMoney.Instance.NotEnoughDollars(); 
			} 
		} else if(menuCamBtns.menuCamo.GetTuning().moneytype == Money.MoneyTypes.Crystals) { 
			if(Money.Pay(cost, Money.MoneyTypes.Crystals)) { 
				SocketServerLink.Instance.BuyTuning(Tunings.TuningGroups.WeaponHandling, menuCamBtns.menuCamo.GetCurrentWeapon().type, menuCamBtns.menuCamo.GetTuning().tuningType); 
				button.GetComponent<UnityEngine.Collider>().enabled = false; 
				InputEnabled(false); 
				if(this.MenuLights != null)  
					spinLight = this.MenuLights.transform.Find("FX_Spin/FX_SpinLight"); 
				 
				if(spinLight != null)  
					spinLight.GetComponent<UnityEngine.Animation>().Play("SpinLight_rotate"); 
			} else { 
				MenuNotEnoughMoney.Instance.NotEnoughCrystals(); 
			} 
		} 
	} 
 
	/// <summary>
	/// Toggles global tk2d input, swaps the button for the loading object, and locks or unlocks the
	/// bottom navigator's scroll. When enabled the caption reads Buy for a positive cost and
	/// Install for zero.
	/// </summary>
	void InputEnabled(bool inputEnabled) { 
		 tk2dUIManager.Instance.InputEnabled = inputEnabled; 
		 button.gameObject.SetActive(inputEnabled); 
		 loadinggo.SetActive(!inputEnabled); 
		 if(!inputEnabled) { 
			menuCamBtns.menuCamo.bottomNavigator.LockScroll(); 
			textWait.text = Localization.GetTranslationForWord(Localization.GetWord("BTN_WAIT")); 
		 }else { 
			menuCamBtns.menuCamo.bottomNavigator.UnLockScroll(); 
			textWait.text = Localization.GetTranslationForWord(Localization.GetWord(cost > 0 ? "BTN_BUY" : "BTN_INSTALL")); 
		 } 
	} 
 
	void OnEnable() { 
		// The empty weapon slot listens for purchase results while visible. The collider ends up
		// enabled for empty, required and requiredCup, and disabled for every other type, because
		// the later checks override the first.
		if(buttonType == MenuStateButton.ButtonType.empty) { 
			if(menuCamBtns.menuCamo.item == SniperArena.Items.weapon) { 
				SocketServerLink.GetServer().OnTuningBuyed += OnWeaponHandleBuyed; 
			} 
			button.GetComponent<UnityEngine.Collider>().enabled = true; 
		} 
		if(buttonType != MenuStateButton.ButtonType.empty) { 
			button.GetComponent<UnityEngine.Collider>().enabled = false; 
		} 
		if(buttonType == MenuStateButton.ButtonType.required || buttonType == MenuStateButton.ButtonType.requiredCup) { 
			button.GetComponent<UnityEngine.Collider>().enabled = true; 
		} 
	} 
 
	void OnDisable() { 
		// Unsubscribes only while the server object still exists.
		if(buttonType == MenuStateButton.ButtonType.empty && SocketServerLink.GetServer() != null) { 
			if(menuCamBtns.menuCamo.item == SniperArena.Items.weapon) { 
				SocketServerLink.GetServer().OnTuningBuyed -= OnWeaponHandleBuyed; 
			} 
		} 
	} 
 
	/// <summary>
	/// Results for other groups or other tuning types are ignored. A stored reward grants that many
	/// uses and is consumed; otherwise the weapon gets the tuning's max_uses. For example, a reward
	/// of 3 sets handling_leftuses to 3 and removes the reward.
	/// </summary>
	void OnWeaponHandleBuyed(Tunings.TuningGroups group_type, int item_type, int tuning_type) { 
		if(group_type == Tunings.TuningGroups.WeaponHandling) { 
			if(menuCamBtns.menuCamo.GetTuning().tuningType == tuning_type) { 
				menuCamBtns.menuCamo.GetCurrentWeapon().handling_type = tuning_type; 
				int reward = ServerData.GetTuningReward(group_type, tuning_type); 
				if(reward > 0) { 
					menuCamBtns.menuCamo.GetCurrentWeapon().handling_leftuses = reward; 
					ServerData.RemoveTuningReward(group_type, tuning_type); 
				} else { 
					menuCamBtns.menuCamo.GetCurrentWeapon().handling_leftuses = (int)Tunings.GetTuning(Tunings.TuningGroups.WeaponHandling, menuCamBtns.menuCamo.GetCurrentWeapon().type, tuning_type).max_uses; 
				} 
 
				// Stats are recomputed before the installed button is shown with the
				// remaining-battles caption.
				menuCamBtns.menuCamo.ApplyStats(); 
				menuCamBtns.ShowButton(menuCamBtns.installed, string.Format(Localization.GetTranslationForWord(Localization.GetWord("LEFT_BATTLES_2")), menuCamBtns.menuCamo.GetCurrentWeapon().handling_leftuses, Localization.GetTranslationForWordIndex("BATTLES", menuCamBtns.menuCamo.GetCurrentWeapon().handling_leftuses)), 0); 
				menuCamBtns.menuCamo.LockBottomButtons(); 
				// Unsubscribes at once, so a later event cannot reapply to this weapon; OnEnable
				// subscribes again.
				SocketServerLink.GetServer().OnTuningBuyed -= OnWeaponHandleBuyed; 
				InputEnabled(true); 
			} 
		} 
	} 
}  
