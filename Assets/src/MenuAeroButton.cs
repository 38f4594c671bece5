/*
 * Drives one state of a helmet paint ("aero") tuning button: it shows the price or the granted
 * uses, and in the auction state it buys the tuning. Clicking an auction button may first ask to
 * confirm replacing a paint that still has uses. It then pays in the tuning's money type, sends
 * BuyTuning to the server, and locks input and scrolling. The server's OnTuningBuyed event,
 * subscribed only while the button is enabled, writes the new paint and its uses onto the active
 * helmet. It then reapplies stats, switches the parent MenuAeroButtons to its installed button and
 * unlocks input. The parent MenuAeroButtons, found on the transform's parent, supplies the current
 * tuning and its menu.
 */
using UnityEngine;

public class MenuAeroButton : MenuStateButton
{
    /// <summary>
    /// Looked up in Awake, and again in SetCost and SetRemains if it is still null.
    /// </summary>
    MenuAeroButtons menuCamBtns;

    private void Update()
    {
        if (spiner != null)
        {
            spiner.Rotate(new Vector3(0, 0, angle * Time.deltaTime));
        }
    }
    void Awake()
    {
        // Installed, locked and in-development states get no click handler. All other states,
        // including required and auction, respond to clicks.
        if(buttonType != ButtonType.installed && buttonType != ButtonType.requiredVeteran && buttonType != ButtonType.requiredMaxPart && buttonType != ButtonType.requiredTuning && buttonType != ButtonType.inDevelop)
            button.OnClick += OnClick;
     
        if (menuCamBtns == null)
            menuCamBtns = transform.parent.GetComponent<MenuAeroButtons>();

    }

    public override void SetCost(int value)
    {
        cost = value;

        if (menuCamBtns == null)
            menuCamBtns = transform.parent.GetComponent<MenuAeroButtons>();

        // Auction buttons use green sprites for dollars and blue sprites for crystals.
        if (buttonType == ButtonType.auction)
        {
            if (menuCamBtns.menuCamo.GetTuning().moneytype == Money.MoneyTypes.Dollars)
            {
                blueSpites.SetActive(false);
                greenSprites.SetActive(true);
            }
            else
            {
                if (menuCamBtns.menuCamo.GetTuning().moneytype == Money.MoneyTypes.Crystals)
                {
                    greenSprites.SetActive(false);
                    blueSpites.SetActive(true);
                }
            }
            yelowSprites.SetActive(false);
            InputEnabled(true);

            int helmetAdditUses = 0;

            // A zero cost means the tuning comes from a reward. The button shows yellow sprites
            // and a remaining-battles text, and reward uses beyond the current count show as
            // extra. For example, a total of 5 with 3 current shows 2; a difference of 0 or less
            // shows 0 and hides the block.
            if (value == 0)
            {
                greenSprites.SetActive(false);
                blueSpites.SetActive(false);
                yelowSprites.SetActive(true);

                Tunings.Tuning tuning = menuCamBtns.menuCamo.GetTuning();

                int rewardValue = ServerData.GetTuningReward(tuning.tuningGroup, tuning.tuningType);
                amountText.text = string.Format(Localization.GetTranslationForWord(Localization.GetWord("LEFT_BATTLES")), rewardValue);

                helmetAdditUses = System.Math.Max(0,ServerData.GetTotalTuningReward(tuning.tuningGroup, tuning.tuningType) - rewardValue);
            }

            ValueBlock helmetAdditionalUses = GetComponentInChildren<ValueBlock>();
            helmetAdditionalUses.value = helmetAdditUses.ToString();
            helmetAdditionalUses.SetVisible(helmetAdditUses > 0);
            
        }

        // Only the error log depends on this check. The cost is written to every label either way,
        // using the "n" format with Util's number format.
        if (costText.Length == 0)
            Debug.LogError("Armory cost label not setted");
			foreach(tk2dTextMesh t in costText){
				t.text = cost.ToString("n", Util.GetNumberFormat());
				t.Commit();
			}
    }

    public override void SetRequiredMaxPart(Weapon currentWeapon)
    {
        if (buttonType == ButtonType.requiredMaxPart)
        {
            textRequiredMaxPart.gameObject.SetActive(true);
            textRequiredMaxPart.text = currentWeapon.GetLocalizedNameMaxParam();
        }
    }

