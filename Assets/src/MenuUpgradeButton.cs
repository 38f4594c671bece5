/*
 * Drives one action button of the weapon or helmet upgrade panel: buying a part stage, paying
 * crystals to finish its delivery early, installing it, or showing a status that cannot be
 * clicked. A click charges money through Money.Pay, sends the matching request to the socket
 * server, disables the collider and locks part scrolling. OnEnable subscribes to the server reply
 * event for the button's type, and OnDisable removes it. A reply that matches the part and stage
 * on screen updates local data and has the parent MenuUpgradeButtons slide in the next button
 * (upgrade, then delivery, install, installed), and every reply unlocks scrolling. Delivery
 * buttons also run a Tick coroutine once a second that counts down to deliveryTime and asks the
 * server to check the delivery when time runs out.
 */
using UnityEngine;
using System.Collections;
using System;

public class MenuUpgradeButton : MenuStateButton
{
	/// <summary>
	/// Absolute UTC Unix time in seconds when delivery ends, compared against
	/// Util.GetUTCUnixTimeSecsLikeInt(); ShowButton sets it to purchaseTimeUTC + deliveryTime, e.g.
	/// 1000 + 3600 gives 4600.
	/// </summary>
	public int deliveryTime;
	public tk2dTextMesh timeText;
	/// <summary>
	/// Taken from the parent object in Awake; every handler reaches the shared MenuUpgrade through
	/// it, so the button must sit directly under a MenuUpgradeButtons.
	/// </summary>
	private MenuUpgradeButtons menuUpdBtns;
	
	// Use this for initialization
	void Awake ()
	{
		// Only the actionable types (upgrade, delivery, install and any other non-status type) get
		// the click handler; installed and the required* types only display information.
		if(buttonType !=  ButtonType.installed && 
		   buttonType !=  ButtonType.required &&
		   
		   buttonType !=  ButtonType.requiredCup &&
		   buttonType !=  ButtonType.requiredMaxPart &&
		   buttonType !=  ButtonType.requiredTuning &&
		   buttonType !=  ButtonType.requiredVeteran)
		button.OnClick  += OnClick;
	
		menuUpdBtns = transform.parent.GetComponent<MenuUpgradeButtons>();
	}
	/// <summary>
	/// This single-argument setter throws on every call, so the cost has to go through SetCost(int,
	/// MoneyTypes) below.
	/// </summary>
	public override void SetCost(int value){
		throw new Exception();
	}
	public override void SetRequiredTuning(int tuning_required){
		throw new Exception();
	}
	
	public override void SetRemains(string requiredbtntext){
		throw new Exception();
	}
	
	/// <summary>
	/// Stores the price and currency that OnClick later passes to Money.Pay, and writes the price
	/// into every cost label.
	/// </summary>
	public void SetCost(int value, Money.MoneyTypes costType){
		cost = value;
		this.costType = costType;
		// Only the upgrade button switches sprite sets by currency: green for dollars, blue for
		// crystals; delivery always uses crystals.
		if(buttonType == ButtonType.upgrade)
		{
			if(costType == Money.MoneyTypes.Dollars)
	    	{
				blueSpites.SetActive(false);
				greenSprites.SetActive(true);
			}
			else if(costType == Money.MoneyTypes.Crystals)
			{
				greenSprites.SetActive(false);
				blueSpites.SetActive(true);
			}
		}
	
		// An empty label array is logged, and the loop below then updates nothing.
		if(costText.Length == 0)
		{
			Debug.LogError("Armory cost label not setted");
		}
		foreach(tk2dTextMesh text in costText)
		{
			// The "n" format adds group separators using the game's number format.
			text.text = cost.ToString("n", Util.GetNumberFormat());
			text.Commit();
		}
	}
	

