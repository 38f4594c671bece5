/*
 * Tests that play the game's menus end to end through a Run: Do clicks a named object or scene
 * path, types into a field or pushes a server message as JSON; Player.Wait lets game time pass;
 * WaitFor polls a condition up to a limit. Show returns the screen as text, one line an object
 * with its component and quoted text. Sent returns the requests the game made. Most tests share
 * one loop: reach a screen, act, assert the request sent, push the server's answer, wait, then
 * assert the screen or the static Weapons, Helmets and SAUser state. The money checks all start
 * from 12 500 dollars and, as the hurry's 5 crystals leaving 35 show, 40 crystals.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ArmoryTests
{
    /// <summary>
    /// Opens the armory's weapon list from the main menu; Do returns "" when its click found a
    /// target, so the assert fails fast if the armory button is missing.
    /// </summary>
    static Run ToWeapons()
    {
        var run = new Run();
        run.Player.Wait(1);
        Assert.Equal("", run.Do("click ArmoryButton"));
        run.Player.Wait(5);
        return run;
    }

    /// <summary>The upgrade screen of the installed M21.</summary>
    static Run ToUpgrade()
    {
        // Unlike ToWeapons, the click's result goes unchecked; a missing button shows up later as
        // failed screen asserts.
        var run = new Run();
        run.Player.Wait(1);
        run.Do("click UpgradeButton");
        run.Player.Wait(4);
        return run;
    }

    [Fact]
    public void ArmoryMovesBetweenWeaponsShowingNameStatsLockAndState()
    {
        using var run = ToWeapons();
        var screen = run.Show();
        // Show writes an object's name, two spaces, then its component or quoted text; the
        // installed weapon's cell comes first, so its description is shown.
        Assert.Contains("description  \"M21  Mk.1 Mod.3", screen); // the installed weapon first
        Assert.Contains("installed  MenuArmoryButton", screen);
        Assert.Contains("caption  \"Installed\"", screen);
        // The time text is only for a weapon being delivered, and the M21 is installed, so it must
        // be absent.
        Assert.DoesNotContain("timeText", screen); // the delivery's alone

        // 1850 is below 3000, so the PSG1 is locked and its screen shows the rank needed instead
        // of a buy button.
        run.Do("click PSG1"); // 3000 rank points needed, the player has 1850
        run.Player.Wait(4);
        screen = run.Show();
        Assert.Contains("girlRequiredText  \"PSG1 is unlocked at the rank SERGEANT\"", screen);
        Assert.Contains("required  MenuArmoryButton", screen);
        Assert.Contains("valueText  \"70\"", screen);
        // A locked weapon still gets its default camo texture; Texture reads the name of the
        // model's body or shell texture.
        Assert.Equal("cam00", Texture("ArmoryWeapon")); // its model wears its default camo

        run.Do("click required"); // the lock's help: the rank needed, and a link to the ranks
        run.Player.Wait(1);
        Assert.Contains("HelpDialog(Clone)  HelpDialog", run.Show());
        // The regex requires the rank icon and rank text directly under the "rank" line, proving
        // both sit inside that block and not elsewhere on the dialog.
        Assert.Matches("rank\n *rankIcon[^\n]*\n *rankText  \"Rank SERGEANT is needed; yours is CORPORAL.\"", run.Show()); // in its block
        Assert.DoesNotMatch("getButton|cupText|hwText", run.Show());
        Assert.Matches("details\n *caption  \"Ranks\"", run.Show());
        run.Do("click closeButton");
        run.Player.Wait(1);
        Assert.DoesNotContain("HelpDialog", run.Show());
        // Closing the help leaves the lock's text in place, so the armory screen itself was not
        // torn down.
        Assert.Contains("girlRequiredText", run.Show()); // still in the armory
        run.Do("click required");
        run.Player.Wait(1);
        // The help's "Ranks" link closes the dialog and opens the ranks screen, checked by the
        // Sergeant label below.
        run.Do("click details");
        run.Player.Wait(1);
        screen = run.Show();
        Assert.DoesNotContain("HelpDialog", screen);
        Assert.Contains("rankNameLabel  \"Sergeant\"", screen);
        run.Do("click backBtn");
        run.Player.Wait(2);

        run.Do("click L42Enfield"); // owned, delivered, not installed
        run.Player.Wait(4);
        screen = run.Show();
        Assert.Contains("description  \"L42 Enfield  Mk.1 Mod.1", screen);
        Assert.Contains("install  MenuArmoryButton", screen);
        Assert.Contains("caption  \"Install\"", screen);
        Assert.Contains("valueText  \"55\"", screen);
        // Moving from a locked weapon to an owned one must hide the lock's box; its text
        // disappearing is the visible sign.
        Assert.DoesNotContain("girlRequiredText", screen); // the lock's box is gone with its text
        Assert.Equal("cam00", Texture("ArmoryWeapon"));

        run.Do("click M21Smart"); // for sale: its buy button shows the tunings it comes with, their pictures from the file server
        // The buy button belongs to the MenuArmory on the ArmoryWeapon object; its icons get their
        // textures asynchronously, hence WaitFor rather than a fixed wait.
        var buy = UnityEngine.GameObject.Find("ArmoryWeapon").GetComponent<MenuArmory>().buttons.upgrade;
        // Before a texture arrives mainTexture is null and the join yields " " or a partial name,
        // so the condition holds only once both icons carry the expected names.
        run.WaitFor(() => string.Join(" ", new[] { buy.camoIcon, buy.handlingAeroIcon }.Select(i => i.GetComponent<UnityEngine.Renderer>().material.mainTexture?.name)) == "cam_square00 handle00", 5);
        Assert.Contains("description  \"M21 Smart  Mk.1 Mod.0", run.Show()); // its name
        // Three battles of each tuning come with the weapon; the regex ties the count to the camo
        // icon just above it.
        Assert.Matches("tuningGift\n *camoIcon.*\n *camoValueMesh  \"3\"", run.Show()); // 3 battles of each

        // Back, then RightBtn turns the main menu's preview to the drones; each drone cell loads
        // its model, so the clone is awaited up to 5.
        run.Do("click backBtn"); // the main menu preview's drones: a cell a drone, its model, description and cup
        run.Do("click RightBtn");
        run.Player.Wait(2);
        run.Do("click Drone3");
        run.WaitFor(() => run.Show().Contains("drone_03(Clone)"), 5);
        Assert.Contains("desc  \"Heavy drone\"", run.Show());
        // The cup sprite's name is read from the PreviewMenuDroneLinks component, not the screen
        // text, because sprites show in Show only by object name.
        Assert.Equal("Cup_3", UnityEngine.Object.FindObjectOfType<PreviewMenuDroneLinks>().cup.CurrentSprite.name);
    }

    [Fact]
    public void InstallingAWeaponSendsItsTypeAndTheAnswerShowsItInstalled()
    {
        // The pushes below mark the M21's silencer (weapon 5, part 2, stage 1) bought and
        // delivered so the armory has a pending part to badge.
        using var run = ToUpgrade(); // the installed M21's silencer, bought and delivered, waits to be installed
        run.Do("click silencer");
        run.Player.Wait(3);
        // The full path picks the part's upgrade button; a bare "upgrade" could match the smart
        // kit's button as well.
        run.Do("click MenuRoot/UpgradeMenu/Upgrade/buttons/upgrade");
        run.Do("push weaponpartbuyed {\"weapontype\":5,\"weaponparttype\":2,\"weaponpartstage\":1}");
        run.Do("push weaponpartdelivered {\"weapontype\":5,\"weaponparttype\":2,\"weaponpartstage\":1}");
        run.Do("click backBtn");
        run.Do("click ArmoryButton");
        run.Player.Wait(5);
        // The badge pattern is the label straight after DeliveryInArmoryLabel; it must not show
        // while the M21 is still the weapon in use.
        Assert.DoesNotMatch("DeliveryLabel  DeliveryInArmoryLabel\n *label\n", run.Show()); // no badge for the weapon in use
        run.Do("click L42Enfield");
        run.Player.Wait(4);
        // The discarded call comes before the install click, so the following Sent only holds what
        // that click produced.
        run.Sent();
        run.Do("click install");
        // Requests are written as the command name and JSON whose values are typed pairs, here
        // ["int",4] for the L42 Enfield.
        Assert.Contains(run.Sent(), s => s == "sent installweapon {\"weapontype\":[\"int\",4]}");
        run.Do("push weaponinstalled {\"weapontype\":4}");
        run.Player.Wait(1);
        var screen = run.Show();
        Assert.Contains("installed  MenuArmoryButton", screen);
        // Weapons.GetActiveWeapon reflects the server's answer, not the click: only after the push
        // is type 4 active.
        Assert.Equal(4, Weapons.GetActiveWeapon().type);
        // Each weapon appears three times in the scroll, so the captured cell names list the M21
        // thrice once it is no longer installed and its silencer waits.
        Assert.Equal(new[] { "M21", "M21", "M21" }, // the M21's cells (each weapon's thrice in the scroll): its silencer waits
            Regex.Matches(screen, "(\\w+)  MenuArmoryWeaponButton\n *DeliveryLabel  DeliveryInArmoryLabel\n *label\n").Select(m => m.Groups[1].Value));
        run.Do("click backBtn");
        // The main menu's armory button gets its own badge, DeliveryArmoryLabel, while a delivery
        // waits inside.
        Assert.Matches("ArmoryButton  MenuNavigateRequest\n *DeliveryLabel  DeliveryArmoryLabel\n *label\n", run.Show()); // and the armory's button
    }

    [Fact]
    public void BuyingAWeaponSendsItsTypeAndWhenItsDeliveryTimeIsUpChecksItThenInstallsIt()
    {
        using var run = ToWeapons();
        // M21Smart is weapon type 13 at 9000 dollars, which leaves 12 500 minus 9000, the 3 500
        // asserted after the answer.
        run.Do("click M21Smart"); // 9000 dollars, delivered in a minute
        run.Player.Wait(4);
        run.Sent();
        run.Do("click upgrade");
        Assert.Contains(run.Sent(), s => s == "sent buyweapon {\"weapontype\":[\"int\",13]}");
        run.Do("push weaponbuyed {\"weapontype\":13}");
        run.Player.Wait(1);
        var screen = run.Show();
        Assert.Contains("delivery  MenuArmoryButton", screen);
        Assert.Contains("Dollars  \"3 500\"", screen);
        // The delivery takes a minute, so the test polls up to 70 for the game's own
        // checkweapondelivery request rather than pushing a delivery early.
        run.WaitFor(() => run.Player.Services.Game.Sent.Any(r => r.ToString().StartsWith("checkweapondelivery")), 70);
        Assert.Contains(run.Sent(), s => s == "sent checkweapondelivery {\"weapontype\":[\"int\",13]}");
        // The delivery answer carries the tunings the weapon comes with: camo and handling type 0,
        // three uses each.
        run.Do("push weapondelivered {\"weapontype\":13,\"camo_type\":0,\"camo_leftuses\":3,\"handling_type\":0,\"handling_leftuses\":3}");
        run.Player.Wait(1);
        Assert.Contains("install  MenuArmoryButton", run.Show());
        run.Do("click install");
        Assert.Contains(run.Sent(), s => s == "sent installweapon {\"weapontype\":[\"int\",13]}");
        run.Do("push weaponinstalled {\"weapontype\":13}");
        run.Player.Wait(1);
        Assert.Contains("installed  MenuArmoryButton", run.Show());
        // Installing only completes on the weaponinstalled push; the active weapon is then 13.
        Assert.Equal(13, Weapons.GetActiveWeapon().type);
    }

    /// <summary>
    /// Opens the helmets list and selects Helmet_01, then drops the requests made so far so each
    /// test sees only its own.
    /// </summary>
    static Run ToHelmet01()
    {
        var run = new Run();
        run.Player.Wait(1);
        run.Do("click HelmetsButton");
        run.Player.Wait(5);
        run.Do("click Helmet_01"); // 4000 dollars, delivered in an hour (5 crystals to hurry)
        run.Player.Wait(4);
        run.Sent();
        return run;
    }

    [Fact]
    public void BuyingAHelmetPaysSendsItsTypeAndDeliveryAndInstallFollowTheAnswers()
    {
        using var run = ToHelmet01();
        Assert.Contains("upgrade  MenuArmoryButton", run.Show());
        run.Do("click upgrade");
        run.Player.Wait(1);
        Assert.Contains(run.Sent(), s => s == "sent buyhelmet {\"helmettype\":[\"int\",1]}");
        // Dollars drop before the server answers: 12 500 minus the helmet's 4000 gives 8 500.
        Assert.Contains("Dollars  \"8 500\"", run.Show()); // paid on the client at once
        run.Do("push helmetbuyed {\"helmettype\":1}");
        run.Player.Wait(1);
        var screen = run.Show();
        Assert.Contains("delivery  MenuArmoryButton", screen);
        // The countdown starts at 59 of the hour's 60 minutes; the text between the number and
        // "min" is inline styling, matched as it stands.
        Assert.Contains("59 ^Cbbbbbbffmin", screen); // the hour's delivery counting down

        // Clicking the delivery button pays crystals to hurry it, 5 here, leaving 40 minus 5, the
        // 35 asserted.
        run.Do("click delivery"); // hurry it for crystals
        run.Player.Wait(1);
        Assert.Contains(run.Sent(), s => s == "sent forcehelmetdelivery {\"helmettype\":[\"int\",1]}");
        Assert.Contains("Crystals  \"35\"", run.Show());
        run.Do("push helmetdelivered {\"helmettype\":1,\"camo_type\":0,\"camo_leftuses\":0,\"aero_type\":0,\"aero_leftuses\":0}");
        run.Player.Wait(1);
        // Zero uses for camo and aero still complete the delivery; the install button replaces the
        // delivery one.
        Assert.Contains("install  MenuArmoryButton", run.Show());

        run.Do("click install");
        Assert.Contains(run.Sent(), s => s == "sent installhelmet {\"helmettype\":[\"int\",1]}");
        run.Do("push helmetinstalled {\"helmettype\":1}");
        run.Player.Wait(1);
        Assert.Contains("installed  MenuArmoryButton", run.Show());
        Assert.Equal(1, Helmets.GetActiveHelmet().type);
        run.Do("click Helmet_02");
        run.Player.Wait(4);
        // Helmet_02 is read right after an install to prove the list still moves between helmets
        // and shows their names.
        Assert.Contains("description  \"Smart helmet  Mk.1 Mod.0", run.Show()); // its name
    }

    [Fact]
    public void BuyingWithoutEnoughDollarsSendsNothingAndOpensTheShopsCashTab()
    {
        using var run = ToHelmet01();
        // 3000 is below the helmet's 4000, so the buy must be refused on the client.
        run.Do("push dollarsupdate {\"dollars\":3000}"); // the server says the player has less than the helmet's 4000
        run.Do("click upgrade");
        run.Player.Wait(1);
        Assert.DoesNotContain(run.Sent(), s => s.StartsWith("sent buyhelmet"));
        var screen = run.Show();
        Assert.Contains("Dollars  \"3 000\"", screen);
        // A dollars SKU row in the shop's cash list shows the shop opened on its cash tab.
        Assert.Contains("com.sniperarena.dollars_5000  SAAndroidMenuBillingGetSkuDetails ShopCashElement", screen);
        Assert.DoesNotContain("upgrade  MenuArmoryButton", screen); // the armory is gone
    }

    [Fact]
    public void BuyingCrystalsWithRealMoneyIsRefusedByTheStoreAndNothingIsCredited()
    {
        // OpenIAB.StandInPayNext queues the purchase and SKU details the next buy is given; the
        // test then asserts the buy posts and sends nothing and credits nothing.
        OnePF.OpenIAB.StandInPayNext(new OnePF.Purchase { OrderId = "GPA.1", OriginalJson = "{}", Signature = "c2ln" }, // an earlier start's:
            new OnePF.SkuDetails { Sku = "com.sniperarena.dollars_5000", PriceValue = "0.99", CurrencyCode = "USD" });   // this one begins unpaid
        using var run = new Run();
        run.Player.Wait(1);
        run.Do("click ShopButton");
        run.Player.Wait(1);
        var screen = run.Show();
        Assert.Contains("com.sniperarena.crystals_100  SAAndroidMenuBillingGetSkuDetails ShopCashElement", screen); // the crystals tab first
        // A discounted offer shows its old amount, 80, with a red line over it and the new amount,
        // 100, as a cloned text beside it.
        Assert.Matches("text  \"80\"\n *redLine\n *text\\(Clone\\)  \"100\"", screen); // its discount: the old amount crossed out, the new beside it
        Assert.Contains("value  \"+25%\"", screen);
        run.Do("click infoBtn"); // the offer's info
        // The info dialog is a MessageGirl07Dialog clone whose component is MessageGirl02Dialog;
        // the regex checks header, OK button and body text in that order.
        Assert.Matches("MessageGirl07Dialog\\(Clone\\)  MessageGirl02Dialog\n *header  \"100 crystals\"(.|\n)*okbutton\n *caption  \"OK\"(.|\n)*peoplename  \"Crystals refill energy and hurry deliveries.\"", run.Show());
        run.Do("click okbutton");
        run.Do("click CashTab");
        run.Player.Wait(1);
        screen = run.Show();
        Assert.Contains("com.sniperarena.dollars_5000  SAAndroidMenuBillingGetSkuDetails ShopCashElement", screen);
        // The cash tab's dollars offer has no discount, so its red line is switched off and no
        // discount object exists.
        Assert.Contains("redLine  (off)", screen); // no discount
        Assert.DoesNotContain("ShopCashDiscount", screen);
        run.Sent();
        run.Do("click buybutton");
        run.Player.Wait(2);
        // Neither the web verification post nor the game server's purchase check may follow an
        // unpaid purchase.
        Assert.DoesNotContain(run.Sent(), s => s.StartsWith("posted") || s.StartsWith("sent checkandroidpurchase"));
        screen = run.Show();
        Assert.Contains("Dollars  \"12 500\"", screen);
        // The spinner dialog shown while the store answers must be gone and the shop still open.
        Assert.DoesNotContain("SpinerDialog", screen); // the wait is over, the shop stays
        Assert.Contains("com.sniperarena.dollars_5000", screen);
    }

    [Fact]
    public void APaidPurchaseIsVerifiedByTheWebServerThenCheckedWithTheGameServerAndCredited()
    {
        using var run = new Run();
        // Answers maps a web path to the body it replies with; a successful verify lets the
        // purchase go on to the game server.
        run.Player.Services.Answers["/androidbilling/verify"] = "{\"success\":true}";
        OnePF.OpenIAB.StandInPayNext(new OnePF.Purchase { OrderId = "GPA.1234-5678", OriginalJson = "{\"orderId\":\"GPA.1234-5678\"}", Signature = "c2ln" },
            new OnePF.SkuDetails { Sku = "com.sniperarena.crystals_100", Price = "$0.99", PriceValue = "0.99", CurrencyCode = "USD" });
        run.Player.Wait(1);
        run.Do("click ShopButton");
        run.Player.Wait(1);
        run.Sent();
        run.Do("click buybutton");
        // Verification goes over the web first, so the test polls up to 10 for the game server's
        // check rather than waiting a fixed time.
        run.WaitFor(() => run.Player.Services.Game.Sent.Any(r => r.ToString().StartsWith("checkandroidpurchase")), 10);
        var sent = run.Sent();
        // The verify post carries the user id, original purchase JSON, SKU, price value, currency
        // and order id as form fields; only their presence is checked, not their order after the
        // first.
        Assert.Contains(sent, s => s.StartsWith("posted /androidbilling/verify user_id=104857&sender_id=0&originalJson=") && s.Contains("&sku=com.sniperarena.crystals_100&price=0.99&") && s.Contains("currency=USD") && s.Contains("orderId=GPA.1234-5678"));
        Assert.Contains(sent, s => s == "sent checkandroidpurchase {\"sku\":[\"utf\",\"com.sniperarena.crystals_100\"]}");
        run.Do("push crystalsupdate {\"crystals\":140}");
        // The success answer comes after crystalsupdate; the crystals shown follow the update,
        // 140.
        run.Do("push androidpurchasesuccess {\"boosters\":[\"int[]\",[1,0,0]],\"tuningrewards\":[\"arr\",[]],\"purchases\":[\"arr\",[]]}");
        run.Player.Wait(1);
        Assert.Contains("Crystals  \"140\"", run.Show());
    }

    [Fact]
    public void UpgradingAPartSendsItsStageAndTheAnswersDeliverAndInstallIt()
    {
        using var run = ToUpgrade(); // the installed M21's parts
        // The barrel's stage 1 is installed, so the screen offers stage 2 for sale.
        run.Do("click barrel"); // stage 1 installed: stage 2 is for sale
        run.Player.Wait(3);
        var screen = run.Show();
        Assert.Contains("description  \"TRAC300 barrel, stage 2\"", screen);
        // textWait belongs to the tunings' buy buttons and must not show on a part's screen.
        Assert.DoesNotContain("textWait", screen); // the tunings' buttons' parts
        Assert.Contains("upgrade  MenuUpgradeButton", screen);

        run.Do("click silencer"); // nothing bought yet: stage 1, 400 dollars
        run.Player.Wait(3);
        Assert.Contains("description  \"TRAC300 silencer, stage 1\"", run.Show());
        // Do returns "nothing to click there" when the target is not clickable; the trigger is
        // three cells away and off screen.
        Assert.Equal("nothing to click there", run.Do("click trigger")); // three cells away: beyond the screen
        run.Sent();
        run.Do("click MenuRoot/UpgradeMenu/Upgrade/buttons/upgrade"); // the part's, beside the smart kit's
        run.Player.Wait(1);
        Assert.Contains(run.Sent(), s => s == "sent buyweaponpart {\"weapontype\":[\"int\",5],\"parttype\":[\"int\",2],\"partstage\":[\"int\",1]}");
        run.Do("push weaponpartbuyed {\"weapontype\":5,\"weaponparttype\":2,\"weaponpartstage\":1}");
        run.Player.Wait(1);
        screen = run.Show();
        // The silencer costs 400, so 12 500 becomes 12 100 once bought.
        Assert.Contains("Dollars  \"12 100\"", screen);
        Assert.Contains("delivery  MenuUpgradeButton", screen);
        // A part's delivery is a quarter hour: 14 of its 15 minutes are left.
        Assert.Contains("14 ^Cbbbbbbffmin", screen); // the quarter hour's delivery
        run.Do("click barrel");
        run.Player.Wait(3);
        // A second part while the silencer is in delivery gets a message dialog instead of a buy
        // request.
        run.Do("click MenuRoot/UpgradeMenu/Upgrade/buttons/upgrade"); // another part, while the silencer is delivered
        Assert.Matches("message  \"Another item is being delivered. Wait until it arrives.\"\n *okbutton\n *caption  \"OK\"", run.Show());
        run.Do("click okbutton");
        run.Do("click silencer");
        run.Player.Wait(3);
        // Every weapon and helmet part type's delivery message for stage 1 is checked so that none
        // keeps "_PARTS_" in its text.
        Assert.All(System.Enum.GetValues<WeaponPart.WeaponPartType>().Select(p => Weapons.GetActiveWeapon().DeliveryMessage(p, 1)).Concat(System.Enum.GetValues<HelmetPart.HelmetPartType>().Select(p => Helmets.GetActiveHelmet().DeliveryMessage(p, 1))),
            m => Assert.DoesNotContain("_PARTS_", m)); // each part's name is a word

        run.Do("click delivery");
        run.Player.Wait(1);
        Assert.Contains(run.Sent(), s => s == "sent forceweaponpartdelivery {\"weapontype\":[\"int\",5],\"parttype\":[\"int\",2],\"partstage\":[\"int\",1]}");
        run.Do("push weaponpartdelivered {\"weapontype\":5,\"weaponparttype\":2,\"weaponpartstage\":1}");
        run.Player.Wait(2);
        run.Do("click install");
        run.Player.Wait(1);
        Assert.Contains(run.Sent(), s => s == "sent installweaponpart {\"weapontype\":[\"int\",5],\"parttype\":[\"int\",2],\"partstage\":[\"int\",1]}");
        run.Do("push weaponpartinstalled {\"weapontype\":5,\"weaponparttype\":2,\"weaponpartstage\":1}");
        run.Player.Wait(2);
        screen = run.Show();
        // The silencer's hurry cost 2 crystals: 40 becomes 38.
        Assert.Contains("Crystals  \"38\"", screen);
        // Installing the silencer adds its speed to the weapon's stat, now 1.27.
        Assert.Contains("valueText  \"1.27\"", screen); // the silencer's speed added
        Assert.Contains("description  \"TRAC300 silencer, stage 2\"", screen); // on to the next stage for sale
        run.Do("click magazine");
        run.Player.Wait(3);
        run.Do("click bipod");
        run.Player.Wait(3);
        Assert.Contains("description  \"TRAC300 bipod, stage 1\"", run.Show());
    }

    [Fact]
    public void BuyingAnAvatarBoosterEmblemAndFlagPaysSendsTheirGroupAndIdAndTheAnswerGivesThem()
    {
        using var run = new Run();
        run.Player.Wait(1);
        run.Do("click BattleButton");
        run.Player.Wait(1);
        // The map select screen's boosters button opens the shop on its boosters tab, checked by
        // the three booster pictures.
        run.Do("click BoostersButton"); // the map select screen's boosters button: the shop on its boosters
        run.Player.Wait(2);
        Assert.Equal("booster_health booster_bullet booster_location", ShopPictures());
        run.Do("click AvatarsTab");
        run.Player.Wait(2);
        var screen = run.Show();
        Assert.Contains("price  \"10\"", screen); // avatar 3 for crystals
        Assert.Contains("price  \"2 500\"", screen); // avatar 4 for dollars
        Assert.Matches("AvatarsTab\n *caption  \"Avatars\"(.|\n)*AvatarsSection  MenuShopBuyItems\n *contentgo\n *scroll(.|\n)*buyButton\n *caption  \"Buy\"", screen); // the rows in the loaded block
        Assert.Equal("avatar_03 avatar_04", ShopPictures()); // each row shows what it sells
        run.Sent();
        // The first row is avatar 3 for 10 crystals; the request names the shop group 0 and item
        // id 1.
        run.Do("click buyButton"); // the first row
        Assert.Contains(run.Sent(), s => s == "sent buy_shop_item {\"group\":[\"int\",0],\"id\":[\"int\",1]}");
        run.Do("push shop_buy_ok {\"group\":0,\"id\":1}");
        run.Player.Wait(1);
        Assert.Contains("Crystals  \"30\"", run.Show());
        // SAUser.avatars gains avatar 3 only from the shop_buy_ok answer: 40 minus 10 leaves 30
        // crystals.
        Assert.Contains(3, SAUser.avatars);

        // Each tuple is a tab, the group and id its first row's buy sends, and the pictures its
        // rows show; the loop buys every first row.
        foreach (var (tab, group, id, pictures) in new[] { ("BoostersTab", 3, 3, "booster_health booster_bullet booster_location"), ("EmblemsTab", 1, 6, "emblem_01"), ("FlagsTab", 2, 7, "france") }) // each tab's first row
        {
            run.Do("click " + tab);
            run.Player.Wait(2);
            Assert.Equal(pictures, ShopPictures());
            run.Do("click buyButton");
            Assert.Contains(run.Sent(), s => s == "sent buy_shop_item {\"group\":[\"int\"," + group + "],\"id\":[\"int\"," + id + "]}");
            run.Do("push shop_buy_ok {\"group\":" + group + ",\"id\":" + id + "}");
        }
        run.Player.Wait(1);
        screen = run.Show();
        // The booster and the flag cost 5 crystals each: 30 minus 10 gives 20.
        Assert.Contains("Crystals  \"20\"", screen); // a booster and a flag for 5 each
        // The emblem costs 3000 dollars: 12 500 minus 3000 gives 9 500.
        Assert.Contains("Dollars  \"9 500\"", screen); // an emblem for 3000
        Assert.Contains(5, SAUser.flags);

    }

    /// <summary>
    /// Joins the sprite names of every ShopBuyElement's icon in the scene, in the order
    /// FindObjectsOfType returns them.
    /// </summary>
    static string ShopPictures() => string.Join(" ", UnityEngine.Object.FindObjectsOfType<ShopBuyElement>().Select(e => e.icon.CurrentSprite.name)); // the shown rows' pictures

    /// <summary>
    /// Single throws unless exactly one renderer under the object is named body or shell, so a
    /// model with neither or both fails the test.
    /// </summary>
    static string Texture(string screen) // the texture the screen's 3D model wears
    {
        var model = UnityEngine.GameObject.Find(screen).GetComponentsInChildren<UnityEngine.Renderer>().Single(r => r.name == "body" || r.name == "shell");
        return model.material.mainTexture?.name;
    }

    [Fact]
    public void ChoosingAWeaponCamoRetexturesTheModelAndBuyingItSendsItsTuningAndShowsItsUsesLeft()
    {
        using var run = new Run();
        run.Player.Wait(1);
        run.Do("click CamouflageButton");
        run.Player.Wait(4);
        var screen = run.Show();
        // The installed camo is shown first, with 12 of its 20 battles left.
        Assert.Contains("namecamo  \"Forest for 20 battles\"", screen); // the installed camo first
        Assert.Contains("textRequired  \"12 battles left\"", screen);
        Assert.DoesNotMatch("amountText|textWait|cost  \"\"|loadinggo|spiner", screen); // the buy button's parts
        // Parts that belong to other button types or to required states must not be shown on this
        // camo's buy button.
        Assert.DoesNotMatch("Sprites|Spites|iconRequired|requiredCupSprite", screen); // the buy button's looks, the required buttons' icons
        Assert.Equal("cam01", Texture("WeaponCamo"));

        run.Do("click cam02");
        run.Player.Wait(3);
        screen = run.Show();
        Assert.Contains("namecamo  \"Desert for 20 battles\"", screen);
        // A crystals price shows inside the blue look; a free camo would show the yellow look
        // alone.
        Assert.Matches("blueSpites\n *cost  \"15\"", screen); // crystals: the price in their look (a free one shows the yellow alone)
        Assert.DoesNotMatch("amountText|textRequired|spiner", screen); // the free uses, shown when free, the spinner while the purchase waits
        Assert.Equal("cam02", Texture("WeaponCamo"));
        run.Sent();
        run.Do("click upgradeButton");
        // OK confirms replacing the camo still on the rifle; without it no request is sent.
        run.Do("click okbutton"); // it replaces the camo still on the rifle
        // item_type 5 is the M21; tuning_group 0 is the weapon camo, tuning_type 2 the desert camo
        // chosen.
        Assert.Contains(run.Sent(), s => s == "sent buytuning {\"item_type\":[\"int\",5],\"tuning_type\":[\"int\",2],\"tuning_group\":[\"int\",0]}");
        run.Do("push tuningbuyed {\"tuning_group\":0,\"item_type\":5,\"tuning_type\":2}");
        run.Player.Wait(1);
        screen = run.Show();
        // The desert camo costs 15 crystals: 40 becomes 25, and its uses restart at 20.
        Assert.Contains("Crystals  \"25\"", screen);
        Assert.Contains("textRequired  \"20 battles left\"", screen);
        Assert.Equal(2, Weapons.GetActiveWeapon().camo_type);

        // cam01 costs 1500 and the pushed balance is 1000, so the buy must open the shop instead.
        run.Do("click cam01"); // 1500 dollars, the player has 1000
        run.Player.Wait(3);
        run.Do("push dollarsupdate {\"dollars\":1000}");
        run.Do("click upgradeButton");
        run.Do("click okbutton");
        run.Player.Wait(1);
        Assert.DoesNotContain(run.Sent(), s => s.StartsWith("sent buytuning"));
        Assert.Contains("com.sniperarena.dollars_5000  SAAndroidMenuBillingGetSkuDetails ShopCashElement", run.Show());
        run.Do("click backBtn"); // back from the shop to the camo screen
        run.Player.Wait(3);
        Assert.Contains("textRequired  \"20 battles left\"", run.Show());
        // Returning from the shop to the camo screen must not log an exception to the web server.
        Assert.DoesNotContain(run.Sent(), s => s.StartsWith("posted /exceptions/log"));
    }

    [Fact]
    public void HandlingHelmetCamoAndAeroEachSendTheirTuningGroupAndShowTheirUsesLeft()
    {
        using var run = new Run();
        run.Player.Wait(1);
        // With the weapon in the preview the helmet camo button leads nowhere, so its screen must
        // not open.
        run.Do("click HelmetCamouflageButton"); // the preview shows the weapon: the helmet's screens stay shut
        run.Player.Wait(2);
        Assert.DoesNotContain("HelmetCamo  MenuHelmetCamouflages", run.Show());
        run.Do("click HandlingButton");
        run.Player.Wait(4);
        Assert.Contains("namehandling  \"Match trigger\"", run.Show());
        Assert.Contains("textWait  \"Buy\"", run.Show());
        // The uses badge stays hidden until the tuning is owned, taking its count with it.
        Assert.DoesNotMatch("uses  ValueBlock\n *text", run.Show()); // the hidden uses badge, its count with it
        run.Sent();
        run.Do("click upgradeButton");
        // tuning_group 1 is the weapon handling.
        Assert.Contains(run.Sent(), s => s == "sent buytuning {\"item_type\":[\"int\",5],\"tuning_type\":[\"int\",1],\"tuning_group\":[\"int\",1]}");
        run.Do("push tuningbuyed {\"tuning_group\":1,\"item_type\":5,\"tuning_type\":1}");
        run.Player.Wait(1);
        var screen = run.Show();
        // The handling costs dollars, 12 500 down to 10 500.
        Assert.Contains("Dollars  \"10 500\"", screen);
        Assert.Contains("textRequired  \"20 battles left\"", screen);

        run.Do("click backBtn");
        run.Do("click RightBtn"); // the preview's drone, its model from the file server
        run.WaitFor(() => run.Show().Contains("drone_01(Clone)"), 5);
        run.Do("click LeftBtn");
        run.Player.Wait(2);
        // Two left turns from the drone bring the preview to the helmet, and the bottom menus
        // switch to the helmet's.
        run.Do("click LeftBtn"); // the main menu's preview turns to the helmet: the menus are the helmet's now
        run.Player.Wait(2);
        // The basic helmet's camo and aero cannot be bought, so each gets a lock button clone and
        // its button is not clickable.
        Assert.Equal(2, Regex.Matches(run.Show(), "lockBtn\\(Clone\\)  MenuBottomLockBtn").Count); // the basic helmet's camo and aero: locked
        Assert.Matches("label  \"Camouflage\"(.|\n)*label  \"Paint\"", run.Show());
        Assert.Equal("nothing to click there", run.Do("click HelmetCamouflageButton"));
        // Installing helmet 1 unlocks both tunings; the lock buttons must disappear.
        run.Do("push helmetinstalled {\"helmettype\":1}"); // the helmet whose camo and aero are on sale
        run.Player.Wait(2);
        Assert.DoesNotContain("lockBtn(Clone)", run.Show());
        run.Do("click HelmetCamouflageButton");
        run.Player.Wait(4);
        Assert.Contains("namecamo  \"Woodland for 20 battles\"", run.Show());
        // textRequiredMaxPart and textRequiredTuning show only in their own states, neither of
        // which applies here.
        Assert.DoesNotMatch("textRequired(MaxPart|Tuning)", run.Show()); // the max part's text only in its state, the tuning's caption only on its button
        Assert.Equal("cam01", Texture("HelmetCamo"));
        run.Do("click upgradeButton");
        // Helmet camo is tuning_group 2, with item_type 1 for the helmet.
        Assert.Contains(run.Sent(), s => s == "sent buytuning {\"item_type\":[\"int\",1],\"tuning_type\":[\"int\",1],\"tuning_group\":[\"int\",2]}");
        run.Do("push tuningbuyed {\"tuning_group\":2,\"item_type\":1,\"tuning_type\":1}");
        run.Player.Wait(1);
        Assert.Contains("textRequired  \"20 battles left\"", run.Show());

        run.Do("click backBtn");
        run.Player.Wait(2);
        run.Do("click AeroButton");
        run.Player.Wait(4);
        Assert.Contains("namecamo  \"Skull for 20 battles\"", run.Show());
        Assert.Contains("textWait  \"Buy\"", run.Show());
        run.Do("click upgradeButton");
        // Helmet aero is tuning_group 3.
        Assert.Contains(run.Sent(), s => s == "sent buytuning {\"item_type\":[\"int\",1],\"tuning_type\":[\"int\",1],\"tuning_group\":[\"int\",3]}");
        run.Do("push tuningbuyed {\"tuning_group\":3,\"item_type\":1,\"tuning_type\":1}");
        run.Player.Wait(1);
        screen = run.Show();
        Assert.Contains("Crystals  \"30\"", screen);
        Assert.Contains("textRequired  \"20 battles left\"", screen);
        Assert.Equal(1, Helmets.GetActiveHelmet().aero_type);

        run.Do("click backBtn");
        run.Player.Wait(2);
        run.Do("click BattleButton"); // the map select screen lists the installed tunings, each with its battles left and its icon
        // The map select lists the four installed tunings, each icon loaded from the file server,
        // so it polls until all four renderers carry a texture.
        run.WaitFor(() => UnityEngine.Object.FindObjectsOfType<RemoteSpriteRender>().Count(r => r.GetComponent<UnityEngine.Renderer>().material.mainTexture != null) == 4, 10);
        screen = run.Show();
        foreach (var (tuning, left) in new[] { ("weaponCamo", 12), ("weaponHandling", 20), ("helmetCamo", 20), ("helmetAero", 20) }) Assert.Contains(tuning + "ValueMesh  \"" + left + "\"", screen);
        // The texture names are sorted so the assert does not depend on scene order; both camos
        // use the cam_square01 picture.
        Assert.Equal("aero01 cam_square01 cam_square01 handle01", string.Join(" ", UnityEngine.Object.FindObjectsOfType<RemoteSpriteRender>().Select(r => r.GetComponent<UnityEngine.Renderer>().material.mainTexture.name).OrderBy(n => n)));
    }

    /// <summary>
    /// The gift dialog's button is reached by its full path because other dialogs also have an
    /// object named button.
    /// </summary>
    const string GiftButton = "DialogCamera/centerPosition/TransferGiftDialog(Clone)/button";

    [Fact]
    public void AGiftWithNoAllowanceGoesToTheCrystalsShopThenAnAllowanceSendsWhatWasTypedToThePlayer()
    {
        using var run = new Run();
        run.Player.Wait(1);
        // A rating row for another player, id 200002; RatingRow1 then opens that player's profile.
        run.Do("push prevweekratings {\"ratings\":[\"arr\",[{\"userdbid\":[\"long\",200002],\"nickname\":[\"utf\",\"Ghost\"],\"rpi\":[\"long\",3100],\"avatar_id\":[\"int\",2],\"flag\":[\"int\",3]}]]}");
        run.Do("click RatingRow1"); // another player's profile
        run.Player.Wait(2);
        run.Do("push player_profile " + MenusTests.Profile);
        run.Do("click TransferGift");
        run.Player.Wait(2);
        var screen = run.Show();
        // With no allowance pushed yet the gift dialog offers only a way to the shop.
        Assert.Contains("caption  \"To the shop\"", screen); // the account may give nothing yet
        Assert.Matches("m_BackButton\n *caption  \"Back\"", screen);
        Assert.DoesNotContain("dollarsText", screen); // nothing to type in
        Assert.Matches("TransferGift  TransferGift\n *caption  \"Make a gift\"", screen);
        run.Sent();
        run.Do("click " + GiftButton);
        run.Player.Wait(2);
        Assert.Contains("com.sniperarena.crystals_100  SAAndroidMenuBillingGetSkuDetails ShopCashElement", run.Show());
        Assert.DoesNotContain(run.Sent(), s => s.StartsWith("sent transfer_gift"));

        run.Do("click m_BackButton");
        run.Do("click backBtn"); // back to the profile
        run.Player.Wait(2);
        // The allowance is 2000 dollars and 10 crystals; the dialog now shows inputs and the
        // dollars limit.
        run.Do("push gift_size_update {\"gift_dollars\":2000,\"gift_crystals\":10}");
        run.Do("click TransferGift");
        run.Player.Wait(2);
        Assert.Matches("resourceBlock\n *dollarsInput\n *crystalsInput\n *dollarsText  \"Dollars: 2000\"", run.Show());
        // 3000 is over the 2000 allowed, so the send is refused with an error and no request.
        run.Do("type dollarsInput 3000"); // more than may be given
        run.Do("type crystalsInput 5");
        run.Do("click " + GiftButton);
        Assert.Contains("errormesh  \"The gift could not be sent.\"", run.Show());
        // "15OO" holds letters, so the input is not a number and a different error is shown.
        run.Do("type dollarsInput 15OO");
        run.Do("click " + GiftButton);
        Assert.Contains("errormesh  \"Enter a number.\"", run.Show());
        run.Do("type dollarsInput 1500");
        run.Do("click " + GiftButton);
        // Only the last attempt is sent, once; the player's name goes uppercased in to_name.
        Assert.Equal(new[] { "sent transfer_gift {\"to_id\":[\"int\",200002],\"dollars\":[\"int\",1500],\"crystals\":[\"int\",5],\"to_name\":[\"utf\",\"GHOST\"]}" },
            run.Sent().Where(s => s.StartsWith("sent transfer_gift")));
        run.Do("push dollarsupdate {\"dollars\":11000}");
        run.Do("push crystalsupdate {\"crystals\":35}");
        run.Player.Wait(1);
        screen = run.Show();
        Assert.Contains("Dollars  \"11 000\"", screen);
        Assert.Contains("Crystals  \"35\"", screen);
        // The dialog closes once the gift is sent, and the balances follow the pushed updates.
        Assert.DoesNotContain("TransferGiftDialog", screen); // the dialog closed with the gift sent
    }

    [Fact]
    public void TheSmartKitOfTheInstalledWeaponIsSoldOnTheUpgradeScreenAndItsAnswerInstallsIt()
    {
        using var run = ToUpgrade();
        // The kit costs 9 000, the same as buying weapon 13 from the armory.
        Assert.Contains("cost  \"9 000\"", run.Show()); // the account's smart M21 ("wrq": the M21's type + 1), not owned: the kit's price
        run.Sent();
        run.Do("click MenuRoot/UpgradeMenu/Upgrade/smartButtons/upgrade");
        run.Player.Wait(1);
        Assert.Contains(run.Sent(), s => s == "sent buyweapon {\"weapontype\":[\"int\",13]}");
        // The kit is bought as weapon 13: 12 500 minus 9000 leaves 3 500.
        Assert.Contains("Dollars  \"3 500\"", run.Show());
        // The account's weapons come as JSON split over a string array; it is joined and parsed so
        // the answer can be built from it.
        var users = System.Text.Json.Nodes.JsonNode.Parse(string.Concat(run.Player.Services.Game.Account.GetSFSObject("weapons").GetUtfStringArray("jsonweaponsuser")));
        // Index 1's "pO" gets "a" false and index 3 gets a new "pO" with "a", "o" and "d" true,
        // values taken as they stand.
        users["weapons"][1]["pO"]["a"] = false;
        users["weapons"][3]["pO"] = System.Text.Json.Nodes.JsonNode.Parse("{\"pt\":1765000000,\"a\":true,\"o\":true,\"d\":true}");
        // Serializing the JSON text yields a quoted, escaped string, which is what the utf[] array
        // needs inside the pushed JSON.
        run.Do("push smart_rifle_upgrade_ok {\"jsonweaponsuser\":[\"utf[]\",[" + System.Text.Json.JsonSerializer.Serialize(users.ToJsonString()) + "]]}");
        run.Player.Wait(1);
        var screen = run.Show();
        Assert.Contains("The smart kit is installed on your M21.", screen);
        Assert.Matches("okbutton\n *okbuttonLabel  \"OK\"", screen); // its label on its button
        // The smart M21 has no kit of its own, so the kit's buttons go away once it is installed.
        Assert.DoesNotContain("smartButtons", screen); // the smart M21 has no kit of its own
        Assert.Equal(13, Weapons.GetActiveWeapon().type);

        // Helmet 1 is installed and the dollars restored so the helmet's kit can be bought next.
        run.Do("push helmetinstalled {\"helmettype\":1}"); // the helmet the account's smart Helmet_02 upgrades ("hrq": its type + 1)
        run.Do("push dollarsupdate {\"dollars\":10500}");
        run.Do("click backBtn");
        run.Do("click LeftBtn"); // the preview turns to the helmet: the upgrade button opens the helmet's screen
        run.Player.Wait(2);
        run.Do("click UpgradeButton");
        run.Player.Wait(4);
        // The helmet kit costs 7 000, the price of Helmet_02.
        Assert.Contains("cost  \"7 000\"", run.Show());
        run.Do("click MenuRoot/UpgradeHelmetsMenu/UpgradeHelmet/smartButtons/upgrade");
        run.Player.Wait(1);
        Assert.Contains(run.Sent(), s => s == "sent buyhelmet {\"helmettype\":[\"int\",2]}");
        // The helmets' JSON is edited the same way as the weapons' above: index 0 loses "a" and
        // index 2 gets a full "pO".
        users = System.Text.Json.Nodes.JsonNode.Parse(string.Concat(run.Player.Services.Game.Account.GetSFSObject("helmets").GetUtfStringArray("jsonhelmetsuser")));
        users["helmets"][0]["pO"]["a"] = false;
        users["helmets"][2]["pO"] = System.Text.Json.Nodes.JsonNode.Parse("{\"pt\":1765000000,\"a\":true,\"o\":true,\"d\":true}");
        run.Do("push smart_helmet_upgrade_ok {\"jsonhelmetsuser\":[\"utf[]\",[" + System.Text.Json.JsonSerializer.Serialize(users.ToJsonString()) + "]]}");
        run.Player.Wait(1);
        Assert.Contains("The smart kit is installed on your helmet.", run.Show());
        Assert.Equal(2, Helmets.GetActiveHelmet().type);
    }

    [Fact]
    public void TheSmartKitBoughtAsAWeaponIsDeliveredAndInstalledOnTheUpgradeScreen()
    {
        using var run = ToUpgrade();
        // Buying the kit here and pushing its buy and delivery answers should leave the kit's
        // install button on the same screen.
        run.Do("click MenuRoot/UpgradeMenu/Upgrade/smartButtons/upgrade");
        run.Do("push weaponbuyed {\"weapontype\":13}");
        run.Do("push weapondelivered {\"weapontype\":13,\"camo_type\":0,\"camo_leftuses\":3,\"handling_type\":0,\"handling_leftuses\":3}");
        run.Player.Wait(1);
        run.Do("click MenuRoot/UpgradeMenu/Upgrade/smartButtons/install");
        Assert.Contains(run.Sent(), s => s == "sent installweapon {\"weapontype\":[\"int\",13]}");
        run.Do("push weaponinstalled {\"weapontype\":13}");
        run.Player.Wait(1);
        // After the install the kit's buttons show the installed state directly under
        // MenuArmoryButtons2.
        Assert.Matches("smartButtons  MenuArmoryButtons2\n *installed  MenuArmoryButton", run.Show()); // the kit's item shown in the screen's model and stats
        Assert.DoesNotMatch("blueSpites|yelowSprites|iconRequired|requiredSprite|requiredCupSprite", run.Show()); // the installed kit's and the part's buy button: no other type's parts
        run.Do("click backBtn");
        run.Player.Wait(1);
        run.Do("click CamouflageButton");
        run.Player.Wait(4);
        // The camo screen of the smart M21 opens on the same installed forest camo as the plain
        // M21's.
        Assert.Contains("namecamo  \"Forest for 20 battles\"", run.Show()); // the smart M21's camos, as the M21's
    }
}