    public override void SetRequiredMaxPart(Helmet currentHelmet)
    {
        if (buttonType == ButtonType.requiredMaxPart)
        {
            textRequiredMaxPart.gameObject.SetActive(true);
            textRequiredMaxPart.text = currentHelmet.GetLocalizedNameMaxParam();
        }
    }
    
    public override void SetRequiredTuning(int tuning_required)
    {
        if (buttonType == ButtonType.requiredTuning || buttonType == ButtonType.requiredMaxPart)
        {
            // The icon name is "cam" plus the previous tier in two digits: a requirement of 3
            // shows cam02, and a requirement of 1 shows cam00.
            iconRequired.SetSprite("cam" + (tuning_required - 1).ToString("D2"));
            iconRequired.gameObject.SetActive(true);
            textRequired.gameObject.SetActive(false);
        }
    }
    
    public override void SetRemains(string requiredbtntext)
    {
		// Only installed buttons show this data: the total reward uses as extra uses (hidden at
		// 0), and the given text if it is not null.
		if (buttonType == ButtonType.installed) {
			if (menuCamBtns == null)
				menuCamBtns = transform.parent.GetComponent<MenuAeroButtons> ();
			Tunings.Tuning tuning = menuCamBtns.menuCamo.GetTuning ();
			if (tuning != null) {
				int rewardValue = ServerData.GetTotalTuningReward (tuning.tuningGroup, tuning.tuningType);

				
				
				ValueBlock helmetAdditionalUses = GetComponentInChildren<ValueBlock> ();
				helmetAdditionalUses.value = rewardValue.ToString ();
				helmetAdditionalUses.SetVisible (rewardValue > 0);
			}
			if (requiredbtntext != null) {
				textRequired.gameObject.SetActive (true);
				textRequired.text = requiredbtntext;
			}
		}
    }


    private void OnClick()
    {
        // Locked states open a help dialog that names the cup or the rank points needed.
        if (buttonType == ButtonType.required || buttonType == ButtonType.requiredCup)
        {
            HelpDialog dialog = DialogCamera.Instance.CreateDailog<HelpDialog>();
            dialog.SetHeader(Localization.GetTranslationForWordIndex("OTHER_DELIVERY_HEADER"));
            dialog.SetSubHeader(string.Empty);

            if (buttonType == ButtonType.requiredCup)
                dialog.SetCup(requiredCup);

            if (buttonType == ButtonType.required)
                dialog.SetRankpoints(Rankpoints.Value, requiredRankpoints);

            dialog.Show();
        }

        if (buttonType == ButtonType.auction)
        {

            int btnBoxleftUses = 0;

            // Defaults to special and becomes helmet only when a helmet is active. BuyCamo also
            // returns early when no helmet is active.
            SniperArena.Items itemTuning = SniperArena.Items.special; 

            Helmet activeHelmet = Helmets.GetActiveHelmet();

            if (activeHelmet != null)
            {
                btnBoxleftUses = activeHelmet.aero_leftuses;
                itemTuning = SniperArena.Items.helmet;
            }

            // If the active helmet's paint still has uses left, the purchase waits for a yes in a
            // dialog. Otherwise it goes straight through.
            if (btnBoxleftUses > 0)
            {
                YesNoDialog dialog = DialogCamera.Instance.CreateDailog<YesNoDialog>();
                dialog.Init(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")),
                            Localization.GetTranslationForWord(Localization.GetWord("OTHER_HELMETPAINT_MESSAGE")), () =>
                            {
                                BuyCamo(itemTuning);
                            }, null
                );
                dialog.Show();
            }
            else
            {
                BuyCamo(itemTuning);
            }
        }
    }

    void BuyCamo(SniperArena.Items item)
    {
        if (Helmets.GetActiveHelmet() == null)
            return;

        // Money types other than dollars and crystals do nothing here.
        switch (menuCamBtns.menuCamo.GetTuning().moneytype)
        {
            case Money.MoneyTypes.Dollars:
                // The result of Money.Pay decides between buying and showing the matching
                // not-enough-money screen.
                if (Money.Pay(cost, Money.MoneyTypes.Dollars))
                {
                    BuyItem(item);
                }
                else
                {
                    MenuNotEnoughMoney.Instance.NotEnoughDollars();
                }
                break;
            case Money.MoneyTypes.Crystals:
                if (Money.Pay(cost, Money.MoneyTypes.Crystals))
                {
                    BuyItem(item);
                }
                else
                {
                    MenuNotEnoughMoney.Instance.NotEnoughCrystals();
                }
                break;
        }
    }