	/// <summary>
	/// Dispatches on buttonType; each branch sends a single request and then waits for the matching
	/// server event, which is handled in the On*Part* methods below.
	/// </summary>
	void OnClick()
	{
		if(buttonType == ButtonType.upgrade)
		{
			if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.weapon)
			{
				// A new stage cannot be bought while any weapon or weapon part delivery is still
				// running; the dialog appears and the method returns before any money is charged.
				if(Checkers.IsWeaponsInDelivery() || Checkers.IsWeaponPartsInDelivery()) {
					MessageGirl01Dialog dialog = menuUpdBtns.CreateDialog
						(Localization.GetTranslationForWord(Localization.GetWord("OTHER_DELIVERY_HEADER")), 
						Localization.GetTranslationForWord(Localization.GetWord("OTHER_DELIVERY_MESSAGE")));
					dialog.Show();
					return;
				}
		    }
			
			if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.helmet)
			{
				if(Checkers.IsHelmetsIndelivery() || Checkers.IsHelmetPartsIndelivery()) {
					MessageGirl01Dialog dialog = menuUpdBtns.CreateDialog
						(Localization.GetTranslationForWord(Localization.GetWord("OTHER_DELIVERY_HEADER")), 
						Localization.GetTranslationForWord(Localization.GetWord("OTHER_DELIVERY_MESSAGE")));
					dialog.Show();
					return;
				}
			}
		    			
				
			
