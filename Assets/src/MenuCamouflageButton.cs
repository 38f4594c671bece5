/*
 * Drives a camouflage shop button for the current weapon or helmet. MenuStateButton holds the
 * widgets and state that every state button shares, and MenuCamouflageButton fills them in for
 * camouflage. The parent MenuCamouflageButtons, through menuCamo, supplies the selected tuning and
 * item; SetCost, SetRemains and the SetRequired methods then set up the display for this button's
 * buttonType. A purchase runs from OnClick, through an optional confirmation, to BuyCamo, BuyItem
 * and a server request, and input stays locked until an OnTuningBuyed handler subscribed in
 * OnEnable applies the camo and shows the installed button.
 */
using UnityEngine;
using System;

/// <summary>
/// Base for shop buttons whose look and click behaviour depend on buttonType; subclasses supply
/// cost, tuning and remaining-uses display.
/// </summary>
public abstract class MenuStateButton : MonoBehaviour
{
	/// <summary>
	/// empty and auction share upgrade's value, so every check against ButtonType.upgrade also
	/// matches them.
	/// </summary>
	public enum ButtonType
	{
		upgrade,
		installed,
		required,
		requiredMaxPart,
		requiredTuning,
		requiredVeteran,
		requiredCup,
		inDevelop,
        delivery,
	    install,
		empty = upgrade, auction = upgrade // the buy button's names in MenuWeaponServiceButton, MenuAeroButton
	}
	public tk2dUIItem button;
	public GameObject blueSpites;
	public GameObject greenSprites;
	public GameObject yelowSprites;
	public tk2dTextMesh amountText;
	
	public int cost;
	protected Money.MoneyTypes costType;
	public tk2dTextMesh[] costText;
	
	public tk2dSprite iconRequired;
	public tk2dSprite requiredCupSprite;
	public tk2dTextMesh textRequired;
	public tk2dTextMesh textRequiredMaxPart;
	public tk2dTextMesh textRequiredTuning;
	
	public GameObject loadinggo;
	public Transform spiner;
	public float angle;
	public tk2dTextMesh textWait;
	
	public ButtonType buttonType;

	/// <summary>
	/// Stored by SetRequiredCupIcon and SetRequired so that a later click can show the cup or rank
	/// gap in the help dialog.
	/// </summary>
	protected int requiredCup;
	protected long requiredRankpoints;

    public abstract void SetCost(int value);
    public abstract void SetRequiredTuning(int tuning_required);
    public abstract void SetRemains(string requiredbtntext);

	public virtual void SetRequiredMaxPart(Weapon currentWeapon) { }
	public virtual void SetRequiredMaxPart(Helmet currentHelmet) { }
	/// <summary>
	/// Has effect only on a required-type button; any other type ignores the call entirely,
	/// including the stored rankpoints.
	/// </summary>
	public void SetRequired(long rankpoints, string requiredbtntext)
	{
		if( buttonType == ButtonType.required)
		{
			requiredRankpoints = rankpoints;
			iconRequired.SetSprite(Title.GetImageName(rankpoints));

            // With no custom text the rank icon is shown; the translated title name is written to
            // textRequired but that label is left hidden.
            if (requiredbtntext == null)
            {
                iconRequired.gameObject.SetActive(true);
                textRequired.text = Localization.GetTranslationForWordIndex(Title.GetName(rankpoints)).ToUpper();
                textRequired.gameObject.SetActive(false);
            }
            else
            {
                iconRequired.gameObject.SetActive(false);
                textRequired.gameObject.SetActive(true);
                textRequired.text = requiredbtntext;
            }
		}
	}
	/// <summary>
	/// The sprite name is built from the cup number, e.g. cup 3 gives "Cup_3"; the number is kept
	/// for the help dialog in OnClick.
	/// </summary>
	public void SetRequiredCupIcon(int cup)
	{
		requiredCup = cup;
		requiredCupSprite.SetSprite("Cup_" + cup);
	}
    
}
public class MenuCamouflageButton : MenuStateButton
{
	private MenuCamouflageButtons menuCamBtns;