    void BuyItem(SniperArena.Items item)
    {
        // The request carries the HelmetAero group, the active helmet's type and the selected
        // tuning type.
        SocketServerLink.Instance.BuyTuning(Tunings.TuningGroups.HelmetAero, Helmets.GetActiveHelmet().type, menuCamBtns.menuCamo.GetTuning().tuningType);
        // Input stays off until OnHelmetAeroBuyed turns it back on. The collider is enabled again
        // on the next OnEnable.
        button.GetComponent<Collider>().enabled = false;
        InputEnabled(false);
    }

    void InputEnabled(bool inputEnabled)
    {
        // Input is switched for the whole tk2d UI, not just this button, and the bottom
        // navigator's scroll is locked or unlocked along with it.
        tk2dUIManager.Instance.InputEnabled = inputEnabled;
        button.gameObject.SetActive(inputEnabled);
        loadinggo.SetActive(!inputEnabled);

        if (!inputEnabled)
        {
            menuCamBtns.menuCamo.bottomNavigator.LockScroll();
            textWait.text = Localization.GetTranslationForWord(Localization.GetWord("BTN_WAIT"));
        }
        else
        {
            menuCamBtns.menuCamo.bottomNavigator.UnLockScroll();
            // The restored label reads Buy when there is a cost and Install when the item is free.
            textWait.text = Localization.GetTranslationForWord(Localization.GetWord(cost > 0 ? "BTN_BUY" : "BTN_INSTALL"));
        }
    }

    void OnEnable()
    {
        if (buttonType == ButtonType.auction)
        {
            // Subscribed only while enabled, so a purchase result that arrives while this button
            // is disabled is not handled here.
            SocketServerLink.GetServer().OnTuningBuyed += OnHelmetAeroBuyed;
            button.GetComponent<Collider>().enabled = true;
        }


        if (buttonType == ButtonType.installed || buttonType == ButtonType.requiredVeteran || buttonType == ButtonType.requiredMaxPart || buttonType == ButtonType.requiredTuning || buttonType == ButtonType.inDevelop)
        {
            button.GetComponent<Collider>().enabled = false;
        }
    }

    void OnDisable()
    {
        // The null check skips unsubscribing when there is no server link.
        if (buttonType == ButtonType.auction && SocketServerLink.GetServer() != null)
        {
            SocketServerLink.GetServer().OnTuningBuyed -= OnHelmetAeroBuyed;
        }
    }

    void OnHelmetAeroBuyed(Tunings.TuningGroups group_type, int item_type, int tuning_type)
    {
        // The group and item arguments are not read. The active helmet takes tuning_type as its
        // paint.
        Helmet helmet = Helmets.GetActiveHelmet();
        helmet.aero_type = tuning_type;

        int rewardValue = ServerData.GetTuningReward(Tunings.TuningGroups.HelmetAero, tuning_type);

        // A pending reward supplies the uses and is then removed. Without one, the uses are the
        // tuning's max_uses for this helmet type.
        if (rewardValue > 0)
        {
            helmet.aero_leftuses = rewardValue;
            ServerData.RemoveTuningReward(Tunings.TuningGroups.HelmetAero, tuning_type);
        }
        else
        {
            helmet.aero_leftuses = Tunings.GetTuning(Tunings.TuningGroups.HelmetAero, helmet.type, tuning_type).max_uses;
        }

        menuCamBtns.menuCamo.ApplyStats();

        string installedBtnText;
        // Counts over 10000 are shown as unlimited battles.
        if (helmet.aero_leftuses > 10000)
        {
            installedBtnText = Localization.GetTranslationForWord(Localization.GetWord("CAMO_NO_LIMIT_BATTLES"));
        }
        else
        {
            installedBtnText = string.Format(Localization.GetTranslationForWord(Localization.GetWord("LEFT_BATTLES")), helmet.aero_leftuses);
        }

        // Switches the parent set to its installed button with that text, then locks the bottom
        // buttons and restores input.
        menuCamBtns.ShowButton(menuCamBtns.installed, installedBtnText);
        menuCamBtns.menuCamo.LockBottomButtons();
        InputEnabled(true);
    }

    void OnWeaponCamoRemoved()
    {
    }

}