			// Money.Pay returns false when the player cannot afford the cost, and in that case no
			// request is sent.
			if(Money.Pay( cost, costType)){
				Pay();
				// Disabling the collider blocks repeat clicks while the request is pending;
				// OnEnable turns it back on the next time the button is shown.
				button.GetComponent<Collider>().enabled = false;
				// Scrolling stays locked until a server reply reaches one of the handlers, which
				// all call UnLockScroll.
				menuUpdBtns.menuUpgrade.partNavigator.LockScroll();
			}
			else{
				// Shows the shortage popup for whichever currency this stage is priced in.
				if(costType == Money.MoneyTypes.Dollars) MenuNotEnoughMoney.Instance.NotEnoughDollars();
				else MenuNotEnoughMoney.Instance.NotEnoughCrystals();
			}
		}
		// Speeding up delivery is always paid in crystals, whatever currency the stage itself
		// cost.
		if(buttonType == ButtonType.delivery)
		{
			if(Money.Pay(cost, Money.MoneyTypes.Crystals)){
				if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.weapon){
					SocketServerLink.GetServer().ForceWeaponPartDelivery(
							Weapons.GetActiveWeapon().type,
							menuUpdBtns.menuUpgrade.GetPart().part,
							menuUpdBtns.menuUpgrade.GetCurrentStage().stage);
				}
				if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.helmet){
					SocketServerLink.GetServer().ForceHelmetPartDelivery(
							Helmets.GetActiveHelmet().type,
						    menuUpdBtns.menuUpgrade.GetPartForHelmet().part,
						    menuUpdBtns.menuUpgrade.GetCurrentStageForHelmet().stage);
				}
				Sounds.menu.PlaySound("delivery_speedup");

				// Same double-click guard and scroll lock as in the upgrade branch.
				button.GetComponent<Collider>().enabled = false;
				menuUpdBtns.menuUpgrade.partNavigator.LockScroll();
			}
			else{
				MenuNotEnoughMoney.Instance.NotEnoughCrystals();
			}
		}
		// Installing costs nothing, so no payment check is made before sending the request.
		if(buttonType == ButtonType.install)
		{
			if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.weapon){
				SocketServerLink.GetServer().InstallWeaponPart(
							Weapons.GetActiveWeapon().type,
							menuUpdBtns.menuUpgrade.GetPart().part,
							menuUpdBtns.menuUpgrade.GetCurrentStage().stage);
				
			}
			if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.helmet){
				SocketServerLink.GetServer().InstallHelmetPart(
							Helmets.GetActiveHelmet().type,
							menuUpdBtns.menuUpgrade.GetPartForHelmet().part,
							menuUpdBtns.menuUpgrade.GetCurrentStageForHelmet().stage);
				
			}
			Sounds.menu.PlaySound("install_upgrade");

			button.GetComponent<Collider>().enabled = false;
			menuUpdBtns.menuUpgrade.partNavigator.LockScroll();
		}
	}
	
	/// <summary>
	/// Sends the buy request for the active weapon or helmet using the part and stage currently
	/// shown; local data changes only when OnWeaponPartBuyed or OnHelmetPartBuyed confirms it.
	/// </summary>
	void Pay(){
		if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.weapon){
			SocketServerLink.GetServer().BuyWeaponPart(
						Weapons.GetActiveWeapon().type,
			            menuUpdBtns.menuUpgrade.GetPart().part,
			            menuUpdBtns.menuUpgrade.GetCurrentStage().stage);
		}
		if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.helmet){
			SocketServerLink.GetServer().BuyHelmetPart(
						Helmets.GetActiveHelmet().type,
			            menuUpdBtns.menuUpgrade.GetPartForHelmet().part,
			            menuUpdBtns.menuUpgrade.GetCurrentStageForHelmet().stage);
		}
	}
	
	
	/// <summary>
	/// Subscribes to just the one server event this button type waits for, which keeps each reply
	/// tied to the button that is on screen.
	/// </summary>
	void OnEnable()
	{
		if(buttonType == ButtonType.upgrade)
		{
			if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.weapon){
				SocketServerLink.GetServer().OnWeaponPartBuyed += OnWeaponPartBuyed;
			}
			if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.helmet){
				SocketServerLink.GetServer().OnHelmetPartBuyed += OnHelmetPartBuyed;
			}
		}
		if(buttonType == ButtonType.delivery)
		{
			if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.weapon){
				SocketServerLink.GetServer().OnWeaponPartDelivered += OnWeaponPartDelivered;
			}
			if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.helmet){
				SocketServerLink.GetServer().OnHelmetPartDelivered += OnHelmetPartDelivered;
			}
			// The countdown is started by name so that Tick can restart itself and OnDisable can
			// stop it by the same name.
			StartCoroutine("Tick");
		}
		if(buttonType == ButtonType.install)
		{
			if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.weapon){
				SocketServerLink.GetServer().OnWeaponPartInstalled += OnWeaponPartInstalled;
			}
			if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.helmet){
				SocketServerLink.GetServer().OnHelmetPartInstalled += OnHelmetPartInstalled;
			}
			button.GetComponent<Collider>().enabled = true;
		}
		// Re-enables the collider that OnClick disabled, for every clickable type.
		if(buttonType !=  ButtonType.installed && 
		   buttonType !=  ButtonType.required   &&
		   buttonType !=  ButtonType.requiredCup &&
		   buttonType !=  ButtonType.requiredMaxPart &&
		   buttonType !=  ButtonType.requiredTuning &&
		   buttonType !=  ButtonType.requiredVeteran){
			button.GetComponent<Collider>().enabled = true;
		}
	}
	/// <summary>
	/// The null checks let this run while the socket server object is already gone, for example
	/// during teardown.
	/// </summary>
	void OnDisable()
	{
		if(buttonType == ButtonType.upgrade)
		{
			if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.weapon){
				if(SocketServerLink.GetServer() != null) SocketServerLink.GetServer().OnWeaponPartBuyed -= OnWeaponPartBuyed;
			}
			if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.helmet){
				if(SocketServerLink.GetServer() != null) SocketServerLink.GetServer().OnHelmetPartBuyed -= OnHelmetPartBuyed;
			}
		}
		if(buttonType == ButtonType.delivery)
		{
			if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.weapon){
				if(SocketServerLink.GetServer() != null) SocketServerLink.GetServer().OnWeaponPartDelivered -= OnWeaponPartDelivered;
			}
			if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.helmet){
				if(SocketServerLink.GetServer() != null) SocketServerLink.GetServer().OnHelmetPartDelivered -= OnHelmetPartDelivered;
			}
			// Stops the countdown so that a hidden delivery button does not fire DeliveryEvent.
			StopCoroutine("Tick");
		}
		if(buttonType == ButtonType.install)
		{
			if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.weapon){
				if(SocketServerLink.GetServer() != null) SocketServerLink.GetServer().OnWeaponPartInstalled -= OnWeaponPartInstalled;
			}
			if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.helmet){
				if(SocketServerLink.GetServer() != null) SocketServerLink.GetServer().OnHelmetPartInstalled -= OnHelmetPartInstalled;
			}
		}
	}
	/// <summary>
	/// Each run refreshes the label, waits one second and starts a fresh Tick until time is up.
	/// Example: with deliveryTime = now + 2, the first run sees 1 second left after waiting and
	/// restarts, and the second sees 0 and calls DeliveryEvent.
	/// </summary>
	IEnumerator Tick()
	{
		timeText.text = Words.GetEndingTime(Util.GetUTCUnixTimeSecsLikeInt(), deliveryTime, Words.ColorTypes.upgrade);
		timeText.Commit();
		
	
		// Expired already at entry (e.g. the panel is reopened after the delivery time): the
		// server is asked only if the stage is not yet marked delivered, and the countdown ends.
		if(deliveryTime - Util.GetUTCUnixTimeSecsLikeInt() <= 0)
		{
			if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.weapon){
				if(!menuUpdBtns.menuUpgrade.GetCurrentStage().purchasingOptions.delivered)
				{
					DeliveryEvent();
				}
			}
			if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.helmet){
				if(!menuUpdBtns.menuUpgrade.GetCurrentStageForHelmet().purchasingOptions.delivered)
				{
					DeliveryEvent();
				}
			}
			
			yield break;
		}
		
		// The remaining time is checked again after the wait, because it can reach zero during
		// that second.
		yield return new WaitForSeconds(1);
		
		if(deliveryTime - Util.GetUTCUnixTimeSecsLikeInt() > 0)
		{
			StartCoroutine("Tick");
		}
		else
		{
			// Refreshes the label once more after the check request so that it shows the ended
			// time.
			DeliveryEvent();
			timeText.text = Words.GetEndingTime(Util.GetUTCUnixTimeSecsLikeInt(), deliveryTime, Words.ColorTypes.upgrade);
			timeText.Commit();
		}
	}
	
	/// <summary>
	/// Asks the server to confirm delivery of the shown part and stage; the reply arrives through
	/// OnWeaponPartDelivered or OnHelmetPartDelivered.
	/// </summary>
	void DeliveryEvent()
	{
		if(SniperArena.APP_DEBUGMODE){ Debug.Log("Din Don! Time is up!");};
		if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.weapon){
			SocketServerLink.GetServer().CheckWeaponPartDelivery(
						Weapons.GetActiveWeapon().type,
			            menuUpdBtns.menuUpgrade.GetPart().part,
			            menuUpdBtns.menuUpgrade.GetCurrentStage().stage);
		}
		if(menuUpdBtns.menuUpgrade.item == SniperArena.Items.helmet){
			SocketServerLink.GetServer().CheckHelmetPartDelivery(
						Helmets.GetActiveHelmet().type,
			            menuUpdBtns.menuUpgrade.GetPartForHelmet().part,
			            menuUpdBtns.menuUpgrade.GetCurrentStageForHelmet().stage);
		}
	}
	
	/// <summary>
	/// The server reports type, part and stage as ints; the part int is cast to the enum before
	/// comparing.
	/// </summary>
	private void OnWeaponPartBuyed(int weapontype, int weaponpartint, int stage){
		Weapon weapon = Weapons.GetWeaponViaType(weapontype);
		WeaponPart.WeaponPartType weaponpart = (WeaponPart.WeaponPartType)weaponpartint;
		// The reply is acted on only if it concerns the weapon, part and stage still on screen;
		// otherwise nothing is changed apart from unlocking scrolling.
		if(Weapons.GetActiveWeapon().type == weapon.type &&
			weaponpart == menuUpdBtns.menuUpgrade.GetPart().part &&
			menuUpdBtns.menuUpgrade.GetCurrentStage().stage == stage){
			// Records the purchase locally before switching to the delivery button, because
			// ShowButton reads the stage's purchasingOptions to set the delivery cost and time.
			Weapons.BuyStage(stage, Weapons.GetPart(weapon, weaponpart));
			menuUpdBtns.ShowButton(menuUpdBtns.delivery);
			// Unsubscribes after the first matching reply, so later replies no longer reach this
			// button until OnEnable subscribes again.
			SocketServerLink.GetServer().OnWeaponPartBuyed -= OnWeaponPartBuyed;
		}
		// Runs for matching and non-matching replies alike, undoing the LockScroll from OnClick.
		menuUpdBtns.menuUpgrade.partNavigator.UnLockScroll();
	}
	
	private void OnWeaponPartDelivered(int weapontype, int weaponpartint, int stage){
		Weapon weapon = Weapons.GetWeaponViaType(weapontype);
		WeaponPart.WeaponPartType weaponpart = (WeaponPart.WeaponPartType)weaponpartint;
		if(Weapons.GetActiveWeapon().type == weapon.type &&
			weaponpart == menuUpdBtns.menuUpgrade.GetPart().part &&
			menuUpdBtns.menuUpgrade.GetCurrentStage().stage == stage){
			// Delivery is done, so the install button slides in.
			menuUpdBtns.ShowButton(menuUpdBtns.install);			
			SocketServerLink.GetServer().OnWeaponPartDelivered -= OnWeaponPartDelivered;
		}
		menuUpdBtns.menuUpgrade.partNavigator.UnLockScroll();
	}
	
	/// <summary>
	/// After installing, stats are reapplied and the stage selector may be widened by one so the
	/// next stage can be chosen.
	/// </summary>
	private void OnWeaponPartInstalled(int weapontype, int weaponpartint, int stage){
		Weapon weapon = Weapons.GetWeaponViaType(weapontype);
		WeaponPart.WeaponPartType weaponpart = (WeaponPart.WeaponPartType)weaponpartint;
		if(Weapons.GetActiveWeapon().type == weapon.type &&
			weaponpart == menuUpdBtns.menuUpgrade.GetPart().part &&
			menuUpdBtns.menuUpgrade.GetCurrentStage().stage == stage){
			menuUpdBtns.menuUpgrade.ApplyStats();
			menuUpdBtns.ShowButton(menuUpdBtns.installed);
			// Example: last purchased stage 3 and last stage in the part 5 gives 4 <= 5, so
			// maxStage becomes 4 and SetStage re-clamps the current stage without raising
			// OnStageChange; at stage 5, 6 <= 5 fails and the limit stays as it is.
			WeaponPartStage lastStage = Weapons.GetLastPurchasedStage(menuUpdBtns.menuUpgrade.GetPart());
			WeaponPartStage lastPartStage = Weapons.GetLastStageInPart(menuUpdBtns.menuUpgrade.GetPart());
			if((lastStage.stage + 1) <= lastPartStage.stage)
			{
				menuUpdBtns.menuUpgrade.stages.maxStage = lastStage.stage + 1;
				menuUpdBtns.menuUpgrade.stages.SetStage(menuUpdBtns.menuUpgrade.stages.stage, false);
			}
			// After a one-second delay the view may step to the next buyable stage.
			menuUpdBtns.TryAutomaticSwitchStage();
			SocketServerLink.GetServer().OnWeaponPartInstalled -= OnWeaponPartInstalled;
		}	
		menuUpdBtns.menuUpgrade.partNavigator.UnLockScroll();
	}
	
	/// <summary>
	/// Helmet counterpart of OnWeaponPartBuyed, with the same match check, local purchase record,
	/// switch to delivery and unsubscribe.
	/// </summary>
	private void OnHelmetPartBuyed(int helmettype, int helmetpartint, int stage){
		Helmet helmet = Helmets.GetHelmetViaType(helmettype);
		HelmetPart.HelmetPartType helmetpart = (HelmetPart.HelmetPartType)helmetpartint;
		if(Helmets.GetActiveHelmet().type == helmet.type &&
			helmetpart == menuUpdBtns.menuUpgrade.GetPartForHelmet().part &&
			menuUpdBtns.menuUpgrade.GetCurrentStageForHelmet().stage == stage){
			Helmets.BuyStage(stage, Helmets.GetPart(helmet, helmetpart));
			menuUpdBtns.ShowButton(menuUpdBtns.delivery);
			SocketServerLink.GetServer().OnHelmetPartBuyed -= OnHelmetPartBuyed;
		}
		menuUpdBtns.menuUpgrade.partNavigator.UnLockScroll();
	}
	
	/// <summary>
	/// Helmet counterpart of OnWeaponPartDelivered.
	/// </summary>
	private void OnHelmetPartDelivered(int helmettype, int helmetpartint, int stage){
		Helmet helmet = Helmets.GetHelmetViaType(helmettype);
		HelmetPart.HelmetPartType helmetpart = (HelmetPart.HelmetPartType)helmetpartint;
		if( Helmets.GetActiveHelmet().type == helmet.type &&
			helmetpart == menuUpdBtns.menuUpgrade.GetPartForHelmet().part &&
			menuUpdBtns.menuUpgrade.GetCurrentStageForHelmet().stage == stage){
			menuUpdBtns.ShowButton(menuUpdBtns.install);			
			SocketServerLink.GetServer().OnHelmetPartDelivered -= OnHelmetPartDelivered;
		}
		menuUpdBtns.menuUpgrade.partNavigator.UnLockScroll();
	}
	
	/// <summary>
	/// Helmet counterpart of OnWeaponPartInstalled, plus a swap of the displayed helmet model.
	/// </summary>
	private void OnHelmetPartInstalled(int helmettype, int helmetpartint, int stage){
		Helmet helmet = Helmets.GetHelmetViaType(helmettype);
		HelmetPart.HelmetPartType helmetpart = (HelmetPart.HelmetPartType)helmetpartint;
		if(Helmets.GetActiveHelmet().type == helmet.type &&
			helmetpart == menuUpdBtns.menuUpgrade.GetPartForHelmet().part &&
			menuUpdBtns.menuUpgrade.GetCurrentStageForHelmet().stage == stage){
			menuUpdBtns.menuUpgrade.ApplyStats();
			menuUpdBtns.ShowButton(menuUpdBtns.installed);
			// The model is rebuilt only when its current mod differs from the helmet's new upgrade
			// level.
			if(menuUpdBtns.menuUpgrade.helmetsLoaded.helmetcontroller.currentHelmetMod != Helmets.GetUpgradeLevel(helmet)) {
				menuUpdBtns.menuUpgrade.helmetsLoaded.helmetcontroller.SwitchHelmet(helmet.type,Helmets.GetUpgradeLevel(helmet),helmet.aero_type,helmet.camo_type);
			}
			HelmetPartStage lastStage = Helmets.GetLastPurchasedStage(menuUpdBtns.menuUpgrade.GetPartForHelmet());
			HelmetPartStage lastPartStage = Helmets.GetLastStageInPart(menuUpdBtns.menuUpgrade.GetPartForHelmet());
			if((lastStage.stage + 1) <= lastPartStage.stage)
			{
				menuUpdBtns.menuUpgrade.stages.maxStage = lastStage.stage + 1;
				menuUpdBtns.menuUpgrade.stages.SetStage(menuUpdBtns.menuUpgrade.stages.stage, false);
			}
			menuUpdBtns.TryAutomaticSwitchStage();
			SocketServerLink.GetServer().OnHelmetPartInstalled -= OnHelmetPartInstalled;
		}	
		menuUpdBtns.menuUpgrade.partNavigator.UnLockScroll();
	}
}