	/// <summary>
	/// Spins the loading indicator at angle degrees per second around z, independent of frame rate.
	/// </summary>
	void Update()
	{
		if(spiner != null)
		{
			spiner.Rotate(new Vector3(0, 0, angle * Time.deltaTime));
		}
	}
	/// <summary>
	/// Only clickable types get a click handler; installed, requiredMaxPart, requiredTuning and
	/// requiredVeteran stay inert, and OnEnable also disables their colliders.
	/// </summary>
	void Awake() {
		if (buttonType != ButtonType.installed && buttonType != ButtonType.requiredMaxPart && buttonType != ButtonType.requiredTuning && buttonType != ButtonType.requiredVeteran)
			button.OnClick += OnClick;
		// The parent lookup is repeated in SetCost and SetRemains, so those work whenever
		// menuCamBtns is still unset.
		if(menuCamBtns == null)
			menuCamBtns = transform.parent.GetComponent< MenuCamouflageButtons >();

	}
	/// <summary>
	/// Stores the price and, for an upgrade button, picks the currency look and reward display from
	/// the selected tuning before writing the price into every cost label.
	/// </summary>
	public override void SetCost(int value)
	{
		cost = value;
		if(menuCamBtns == null)
			menuCamBtns = transform.parent.GetComponent< MenuCamouflageButtons >();
		if(buttonType == ButtonType.upgrade)
		{
			
			// Dollars use the green sprite set and Crystals the blue one; any other currency
			// changes neither.
			if(menuCamBtns.menuCamo.GetTuning().moneytype == Money.MoneyTypes.Dollars)
			{
				blueSpites.SetActive(false);
				greenSprites.SetActive(true);
			}
			else if(menuCamBtns.menuCamo.GetTuning().moneytype == Money.MoneyTypes.Crystals)
			{
				greenSprites.SetActive(false);
				blueSpites.SetActive(true);
			}
			yelowSprites.SetActive(false);
			// Runs after cost is stored because InputEnabled chooses BTN_BUY or BTN_INSTALL from
			// cost.
			InputEnabled(true);
			int max_battles = 0;
			// A zero price means a reward-granted camo: the yellow look replaces both currency
			// looks and the remaining reward battles are shown.
			if( value == 0)
			{
				greenSprites.SetActive(false);
				blueSpites.SetActive(false);
				yelowSprites.SetActive(true);
				Tunings.Tuning tun = menuCamBtns.menuCamo.GetTuning();
				int reward_battles =  ServerData.GetTuningReward(tun.tuningGroup, tun.tuningType);
				amountText.text = String.Format(Localization.GetTranslationForWord(Localization.GetWord("LEFT_BATTLES")), reward_battles);

				// Extra battles beyond the current reward, floored at zero: total 10 and reward 3
				// give 7, total 10 and reward 12 give 0.
				max_battles = Math.Max (0, ServerData.GetTotalTuningReward(tun.tuningGroup, tun.tuningType) - reward_battles);
			}
			
			// For a nonzero price max_battles stays 0, so the block is hidden.
			ValueBlock valBlock = GetComponentInChildren<ValueBlock>();
			valBlock.value = max_battles.ToString ();
			valBlock.SetVisible(max_battles > 0);
		}
		if (costText.Length == 0)
		{
			Debug.LogError("Armory cost label not setted");
		}
		foreach (tk2dTextMesh costLabel in costText)
		{
			// Uses the "n" format with the game's number format for grouping.
			costLabel.text = cost.ToString("n", Util.GetNumberFormat());
			costLabel.Commit();
		}
	}
	/// <summary>
	/// Shows the weapon's localized max-parameter name, but only on a requiredMaxPart button.
	/// </summary>
	public override void SetRequiredMaxPart(Weapon currentWeapon)
	{
		if(buttonType == ButtonType.requiredMaxPart)
		{
			textRequiredMaxPart.gameObject.SetActive(true);
			textRequiredMaxPart.text = currentWeapon.GetLocalizedNameMaxParam();
		}
	}
	
	public override void SetRequiredMaxPart(Helmet currentHelmet)
	{
		if(buttonType == ButtonType.requiredMaxPart)
		{
			textRequiredMaxPart.gameObject.SetActive(true);
			textRequiredMaxPart.text = currentHelmet.GetLocalizedNameMaxParam();
		}
	}
	
