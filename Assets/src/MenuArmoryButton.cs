/*
 * A single armory action button whose behaviour is chosen by its ButtonType: upgrade buys the
 * armory's current weapon or helmet, delivery pays crystals to hurry a pending delivery and counts
 * down its time, install equips the item, and the required kinds open a help dialog about what is
 * still missing. A click pays locally through Money.Pay, disables the button's collider, locks the
 * bottom scroller and sends a request to the socket server. The server's reply event, subscribed
 * in OnEnable, tells the parent MenuArmoryButtons to show the next button and unlocks the
 * scroller. SetCost must run before a click so that cost holds the price.
 */
using System.Globalization;
using UnityEngine;
using System.Collections;
using System;
#pragma warning disable 108,114

public class MenuArmoryButton : MonoBehaviour
{
public MenuArmoryButton.ButtonType buttonType;
public tk2dUIItem button;
/// <summary>
/// Shown when the upgrade price is in crystals; greenSprites is shown instead for dollars.
/// </summary>
public GameObject blueSpites;
public GameObject greenSprites;
/// <summary>
/// Price charged by OnClick for upgrade and delivery buttons; it is set only through SetCost.
/// </summary>
public int cost;
/// <summary>
/// Every label here shows the same formatted cost.
/// </summary>
public tk2dTextMesh[] costText;
/// <summary>
/// End of delivery in UTC Unix seconds, compared by Tick with Util.GetUTCUnixTimeSecsLikeInt().
/// </summary>
public int deliveryTime;
public tk2dTextMesh timeText;
public tk2dSprite requiredSprite;
public tk2dSprite requiredCupSprite;
private NumberFormatInfo numberFormatInfo;
/// <summary>
/// The MenuArmoryButtons component on the parent transform, through which the button reaches the
/// armory's current item and switches the visible button.
/// </summary>
private MenuArmoryButtons menuArmBtns;
/// <summary>
/// When true, the bottom scroller is never locked or unlocked, and delivery results are not
/// forwarded to the armory.
/// </summary>
public bool tutorial;
/// <summary>
/// Optional group showing the default camo and handling or aero tunings that come with the item;
/// SetCost fills it only when it is assigned.
/// </summary>
public GameObject tuningGift;
public tk2dTextMesh camoValueMesh;
public RemoteSpriteRender camoIcon;
public tk2dTextMesh handlingAeroValueMesh;
public RemoteSpriteRender handlingAeroIcon;
public tk2dTextMesh textRequiredWeapon;
public tk2dTextMesh textRequiredMaxPart;
/// <summary>
/// Stored by SetRequiredCupIcon and SetRequiredIcon so that OnClick can pass them to the help
/// dialog.
/// </summary>
private int requiredCup;
private long requiredRankpoints;

private void Awake()
{
    // Installed buttons get no click handler, so they do nothing when pressed.
    if (this.buttonType != global::MenuArmoryButton.ButtonType.installed)
    {
        this.button.OnClick += new Action(this.OnClick);
    }
    if (this.menuArmBtns == null)
    {
        // Looked up here and again in SetCost, because SetCost may be called before Awake has run.
        this.menuArmBtns = this.transform.parent.GetComponent<MenuArmoryButtons>();
    }
}

public void SetRequiredIcon(long rankpoints)
{
    this.requiredRankpoints = rankpoints;
    // The rank icon is chosen by Title from the raw rankpoint value.
    this.requiredSprite.SetSprite(Title.GetImageName(rankpoints));
}

public void SetRequiredCupIcon(int cup)
{
    this.requiredCup = cup;
    // The sprite name is built from the cup number, so cup 3 uses "Cup_3".
    this.requiredCupSprite.SetSprite("Cup_" + cup);
}

public void SetCost(int value)
{
    if (this.menuArmBtns == null)
    {
        this.menuArmBtns = this.transform.parent.GetComponent<MenuArmoryButtons>();
    }
    // Only upgrade buttons restyle for currency and show the tuning gift; other types only update
    // the price labels.
    if (this.buttonType == global::MenuArmoryButton.ButtonType.upgrade)
    {
        if (this.menuArmBtns.menuArmory.item == SniperArena.Items.weapon)
        {
            var weapon = this.menuArmBtns.menuArmory.GetCurrentWeapon();
            // Dollar prices show the green sprites and crystal prices the blue ones; any other
            // cost type leaves both groups as they were.
            if (weapon.purchasingOptions.costType == Money.MoneyTypes.Dollars)
            {
                this.blueSpites.SetActive(false);
                this.greenSprites.SetActive(true);
            }
            else if (weapon.purchasingOptions.costType == Money.MoneyTypes.Crystals)
            {
                this.greenSprites.SetActive(false);
                this.blueSpites.SetActive(true);
            }
            if (this.tuningGift != null)
            {
                var camoStr = Tunings.NameSquare(Tunings.TuningGroups.WeaponCamo, weapon.def_camo);
                this.camoIcon.SetSprite("tunings/" + camoStr, camoStr + ".png");
                this.camoValueMesh.text = weapon.def_camo_battles.ToString();
                this.handlingAeroIcon.SetSprite("tunings/" + weapon.DefHandlingName, weapon.DefHandlingName + ".png");
                this.handlingAeroValueMesh.text = weapon.def_handling_battles.ToString();
                // The gift group stays hidden unless at least one default tuning lasts a positive
                // number of battles.
                this.tuningGift.SetActive((weapon.def_camo_battles > 0 || weapon.def_handling_battles > 0));
            }
        }
        if (this.menuArmBtns.menuArmory.item == SniperArena.Items.helmet)
        {
            var helmet = this.menuArmBtns.menuArmory.GetCurrentHelmet();
            if (helmet.purchasingOptions.costType == Money.MoneyTypes.Dollars)
            {
                this.blueSpites.SetActive(false);
                this.greenSprites.SetActive(true);
            }
            else if (helmet.purchasingOptions.costType == Money.MoneyTypes.Crystals)
            {
                this.greenSprites.SetActive(false);
                this.blueSpites.SetActive(true);
            }
            if (this.tuningGift != null)
            {
                var camoStr = Tunings.NameSquare(Tunings.TuningGroups.HelmetCamo, helmet.def_camo);
                this.camoIcon.SetSprite("tunings/" + camoStr, camoStr + ".png");
                this.camoValueMesh.text = helmet.def_camo_battles.ToString();
                this.handlingAeroIcon.SetSprite("tunings/" + helmet.DefAeroName, helmet.DefAeroName + ".png");
                this.handlingAeroValueMesh.text = helmet.def_aero_battles.ToString();
                this.tuningGift.SetActive((helmet.def_camo_battles > 0 || helmet.def_aero_battles > 0));
            }
        }
    }
    // A fresh invariant format is built on each call, with spaces between digit groups and no
    // decimals, so 1234567 shows as "1 234 567".
    this.numberFormatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
    this.numberFormatInfo.NumberGroupSeparator = " ";
    this.numberFormatInfo.NumberDecimalDigits = 0;
    this.cost = value;
    // An empty label array is logged but not fatal: the price is still stored and the loop below
    // does nothing.
    if (costText.Length == 0)
    {
        Debug.LogError("Armory cost label not setted");
    }
    foreach (var sprite in costText)
    {
        sprite.text = this.cost.ToString("n", this.numberFormatInfo);
        sprite.Commit();
    }

}

private void OnClick()
{
    // The types are mutually exclusive, so at most one of the branches below runs on a click.
    if (this.buttonType == global::MenuArmoryButton.ButtonType.required
        || this.buttonType == global::MenuArmoryButton.ButtonType.requiredCup
        || this.buttonType == global::MenuArmoryButton.ButtonType.requiredCupRank)
    {
        var dialog = DialogCamera.Instance.CreateDailog<HelpDialog>();
        dialog.SetHeader(Localization.GetTranslationForWordIndex("OTHER_DELIVERY_HEADER"));
        dialog.SetSubHeader(string.Empty);
        // requiredCupRank shows both the cup and the rank requirement; requiredCup shows only the
        // cup and required only the rank.
        if (this.buttonType == global::MenuArmoryButton.ButtonType.requiredCup
            || this.buttonType == global::MenuArmoryButton.ButtonType.requiredCupRank)
        {
            dialog.SetCup(this.requiredCup);
        }
        if (this.buttonType == global::MenuArmoryButton.ButtonType.required
            || this.buttonType == global::MenuArmoryButton.ButtonType.requiredCupRank)
        {
            // Passes the player's current rankpoints together with the stored requirement.
            dialog.SetRankpoints(Rankpoints.Value, this.requiredRankpoints);
        }
        dialog.Show();
    }
    if (this.buttonType == global::MenuArmoryButton.ButtonType.upgrade)
    {
        if (this.menuArmBtns.menuArmory.item == SniperArena.Items.weapon)
        {
            // While any weapon is already in delivery, a message is shown and the method returns
            // before anything is charged.
            if (Checkers.IsWeaponsInDelivery())
            {
                var dialog = this.menuArmBtns.CreateDialog(
                    Localization.GetTranslationForWord(Localization.GetWord("OTHER_DELIVERY_HEADER")),
                    Localization.GetTranslationForWord(Localization.GetWord("OTHER_DELIVERY_MESSAGE")));
                dialog.Show();
                return;
            }
            
            // The weapon's cost type picks the currency; for any other cost type the click does
            // nothing.
            if (this.menuArmBtns.menuArmory.GetCurrentWeapon().purchasingOptions.costType == Money.MoneyTypes.Dollars)
            {
                // The money is taken locally first; only if Money.Pay succeeds is the purchase
                // sent to the server.
                if (Money.Pay(this.cost, Money.MoneyTypes.Dollars))
                {
                    // The collider stays disabled until OnEnable runs again, so repeated clicks
                    // cannot send a second purchase while the reply is pending.
                    this.button.GetComponent<Collider>().enabled = false;
                    if (!this.tutorial)
                    {
                        this.menuArmBtns.menuArmory.bottomNavigator.LockScroll();
                    }
                    // The server answers through OnWeaponBuyed, which moves the parent to the
                    // delivery button.
                    SocketServerLink.GetServer().BuyWeapon(this.menuArmBtns.menuArmory.GetCurrentWeapon().type);
                }
                else
                {
                    MenuNotEnoughMoney.Instance.NotEnoughDollars();
                }
            }
            else if (this.menuArmBtns.menuArmory.GetCurrentWeapon().purchasingOptions.costType == Money.MoneyTypes.Crystals)
            {
                if (Money.Pay(this.cost, Money.MoneyTypes.Crystals))
                {
                    this.button.GetComponent<Collider>().enabled = false;
                    if (!this.tutorial)
                    {
                        this.menuArmBtns.menuArmory.bottomNavigator.LockScroll();
                    }
                    SocketServerLink.GetServer().BuyWeapon(this.menuArmBtns.menuArmory.GetCurrentWeapon().type);
                }
                else
                {
                    MenuNotEnoughMoney.Instance.NotEnoughCrystals();
                }
            }
        }
        if (this.menuArmBtns.menuArmory.item == SniperArena.Items.helmet)
        {
            // Same guard as for weapons: one helmet delivery at a time, and nothing is charged
            // while one is running.
            if (Checkers.IsHelmetsIndelivery())
            {
                var dialog = this.menuArmBtns.CreateDialog(
                    Localization.GetTranslationForWord(Localization.GetWord("OTHER_DELIVERY_HEADER")),
                    Localization.GetTranslationForWord(Localization.GetWord("OTHER_DELIVERY_MESSAGE")));
                dialog.Show();
                return;
            }
            if (this.menuArmBtns.menuArmory.GetCurrentHelmet().purchasingOptions.costType == Money.MoneyTypes.Dollars)
            {
                if (Money.Pay(this.cost, Money.MoneyTypes.Dollars))
                {
                    this.button.GetComponent<Collider>().enabled = false;
                    if (!this.tutorial)
                    {
                        this.menuArmBtns.menuArmory.bottomNavigator.LockScroll();
                    }
                    SocketServerLink.GetServer().BuyHelmet(this.menuArmBtns.menuArmory.GetCurrentHelmet().type);
                }
                else
                {
                    MenuNotEnoughMoney.Instance.NotEnoughDollars();
                }
            }
            else if (this.menuArmBtns.menuArmory.GetCurrentHelmet().purchasingOptions.costType == Money.MoneyTypes.Crystals)
            {
                if (Money.Pay(this.cost, Money.MoneyTypes.Crystals))
                {
                    button.GetComponent<Collider>().enabled = false;
                    if (!this.tutorial)
                    {
                        this.menuArmBtns.menuArmory.bottomNavigator.LockScroll();
                    }
                    SocketServerLink.GetServer().BuyHelmet(this.menuArmBtns.menuArmory.GetCurrentHelmet().type);
                }
                else
                {
                    MenuNotEnoughMoney.Instance.NotEnoughCrystals();
                }
            }
        }
    }
    // Hurrying a delivery is always paid in crystals, whatever currency bought the item.
    if (this.buttonType == global::MenuArmoryButton.ButtonType.delivery)
    {
        if (Money.Pay(this.cost, Money.MoneyTypes.Crystals))
        {
            if (this.menuArmBtns.menuArmory.item == SniperArena.Items.weapon)
            {
                this.button.GetComponent<Collider>().enabled = false;
                if (!this.tutorial)
                {
                    this.menuArmBtns.menuArmory.bottomNavigator.LockScroll();
                }
                // The reply arrives through OnWeaponDelivered, which moves the parent to the
                // install button.
                SocketServerLink.GetServer().ForceWeaponDelivery(this.menuArmBtns.menuArmory.GetCurrentWeapon().type);
            }
            if (this.menuArmBtns.menuArmory.item == SniperArena.Items.helmet)
            {
                this.button.GetComponent<Collider>().enabled = false;
                if (!this.tutorial)
                {
                    this.menuArmBtns.menuArmory.bottomNavigator.LockScroll();
                }
                SocketServerLink.GetServer().ForceHelmetDelivery(this.menuArmBtns.menuArmory.GetCurrentHelmet().type);
            }
        }
        else
        {
            MenuNotEnoughMoney.Instance.NotEnoughCrystals();
        }
    }
    // Installing costs nothing; the request is sent first, then the sound plays and the button is
    // disabled.
    if (this.buttonType == global::MenuArmoryButton.ButtonType.install)
    {
        if (this.menuArmBtns.menuArmory.item == SniperArena.Items.weapon)
        {
            SocketServerLink.GetServer().InstallWeapon(this.menuArmBtns.menuArmory.GetCurrentWeapon().type);
        }
        if (this.menuArmBtns.menuArmory.item == SniperArena.Items.helmet)
        {
            SocketServerLink.GetServer().InstallHelmet(this.menuArmBtns.menuArmory.GetCurrentHelmet().type);
        }
        Sounds.menu.PlaySound("click_install");
        this.button.GetComponent<Collider>().enabled = false;
        if (!this.tutorial)
        {
            this.menuArmBtns.menuArmory.bottomNavigator.LockScroll();
        }
    }



}

/// <summary>
/// Subscribes only the server event matching this button's type and the armory's current item;
/// menuArmBtns must already be set, which Awake does before the first OnEnable.
/// </summary>
private void OnEnable()
{
    if (this.buttonType == global::MenuArmoryButton.ButtonType.upgrade)
    {
        if (this.menuArmBtns.menuArmory.item == SniperArena.Items.weapon)
        {
            SocketServerLink.GetServer().OnWeaponBuyed += new SocketServer.OnIntDgt(this.OnWeaponBuyed);
        }
        if (this.menuArmBtns.menuArmory.item == SniperArena.Items.helmet)
        {
            SocketServerLink.GetServer().OnHelmetBuyed += new SocketServer.OnIntDgt(this.OnHelmetBuyed);
        }
    }
    if (this.buttonType == global::MenuArmoryButton.ButtonType.delivery)
    {
        if (this.menuArmBtns.menuArmory.item == SniperArena.Items.weapon)
        {
            SocketServerLink.GetServer().OnWeaponDelivered += new SocketServer.On5IntDgt(this.OnWeaponDelivered);
        }
        if (this.menuArmBtns.menuArmory.item == SniperArena.Items.helmet)
        {
            SocketServerLink.GetServer().OnHelmetDelivered += new SocketServer.On5IntDgt(this.OnHelmetDelivered);
        }
        // Started by name so that OnDisable can stop it with StopCoroutine("Tick").
        this.StartCoroutine("Tick");
    }
    if (this.buttonType == global::MenuArmoryButton.ButtonType.install)
    {
        if (this.menuArmBtns.menuArmory.item == SniperArena.Items.weapon)
        {
            SocketServerLink.GetServer().OnWeaponInstalled += new SocketServer.OnIntDgt (this.OnWeaponInstalled);
        }
        if (this.menuArmBtns.menuArmory.item == SniperArena.Items.helmet)
        {
            SocketServerLink.GetServer().OnHelmetInstalled += new SocketServer.OnIntDgt(this.OnHelmetInstalled);
        }
        this.button.GetComponent<Collider>().enabled = true;
    }
    // Every type except installed becomes clickable again each time the button is enabled, undoing
    // the disable done on click.
    if (this.buttonType != MenuArmoryButton.ButtonType.installed)
    {
        this.button.GetComponent<Collider>().enabled = true;
    }
}

private void OnDisable()
{
    // The server is checked for null before unsubscribing, since the button may be disabled while
    // no server exists.
    if (this.buttonType == global::MenuArmoryButton.ButtonType.upgrade &&
        SocketServerLink.GetServer() != null)
    {
        if (this.menuArmBtns.menuArmory.item == SniperArena.Items.weapon)
        {
            SocketServerLink.GetServer().OnWeaponBuyed -= new SocketServer.OnIntDgt(this.OnWeaponBuyed);
        }
        if (this.menuArmBtns.menuArmory.item == SniperArena.Items.helmet)
        {
            SocketServerLink.GetServer().OnHelmetBuyed -= new SocketServer.OnIntDgt(this.OnHelmetBuyed);
        }
    }
    if (this.buttonType == global::MenuArmoryButton.ButtonType.delivery)
    {
        if (SocketServerLink.GetServer() != null)
        {
            if (this.menuArmBtns.menuArmory.item == SniperArena.Items.weapon)
            {
                SocketServerLink.GetServer().OnWeaponDelivered -= new SocketServer.On5IntDgt(this.OnWeaponDelivered);
            }
            if (this.menuArmBtns.menuArmory.item == SniperArena.Items.helmet)
            {
                SocketServerLink.GetServer().OnHelmetDelivered -= new SocketServer.On5IntDgt(this.OnHelmetDelivered);
            }
        }
        // The countdown stops even when no server exists, so no Tick keeps running on a hidden
        // button.
        this.StopCoroutine("Tick");
    }
    if (this.buttonType == global::MenuArmoryButton.ButtonType.install &&
        SocketServerLink.GetServer() != null)
    {

        if (this.menuArmBtns.menuArmory.item == SniperArena.Items.weapon)
        {
            SocketServerLink.GetServer().OnWeaponInstalled -= new SocketServer.OnIntDgt(this.OnWeaponInstalled);
        }
        if (this.menuArmBtns.menuArmory.item == SniperArena.Items.helmet)
        {
            SocketServerLink.GetServer().OnHelmetInstalled -= new SocketServer.OnIntDgt(this.OnHelmetInstalled);
        }
    }

}

/// <summary>
/// Each Tick run does one update and then starts a new Tick by name instead of looping, so only one
/// run exists at a time. For example, with deliveryTime two seconds ahead: the first run waits,
/// sees 1 second left and restarts; the second run waits, sees 0 and calls DeliveryEvent.
/// </summary>
private IEnumerator Tick()
{
    if (base.gameObject.activeSelf)
    {
        this.timeText.text = Words.GetEndingTime(
            Util.GetUTCUnixTimeSecsLikeInt(),
            this.deliveryTime,
            Words.ColorTypes.upgrade);
        this.timeText.Commit();
        // Already expired on entry: the server is asked only if the current item is not yet marked
        // delivered, and the countdown ends.
        if (this.deliveryTime - Util.GetUTCUnixTimeSecsLikeInt() <= 0)
        {
            if (this.menuArmBtns.menuArmory.item == SniperArena.Items.weapon &&
                !this.menuArmBtns.menuArmory.GetCurrentWeapon().purchasingOptions.delivered)
            {
                this.DeliveryEvent();
            }
            if (this.menuArmBtns.menuArmory.item == SniperArena.Items.helmet &&
                !this.menuArmBtns.menuArmory.GetCurrentHelmet().purchasingOptions.delivered)
            {
                this.DeliveryEvent();
            }
            yield break;
        }
        yield return new WaitForSeconds(1f);
        // Remaining time is read again after the one-second wait, because the deadline may have
        // passed during it.
        if (this.deliveryTime - Util.GetUTCUnixTimeSecsLikeInt() > 0)
        {
            this.StartCoroutine("Tick");
        }
        else
        {
            this.DeliveryEvent();
            // The label is redrawn once more so that it shows the finished time after the last
            // check.
            this.timeText.text = Words.GetEndingTime(Util.GetUTCUnixTimeSecsLikeInt(), this.deliveryTime, Words.ColorTypes.upgrade);
            this.timeText.Commit();
        }
    }

}

/// <summary>
/// Does not mark anything delivered itself; it asks the server to check, and the answer comes back
/// through OnWeaponDelivered or OnHelmetDelivered.
/// </summary>
private void DeliveryEvent()
{
    if (SniperArena.APP_DEBUGMODE) Debug.Log("Din Don! Time is up!");
    if (this.menuArmBtns.menuArmory.item == SniperArena.Items.weapon)
    {
        SocketServerLink.GetServer().CheckWeaponDelivery(this.menuArmBtns.menuArmory.GetCurrentWeapon().type);
    }
    if (this.menuArmBtns.menuArmory.item == SniperArena.Items.helmet)
    {
        SocketServerLink.GetServer().CheckHelmetDelivery(this.menuArmBtns.menuArmory.GetCurrentHelmet().type);
    }
}


/// <summary>
/// The event fires for any installed weapon; only a reply for the armory's current weapon shows the
/// installed button and drops this subscription. The scroller unlock and label refresh happen for
/// every reply.
/// </summary>
private void OnWeaponInstalled(int weapontype)
{
    var weapon = Weapons.GetWeaponViaType(weapontype);
    if (weapon.type == this.menuArmBtns.menuArmory.GetCurrentWeapon().type)
    {
        this.menuArmBtns.menuArmory.ApplyStats();
        this.menuArmBtns.ShowButton(this.menuArmBtns.installed, 0L, 0);
        SocketServerLink.GetServer().OnWeaponInstalled -= new SocketServer.OnIntDgt(this.OnWeaponInstalled);
    }
    if (!this.tutorial)
    {
        this.menuArmBtns.menuArmory.bottomNavigator.UnLockScroll();
    }
    DeliveryNotificator.Instance.RefreshDeliveryLabels();
}

/// <summary>
/// A purchase of the current weapon moves the parent to the delivery button; replies for other
/// weapons only unlock the scroller.
/// </summary>
private void OnWeaponBuyed(int weapontype)
{
    var weapon = Weapons.GetWeaponViaType(weapontype);
    if (weapon.type == this.menuArmBtns.menuArmory.GetCurrentWeapon().type)
    {
        this.menuArmBtns.ShowButton(this.menuArmBtns.delivery, 0L, 0);
        SocketServerLink.GetServer().OnWeaponBuyed -= new SocketServer.OnIntDgt(this.OnWeaponBuyed);
    }
    if (!this.tutorial)
    {
        this.menuArmBtns.menuArmory.bottomNavigator.UnLockScroll();
    }
}

/// <summary>
/// The camo and handling values are not used by the button itself; outside the tutorial they are
/// passed on to the armory.
/// </summary>
private void OnWeaponDelivered(int weapontype, int camo_type, int camo_leftuses, int handling_type, int handling_leftuses)
{
    var weapon = Weapons.GetWeaponViaType(weapontype);
    if (weapon.type == this.menuArmBtns.menuArmory.GetCurrentWeapon().type)
    {
        this.menuArmBtns.ShowButton(this.menuArmBtns.install, 0L, 0);
        SocketServerLink.GetServer().OnWeaponDelivered -= new SocketServer.On5IntDgt(this.OnWeaponDelivered);
    }
    if (!this.tutorial)
    {
        this.menuArmBtns.menuArmory.bottomNavigator.UnLockScroll();
        this.menuArmBtns.menuArmory.OnWeaponDelivered(weapontype, camo_type, camo_leftuses, handling_type, handling_leftuses);
    }
}

/// <summary>
/// Helmet version of OnWeaponInstalled, with the same match on the current item and the same
/// unconditional unlock and label refresh.
/// </summary>
private void OnHelmetInstalled(int helmettype)
{
    var helmet = Helmets.GetHelmetViaType(helmettype);
    if (helmet.type == this.menuArmBtns.menuArmory.GetCurrentHelmet().type)
    {
        this.menuArmBtns.menuArmory.ApplyStats();
        this.menuArmBtns.ShowButton(this.menuArmBtns.installed, 0L, 0);
        SocketServerLink.GetServer().OnHelmetInstalled -= new SocketServer.OnIntDgt(this.OnHelmetInstalled);
    }
    if (!this.tutorial)
    {
        this.menuArmBtns.menuArmory.bottomNavigator.UnLockScroll();
    }
    DeliveryNotificator.Instance.RefreshDeliveryLabels();
}

/// <summary>
/// Helmet version of OnWeaponBuyed: a purchase of the current helmet moves the parent to the
/// delivery button.
/// </summary>
private void OnHelmetBuyed(int helmettype)
{
    var helmet = Helmets.GetHelmetViaType(helmettype);
    if (helmet.type == this.menuArmBtns.menuArmory.GetCurrentHelmet().type)
    {
        this.menuArmBtns.ShowButton(this.menuArmBtns.delivery, 0L, 0);
        SocketServerLink.GetServer().OnHelmetBuyed -= new SocketServer.OnIntDgt(this.OnHelmetBuyed); ;
    }
    if (!this.tutorial)
    {
        this.menuArmBtns.menuArmory.bottomNavigator.UnLockScroll();
    }
}

/// <summary>
/// Helmet version of OnWeaponDelivered, forwarding the aero tuning instead of handling when not in
/// the tutorial.
/// </summary>
private void OnHelmetDelivered(int helmettype, int camo_type, int camo_leftuses, int aero_type, int aero_leftuses)
{
    var helmet = Helmets.GetHelmetViaType(helmettype);
    if (helmet.type == this.menuArmBtns.menuArmory.GetCurrentHelmet().type)
    {
        this.menuArmBtns.ShowButton(this.menuArmBtns.install, 0L, 0);
        SocketServerLink.GetServer().OnHelmetDelivered -= new SocketServer.On5IntDgt(this.OnHelmetDelivered); ;
    }
    if (!this.tutorial)
    {
        this.menuArmBtns.menuArmory.bottomNavigator.UnLockScroll();
        this.menuArmBtns.menuArmory.OnHelmetDelivered(helmettype, camo_type, camo_leftuses, aero_type, aero_leftuses);
    }
}

/// <summary>
/// Does nothing on other button types; otherwise shows the name of the weapon that must be upgraded
/// first and the stage it must reach.
/// </summary>
public void SetRequiredMaxPart(Weapon currentWeapon)
{
    if (this.buttonType == global::MenuArmoryButton.ButtonType.requiredMaxPart)
    {
        var weapon = Weapons.GetWeaponViaType(currentWeapon.weapon_required);
        this.textRequiredWeapon.text = weapon.DefaultName;
        this.textRequiredMaxPart.text = this.GetPart(currentWeapon.mod_required);
    }
}

/// <summary>
/// Turns a total upgrade stage into a label with five Mods per Mk, both counted from 1: 7 gives 7 /
/// 5 = 1 and 7 % 5 = 2, so the Mk is raised to 2 and the result is "Mk.2 Mod.2". A stage of 10
/// leaves a remainder of 0, so Mod becomes 5 and the result is "Mk.2 Mod.5". Stage 0 is a special
/// case that gives "Mk.1 Mod.0".
/// </summary>
private string GetPart(int totalStage)
{
    int total = 5;
    int c1 = 0;
    int c2 = 0;

    if (totalStage == 0)
    {
        c1 = 1;
        c2 = 0;
    }
    else
    {
        c2 = (totalStage % total);
        c1 = (totalStage / total);

        if (c2 == 0)
        {
            c2 = total;
        }
        else
        {
            c1++;
        }
    }

    return "Mk." + c1 + " Mod." + c2;

}

/// <summary>
/// One value per button state; OnEnable, OnDisable and OnClick switch on it to choose their server
/// events and actions.
/// </summary>
public enum ButtonType
{
    upgrade,
    delivery,
    install,
    installed,
    required,
    requiredCup,
    requiredCupRank,
    requiredMaxPart
}
}