	public override void SetRequiredTuning(int tuning_required)
	{
		if(buttonType == ButtonType.requiredTuning || buttonType == ButtonType.requiredMaxPart)
		{
			// The sprite index is one below the required tuning, two digits: tuning 5 gives
			// "cam04", tuning 1 gives "cam00".
			iconRequired.SetSprite("cam" + (tuning_required - 1).ToString("D2"));
			iconRequired.gameObject.SetActive(true);
			textRequired.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Only for the installed button: shows the selected tuning's total reward battles, hiding the
	/// block when there are none.
	/// </summary>
	public override void SetRemains(string requiredbtntext)
	{
		if(buttonType == ButtonType.installed)
		{
			
			if(menuCamBtns == null)
				menuCamBtns = transform.parent.GetComponent< MenuCamouflageButtons >();
			Tunings.Tuning tun = menuCamBtns.menuCamo.GetTuning();
			
			if(tun != null)
			{
				int reward_battles = ServerData.GetTotalTuningReward(tun.tuningGroup, tun.tuningType);
				ValueBlock valBlock = GetComponentInChildren<ValueBlock>();
				valBlock.value = reward_battles.ToString ();
				valBlock.SetVisible(reward_battles > 0);
			}
			
			// A null text leaves textRequired as it was.
			if(requiredbtntext!= null)
			{
				textRequired.gameObject.SetActive(true);
				textRequired.text = requiredbtntext;
			}
		}
	}
	
	/// <summary>
	/// Required and requiredCup buttons open an explanatory help dialog; an upgrade button starts a
	/// purchase.
	/// </summary>
	private void OnClick()
	{
		if (buttonType == ButtonType.required || buttonType == ButtonType.requiredCup)
		{
			HelpDialog dlg = DialogCamera.Instance.CreateDailog<HelpDialog>();
			dlg.SetHeader(Localization.GetTranslationForWordIndex("OTHER_DELIVERY_HEADER"));
			dlg.SetSubHeader(string.Empty);
			if (buttonType == ButtonType.requiredCup)
			{
				dlg.SetCup(requiredCup);
			}
			if( buttonType == ButtonType.required)
				dlg.SetRankpoints(Rankpoints.Value, requiredRankpoints);
			dlg.Show();
		}
		
		if(buttonType == ButtonType.upgrade)
		{
			int max_battles = 0;
			// The item stays special unless a weapon or helmet is found, and BuyItem's switch has
			// no case for special.
			SniperArena.Items weaponItem = SniperArena.Items.special;
			if(menuCamBtns.menuCamo.item == SniperArena.Items.weapon)
			{
				Weapon weapon = menuCamBtns.menuCamo.GetCurrentWeapon();
				if (weapon != null)
				{
					max_battles = weapon.camo_leftuses;
					weaponItem = SniperArena.Items.weapon;
				}
			}
			else if(menuCamBtns.menuCamo.item == SniperArena.Items.helmet)
			{
				Helmet helmet = Helmets.GetActiveHelmet();
				if (helmet != null)
				{
					max_battles = helmet.camo_leftuses;
					weaponItem = SniperArena.Items.helmet;
				}
			}
			
			// A camo that still has uses left needs a yes/no confirmation before it is replaced;
			// otherwise the purchase goes straight ahead.
			if(max_battles > 0)
			{
				YesNoDialog ynDlg = DialogCamera.Instance.CreateDailog<YesNoDialog>();
				if(weaponItem == SniperArena.Items.weapon)
				{
					ynDlg.Init(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")), 
					           Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_MESSAGE")),
					           delegate {
						BuyCamo(weaponItem);
					}, null);
				}
				else
				{
					ynDlg.Init(Localization.GetTranslationForWord(Localization.GetWord("OTHER_HELMETCAMO_HEADER")),
					           Localization.GetTranslationForWord(Localization.GetWord("OTHER_HELMETCAMO_MESSAGE")),
					           delegate {
						BuyCamo(weaponItem);
					}, null);
				}
				ynDlg.Show();
			}
			else
				BuyCamo(weaponItem);
		}
	}
	
	/// <summary>
	/// Charges cost in the selected tuning's currency and proceeds only if Money.Pay returns true;
	/// a currency other than Dollars or Crystals does nothing.
	/// </summary>
	private void BuyCamo(SniperArena.Items item)
	{
		if(menuCamBtns.menuCamo.GetTuning().moneytype == Money.MoneyTypes.Dollars)
		{
			if(Money.Pay(cost, Money.MoneyTypes.Dollars))
				BuyItem(item);
			else
				MenuNotEnoughMoney.Instance.NotEnoughDollars();
		}else if(menuCamBtns.menuCamo.GetTuning().moneytype == Money.MoneyTypes.Crystals)
		{
			if(Money.Pay(cost, Money.MoneyTypes.Crystals))
				BuyItem(item);
			else
				MenuNotEnoughMoney.Instance.NotEnoughCrystals();
		}
	}
	
	/// <summary>
	/// Sends the purchase to the server, then disables the collider and locks input until a buy
	/// handler calls InputEnabled(true).
	/// </summary>
	private void BuyItem(SniperArena.Items item)
	{
		switch(item)
		{
		case SniperArena.Items.weapon:
			SocketServerLink.Instance.BuyWeaponCamo(menuCamBtns.menuCamo.GetCurrentWeapon().type, 
			                                        menuCamBtns.menuCamo.GetTuning().tuningType);
			break;
		case SniperArena.Items.helmet:
            SocketServerLink.Instance.BuyTuning(Tunings.TuningGroups.HelmetCamo, Helmets.GetActiveHelmet().type, menuCamBtns.menuCamo.GetTuning().tuningType);
			break;
		}
		
		button.GetComponent< Collider >().enabled = false;
		InputEnabled(false);
	}
	
	/// <summary>
	/// Toggles global tk2d input, so the whole UI is blocked while waiting, not just this button;
	/// the spinner and scroll lock follow the same flag.
	/// </summary>
	void InputEnabled(bool inputEnabled)
	{
		tk2dUIManager.Instance.InputEnabled = inputEnabled;
		button.gameObject.SetActive(inputEnabled);
		loadinggo.SetActive(!inputEnabled);
		if(inputEnabled == false)
		{
			menuCamBtns.menuCamo.bottomNavigator.LockScroll();
			textWait.GetComponent<LocalizationTextMesh>().setWordIndex("BTN_WAIT");
		}
		else
		{
			menuCamBtns.menuCamo.bottomNavigator.UnLockScroll();
			// A free (zero-cost) camo is labelled as install rather than buy.
			textWait.GetComponent<LocalizationTextMesh>().setWordIndex(cost > 0 ? "BTN_BUY" : "BTN_INSTALL");
		}
	}
	
	
	/// <summary>
	/// Awake has already run, so menuCamBtns is set; the weapon or helmet buy handler is
	/// subscribed, and the collider disabled by BuyItem is re-enabled.
	/// </summary>
	private void OnEnable()
	{
		if(buttonType == ButtonType.upgrade)
		{
			if(menuCamBtns.menuCamo.item == SniperArena.Items.weapon)
			{
				SocketServerLink.GetServer().OnTuningBuyed += OnWeaponHandleBuyed;
			}
			else if(SniperArena.currentItem == SniperArena.Items.helmet)
			{
				SocketServerLink.GetServer().OnTuningBuyed += OnHelmetHandleBuyed; 
			}
			button.GetComponent< Collider >().enabled = true;
		}
		if(buttonType == ButtonType.installed || buttonType == ButtonType.requiredMaxPart || buttonType == ButtonType.requiredTuning || buttonType == ButtonType.requiredVeteran)
		{
			button.GetComponent< Collider >().enabled = false;
		}
	}
	/// <summary>
	/// Mirrors OnEnable; removing a handler that a buy handler already removed leaves the event
	/// unchanged.
	/// </summary>
	private void OnDisable()
	{
		if(buttonType == ButtonType.upgrade && SocketServerLink.GetServer() != null)
		{
			if(menuCamBtns.menuCamo.item == SniperArena.Items.weapon)
			{
				SocketServerLink.GetServer().OnTuningBuyed -= OnWeaponHandleBuyed;
			}
			else if(SniperArena.currentItem == SniperArena.Items.helmet)
			{
				SocketServerLink.GetServer().OnTuningBuyed -= OnHelmetHandleBuyed; 
			}
		}
	}
	/// <summary>
	/// Ignores purchase events for other tunings; on a match it applies the camo to the current
	/// weapon and switches to the installed button.
	/// </summary>
	private void OnWeaponHandleBuyed(Tunings.TuningGroups group_type, int item_type, int tuning_type)
	{
		if (menuCamBtns.menuCamo.GetTuning().tuningType == tuning_type)
		{
			menuCamBtns.menuCamo.GetCurrentWeapon().camo_type = tuning_type;
			int rewardbattles = ServerData.GetTuningReward(group_type, (int)tuning_type);
			// A pending reward supplies the use count and is then removed, so it is consumed once;
			// otherwise the camo's max_uses is used.
			if(rewardbattles > 0)
			{
				menuCamBtns.menuCamo.GetCurrentWeapon().camo_leftuses = rewardbattles;
				ServerData.RemoveTuningReward(group_type, tuning_type);
			}
			else
				menuCamBtns.menuCamo.GetCurrentWeapon().camo_leftuses = 
					Tunings.GetCamouflage(menuCamBtns.menuCamo.GetCurrentWeapon().type, tuning_type).max_uses;
			menuCamBtns.menuCamo.ApplyStats();
			
			string text;
			// More than 10000 uses is shown as the no-limit label instead of a count.
			if(menuCamBtns.menuCamo.GetCurrentWeapon().camo_leftuses > 10000)
			{
				text = Localization.GetTranslationForWord(Localization.GetWord("CAMO_NO_LIMIT_BATTLES"));
			}
			else
			{
				text = String.Format(Localization.GetTranslationForWord(Localization.GetWord("LEFT_BATTLES")), menuCamBtns.menuCamo.GetCurrentWeapon().camo_leftuses);
			}
			menuCamBtns.ShowButton(menuCamBtns.installed, text, 0);
			menuCamBtns.menuCamo.LockBottomButtons();
			SocketServerLink.GetServer().OnTuningBuyed -= OnWeaponHandleBuyed;
			InputEnabled(true);
		}
	}
	
	/// <summary>
	/// Unlike the weapon handler, it accepts any tuning_type and applies it to the active helmet.
	/// </summary>
	private void OnHelmetHandleBuyed(Tunings.TuningGroups group_type, int item_type, int tuning_type)
	{
		Helmet helmet = Helmets.GetActiveHelmet();
		helmet.camo_type = tuning_type;
		int rewardbattles = ServerData.GetTuningReward(Tunings.TuningGroups.HelmetCamo, (int)tuning_type);
		if(rewardbattles > 0)
		{
			helmet.camo_leftuses = rewardbattles;
			ServerData.RemoveTuningReward(group_type, tuning_type);
		}
		else
			helmet.camo_leftuses = Tunings.GetTuning(group_type, helmet.type, tuning_type).max_uses;
		menuCamBtns.menuCamo.ApplyStats();
		string text;
		if(helmet.camo_leftuses > 10000)
		{
			text = Localization.GetTranslationForWord(Localization.GetWord("CAMO_NO_LIMIT_BATTLES"));
		}
		else
		{
			text = String.Format(Localization.GetTranslationForWord(Localization.GetWord("LEFT_BATTLES")), helmet.camo_leftuses);
		}
		menuCamBtns.ShowButton(menuCamBtns.installed, text, 0);
		menuCamBtns.menuCamo.LockBottomButtons();
		SocketServerLink.GetServer().OnTuningBuyed -= OnHelmetHandleBuyed;
		InputEnabled(true);
	}
	
	/// <summary>
	/// Clears camo type and uses on the active weapon and recalculates its attributes, only when a
	/// camo is set.
	/// </summary>
	private void OnWeaponCamoRemoved()
	{
		Weapon weapon = Weapons.GetActiveWeapon();
		if (weapon.camo_type != 0)
		{
			weapon.camo_type = 0;
			weapon.camo_leftuses = 0;
			
			Weapons.RecaculateAttributes(weapon);
			
			Debug.Log("Camo removed");
		}
	}
}
