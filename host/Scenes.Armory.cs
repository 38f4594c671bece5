// The Armory area's part of the scenes: its menu screens and prefabs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    static IEnumerable<Entry> ArmoryScreens => new[]
    {
        ArmoryMenuButton("ArmoryButton", "ArmoryWeaponMenu"),
        new Entry("DeliveryLabel", typeof(DeliveryArmoryLabel)) { parent = "ArmoryButton" }, // its badge: an upgrade delivered to an item not in use
        ArmoryMenuButton("HelmetsButton", "ArmoryHelmetsMenu"),
        ArmoryMenuButton("ShopButton", "ShopBaseMenu"),
        UpgradeMenuButton(),
        Preview(),
    }.Concat(Preview3d(Screen("ArmoryWeaponMenu", false, Bottom("WeaponsScroll", SniperArena.Items.weapon), Armory("ArmoryWeapon", SniperArena.Items.weapon, "WeaponsScroll"))))
     .Concat(Preview3d(Screen("ArmoryHelmetsMenu", false, Bottom("HelmetsScroll", SniperArena.Items.helmet), Armory("ArmoryHelmets", SniperArena.Items.helmet, "HelmetsScroll"))))
     .Concat(Preview3d(Screen("UpgradeMenu", false, Parts("PartsScroll", SniperArena.Items.weapon), Upgrade("Upgrade", SniperArena.Items.weapon, "PartsScroll"))))
     .Concat(Preview3d(Screen("UpgradeHelmetsMenu", false, Parts("HelmetPartsScroll", SniperArena.Items.helmet), Upgrade("UpgradeHelmet", SniperArena.Items.helmet, "HelmetPartsScroll"))))
     .Concat(SmartHelmetPanel("UpgradeHelmet"))
     .Concat(Screen("ShopBaseMenu", false, new Entry("ShopBaseMenuElements", typeof(MenuShopBase)) { setup = go =>
        {
            var shop = go.GetComponent<MenuShopBase>();
            shop.currentSection = MenuShopBase.Sections.diamons; // the tab the shop opens on
            shop.tabs.buttons = new[] { ("CashTab", "DOLLARS"), ("DiamonsTab", "CRYSTALS"), ("BoostersTab", "SHOP_TAB_BOOSTERS"), ("AvatarsTab", "SHOP_TAB_AVATARS"), ("EmblemsTab", "SHOP_TAB_EMBLEMS"), ("FlagsTab", "SHOP_TAB_FLAGS") } // a tab a section, in the sections' order, with its caption
                .Select(t => { var tab = Child(shop.tabs.transform, t.Item1, typeof(tk2dUIItem), typeof(BoxCollider)).GetComponent<tk2dUIItem>(); Caption(tab, t.Item2); return tab; }).ToArray();
            var cash = Child(go.transform, "CashSection");
            var diamonds = Child(go.transform, "DiamonsSection");
            shop.sections = new[] { new MenuShopBase.Section { type = MenuShopBase.Sections.cash, obj = cash }, new MenuShopBase.Section { type = MenuShopBase.Sections.diamons, obj = diamonds } }
                .Concat(new[] { Shop.Groups.Boosters, Shop.Groups.Avatars, Shop.Groups.Emblems, Shop.Groups.Flags }.Select(group => // a section of rows for in-game money a shop group
                {
                    var section = Child(go.transform, group + "Section");
                    section.SetActive(false); // shown by its tab
                    var items = section.AddComponent<MenuShopBuyItems>();
                    Fill(items, new List<Component>(), 1);
                    items.group = group;
                    items.scroll.contentContainer = Child(items.scroll.transform, "content");
                    items.scroll.transform.SetParent(items.contentgo.transform, false); // the rows show once loaded
                    Caption(items.shopprefab.GetComponent<ShopBuyElement>().buyButton, "BTN_BUY"); // a row's buy button
                    return new MenuShopBase.Section { type = (MenuShopBase.Sections)Enum.Parse(typeof(MenuShopBase.Sections), group.ToString().ToLower()), obj = section };
                })).ToArray();
            foreach (var sku in Skus.GetSkus()) // a row a sku the login names: dollars on the cash tab, crystals on the diamonds tab
                CashRow((sku.items.First().type == SASkuData.Type.DOLLARS ? cash : diamonds).transform, sku.sku);
        } }))
     .Concat(CustomiseScreens)
     .Concat(new[] { GiftButton() });

    /// <summary>The gift button of a profile (among the profile's elements): it opens TransferGiftDialog, its button sends the gift or goes to the shop.</summary>
    static Entry GiftButton()
    {
        return new Entry("TransferGift", typeof(tk2dUIItem), typeof(BoxCollider), typeof(TransferGift)) { parent = "ProfileMenuElements", setup = go =>
        {
            var gift = go.GetComponent<TransferGift>();
            Caption(gift, "BTN_MAKE_GIFT");
            gift.prefab = Engine.Prefab("TransferGiftDialog");
            var dialog = gift.prefab.AddComponent<TransferGiftDialog>();
            Fill(dialog, new List<Component>(), 1);
            dialog.button.gameObject.AddComponent<BoxCollider>();
            Child(dialog.button.transform, "caption", typeof(LocalizationTextMesh)); // "make a gift" or "go to the shop"
            Caption(dialog.transform.Find("m_BackButton"), "BTN_BACK"); // its back button (private)
            foreach (var part in new Component[] { dialog.dollarsInput, dialog.crystalsInput, dialog.dollarsText, dialog.crystalsText }) part.transform.SetParent(dialog.resourceBlock.transform, false); // shown only with an allowance to give
            dialog.errormesh.gameObject.AddComponent<MeshRenderer>();
        } };
    }

    /// <summary>The main menu's preview of the installed helmet, weapon and drone (PreviewMenuElements), a block each; its switch buttons
    /// bring the block beside into focus, and MenuPrevewSwitchControl tells the menus which item that is.</summary>
    static Entry Preview()
    {
        return new Entry("Preview", typeof(PreviewMenuElements), typeof(MenuPrevewSwitchControl)) { parent = "MainMenuElements", setup = go =>
        {
            var preview = go.GetComponent<PreviewMenuElements>();
            foreach (var links in new Component[] { preview.pmhl, preview.pmwl, preview.pmdl }) UnityEngine.Object.DestroyImmediate(links.gameObject); // the blocks' own
            preview.pmhl = PreviewBlock<PreviewMenuHelmetLinks>(preview.helmet, SniperArena.Items.helmet);
            preview.pmwl = PreviewBlock<PreviewMenuWeaponLinks>(preview.weapon, SniperArena.Items.weapon);
            preview.pmdl = PreviewBlock<PreviewMenuDroneLinks>(preview.drone, SniperArena.Items.drone);
            preview.control3Dobjects = go.AddComponent<MenuPreview3dObjects>(); // its model, scaled as the menus switch
            preview.control3Dobjects.elements = new[] { new MenuPreview3dObjects.PreviewElement3D() };
            var drones = Child(go.transform, "DronesScroll");
            drones.SetActive(false); // the drones' scroll, shown with the drone
            var scroll = preview.bottomNavigator = drones.AddComponent<BottomScroll>();
            Fill(scroll, new List<Component>(), 1);
            for (int i = 0, n = Drone.drones.Length; i < n; i++) // a cell a drone, the focused cell's previewed: a ring the scroll opens on its third cell, the previewed drone's
            {
                var drone = Drone.drones[(Drone.active + i - 2 + n) % n];
                var cell = Child(drones.transform, "Drone" + drone.type, ArmoryPrefabs["BottomItem"]);
                cell.tag = "BottomBtn";
                cell.AddComponent<MenuDroneButton>().type = drone.type;
            }
            Selector(scroll, Drone.drones.Length);
            preview.drone.GetComponentInChildren<PreviewMenuFullscreen>(true).items = new[] { drones }; // shown while the drone is in focus
            Child(preview.switchBtns.transform, "LeftBtn", typeof(tk2dUIItem), typeof(BoxCollider));
            Child(preview.switchBtns.transform, "RightBtn", typeof(tk2dUIItem), typeof(BoxCollider));
        } };
    }

    /// <summary>A preview block: its item, header, fill, what it shows in focus, and its links to its model.</summary>
    static T PreviewBlock<T>(GameObject block, SniperArena.Items item) where T : Component
    {
        block.AddComponent<ItemTypes>().item = item;
        Child(block.transform, "header", typeof(tk2dTextMesh), typeof(PreviewMenuHeader), typeof(LocalizationTextMesh)).GetComponent<LocalizationTextMesh>().wordIndex = item.ToString().ToUpper() + "_HEADER";
        Child(block.transform, "background", typeof(MeshRenderer), typeof(PreviewMenuFill));
        Fill(Child(block.transform, "fullscreen", typeof(PreviewMenuFullscreen)).GetComponent<PreviewMenuFullscreen>(), new List<Component>(), 1);
        var links = block.AddComponent<T>();
        Fill(links, new List<Component>(), 0);
        return links;
    }

    /// <summary>The customisation screens (weapon camo, weapon handling, helmet camo, helmet aero), each opened by a main-menu button
    /// while the preview shows its item (the helmet's locked while the basic helmet is on): a bottom scroll of the tunings (a cell a
    /// tuning type, as the scene lists them) and the screen's state buttons.</summary>
    static IEnumerable<Entry> CustomiseScreens => new[]
    {
        ItemMenuButton("CamouflageButton", (SniperArena.Items.weapon, "CamouflagesWeaponMenu")),
        ItemMenuButton("HandlingButton", (SniperArena.Items.weapon, "HandlingWeaponMenu")),
        ItemMenuButton("HelmetCamouflageButton", (SniperArena.Items.helmet, "CamouflagesHelmetMenu"), "MENU_HELMET_CAMO_BUTTON"),
        ItemMenuButton("AeroButton", (SniperArena.Items.helmet, "AeroHelmetMenu"), "MENU_HELMET_AERO_BUTTON"),
    }.Concat(Preview3d(Screen("CamouflagesWeaponMenu", false, TuningScroll("WeaponCamoScroll", "cam01", "cam02"),
        Customise<MenuCamouflageButtons, MenuCamouflageButton>("WeaponCamo", typeof(MenuWeaponCamouflages), SniperArena.Items.weapon, "WeaponCamoScroll"))))
     .Concat(Screen("HandlingWeaponMenu", false, TuningScroll("HandlingScroll", "handle01", "EmptyBtn"),
        Customise<MenuWeaponServiceButtons, MenuWeaponServiceButton>("WeaponHandling", typeof(MenuWeaponService), SniperArena.Items.weapon, "HandlingScroll")))
     .Concat(Screen("CamouflagesHelmetMenu", false, TuningScroll("HelmetCamoScroll", "cam01", "EmptyBtn"),
        Customise<MenuCamouflageButtons, MenuCamouflageButton>("HelmetCamo", typeof(MenuHelmetCamouflages), SniperArena.Items.helmet, "HelmetCamoScroll")))
     .Concat(Screen("AeroHelmetMenu", false, TuningScroll("AeroScroll", "aero01", "EmptyBtn"),
        Customise<MenuAeroButtons, MenuAeroButton>("HelmetAero", typeof(MenuHelmetAero), SniperArena.Items.helmet, "AeroScroll")));

    /// <summary>A customisation screen's bottom scroll: a cell a tuning (named as the tuning, its type the name's number, an Icon with its lock),
    /// "EmptyBtn" a blank cell the scroll passes over.</summary>
    static Entry TuningScroll(string name, params string[] cells)
    {
        return new Entry(name, typeof(BottomScroll)) { setup = go =>
        {
            var scroll = go.GetComponent<BottomScroll>();
            foreach (var cellName in cells)
            {
                var cell = Child(go.transform, cellName, ArmoryPrefabs["BottomItem"]);
                cell.tag = "BottomBtn";
                var type = cellName == "EmptyBtn" ? 0 : int.Parse(new string(cellName.Where(char.IsDigit).ToArray()));
                cell.AddComponent<MenuTuningBtn>().tuningType = type;
                if (type != 0) Child(Child(cell.transform, "Icon").transform, "Lock");
            }
            Selector(scroll, cells.Length);
        } };
    }

    /// <summary>A customisation screen (a MenuCamouflages) with its state buttons, the model it shows under its model transform.</summary>
    static Entry Customise<TButtons, TButton>(string name, Type screen, SniperArena.Items item, string scroll) where TButtons : MenuStateButtons where TButton : MenuStateButton
    {
        return new Entry(name, screen) { setup = go =>
        {
            var camo = go.GetComponent<MenuCamouflages>();
            camo.item = item;
            camo.bottomNavigator = go.transform.parent.Find(scroll).GetComponent<BottomScroll>();
            if (camo.buttons != null) UnityEngine.Object.DestroyImmediate(camo.buttons.gameObject);
            var buttons = Child(go.transform, "buttons", typeof(TButtons)).GetComponent<TButtons>();
            buttons.menuCamo = camo;
            buttons.upgrade = CustomiseButton<TButton>(buttons, "upgrade", MenuStateButton.ButtonType.upgrade);
            buttons.installed = CustomiseButton<TButton>(buttons, "installed", MenuStateButton.ButtonType.installed);
            buttons.required = CustomiseButton<TButton>(buttons, "required", MenuStateButton.ButtonType.required);
            buttons.requiredCup = CustomiseButton<TButton>(buttons, "requiredCup", MenuStateButton.ButtonType.requiredCup);
            buttons.requiredMaxPart = CustomiseButton<TButton>(buttons, "requiredMaxPart", MenuStateButton.ButtonType.requiredMaxPart);
            buttons.requiredTuning = CustomiseButton<TButton>(buttons, "requiredTuning", MenuStateButton.ButtonType.requiredTuning);
            camo.buttons = buttons;
            foreach (var rotate in go.GetComponentsInChildren<Menu3DElementInputRotate>(true)) rotate.gameObject.AddComponent<tk2dUIItem>(); // the model turns under a finger
            if (camo is MenuWeaponCamouflages weapon) // the weapon's model is loaded under the screen's model
            {
                UnityEngine.Object.DestroyImmediate(weapon.menuWeaponLoaded.gameObject);
                weapon.menuWeaponLoaded = weapon.model.gameObject.AddComponent<MenuWeaponLoaded>();
                Fill(weapon.menuWeaponLoaded, new List<Component>(), 1);
            }
        } };
    }

    static T CustomiseButton<T>(MenuStateButtons buttons, string name, MenuStateButton.ButtonType type) where T : MenuStateButton
    {
        var go = Child(buttons.transform, name);
        var b = go.AddComponent<T>();
        b.buttonType = type;
        Fill(b, new List<Component>(), 1);
        b.button.name = name + "Button"; // the button to tap, hidden while the purchase waits for its answer
        b.button.gameObject.AddComponent<BoxCollider>();
        bool buy = type == MenuStateButton.ButtonType.upgrade; // the buy button alone writes its price, free uses, wait and spinner
        b.costText = buy ? new[] { b.greenSprites, b.blueSpites }.Select(look => Child(look.transform, "cost", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>()).ToArray() : new tk2dTextMesh[0]; // the price with the dollars' or crystals' look (a free one shows the yellow alone)
        if (buy) { b.amountText.transform.SetParent(b.yelowSprites.transform, false); b.spiner.SetParent(b.loadinggo.transform, false); } // the free uses shown with the free look, the spinner while the purchase waits
        else { Drop(ref b.amountText); Drop(ref b.textWait); Drop(ref b.loadinggo); Drop(ref b.spiner); Drop(ref b.blueSpites); Drop(ref b.greenSprites); Drop(ref b.yelowSprites); } // the looks too: SetCost picks one
        if (type != MenuStateButton.ButtonType.required && type != MenuStateButton.ButtonType.requiredTuning && (type != MenuStateButton.ButtonType.requiredMaxPart || b is MenuWeaponServiceButton)) Drop(ref b.iconRequired); // the rank's (SetRequired) and the required tuning's (SetRequiredTuning)
        if (type != MenuStateButton.ButtonType.requiredCup) Drop(ref b.requiredCupSprite); // SetRequiredCupIcon's
        if (buy && b is MenuCamouflageButton) b.textWait.gameObject.AddComponent<LocalizationTextMesh>(); // the camo's sets its word; the handling's and aero's their text
        if (buy || type == MenuStateButton.ButtonType.requiredCup) Drop(ref b.textRequired); // the rank's, the installed's uses and the tunings' (hidden) alone
        b.textRequiredMaxPart.gameObject.SetActive(false); // shown by its state
        if (type == MenuStateButton.ButtonType.requiredTuning) b.textRequiredTuning.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = "REQUIRED_TUNING"; // beside the required tuning's icon
        else Drop(ref b.textRequiredTuning);
        var uses = Child(go.transform, "uses", typeof(ValueBlock)).GetComponent<ValueBlock>(); // the reward uses' badge, its count inside
        Fill(uses, new List<Component>(), 1);
        uses.text.transform.SetParent(uses.block.transform, false);
        go.SetActive(false);
        return b;
    }

    /// <summary>A cash row of the shop: the sku's price, its buy button.</summary>
    static void CashRow(Transform section, string sku)
    {
        var row = Child(section, sku);
        var details = row.AddComponent<SAAndroidMenuBillingGetSkuDetails>();
        var element = row.AddComponent<ShopCashElement>();
        Fill(details, new List<Component>(), 1);
        Fill(element, new List<Component>(), 1);
        element.label.gameObject.AddComponent<LocalizationTextMesh>();
        element.buybutton.gameObject.AddComponent<BoxCollider>();
        element.stock.crown.gameObject.AddComponent<MeshRenderer>();
        element.stock.gameObject.SetActive(false); // the stock, discount and new badges and the offer's end: shown by the sku's type, discount or end
        element.discount.gameObject.SetActive(false);
        element.newIcon.SetActive(false);
        element.delivery.GetComponent<Renderer>().enabled = false;
        Drop(ref element.discount.price); // the discount crosses out the row's own price and writes the new one beside it
        element.discount.price = element.price;
        element.price.icon.gameObject.AddComponent<GUITextPosCorrection>().moneyText = element.price.text; // the currency's icon keeps beside its amount
        element.price.redLine.GetComponent<Renderer>().enabled = false;
        var info = element.infoBtn.AddComponent<tk2dUIItem>(); // the offer's info, shown if it has words
        info.sendMessageTarget = row; info.SendMessageOnClickMethodName = "OnInfoBtn";
        element.spinerDialogPrefab = Engine.Prefab("spinerDialogPrefab");
        Fill(element.spinerDialogPrefab.AddComponent<SpinerDialog>(), new List<Component>(), 1);
    }

    static Dictionary<string, Type[]> ArmoryPrefabs => new Dictionary<string, Type[]>
    {
        ["BottomItem"] = new[] { typeof(tk2dUIItem), typeof(BoxCollider), typeof(BottomTap) },
        ["shopprefab"] = new[] { typeof(ShopBuyElement) },
        ["paintStatPrefab"] = new[] { typeof(MenuPaintStat) },
        ["lockBtn"] = new[] { typeof(MenuBottomLockBtn), typeof(LockBtnParts) },
        ["MessageGirl07Dialog"] = new[] { typeof(MessageGirl02Dialog), typeof(ShopInfoDialogParts), typeof(MessageDialogParts) },
        ["messagedialogprefab"] = new[] { typeof(MessageGirl01Dialog), typeof(MessageDialogParts) }, // the upgrade screens' (MenuUpgradeButtons)
    };

    /// <summary>What a cash offer's info dialog holds: the list of the offer's lines (InfoMenu, no header of its own: the dialog's names the offer), one row to copy per line.</summary>
    public class ShopInfoDialogParts : MonoBehaviour
    {
        void Awake()
        {
            var info = InfoList(GetComponent<MessageGirl02Dialog>().dialog, "lines", "line");
            Drop(ref info.header);
        }
    }

    /// <summary>What the lock over a main-menu button holds beyond its references: its fill, sized as the button's, and the greyed and
    /// normal colours of the button's icon and label (the button's own, handed over by LockBtnForHelmetNone).</summary>
    public class LockBtnParts : MonoBehaviour
    {
        void Awake()
        {
            var lockBtn = GetComponent<MenuBottomLockBtn>();
            Drop(ref lockBtn.icon); Drop(ref lockBtn.text);
            lockBtn.iconColor = lockBtn.textColor = new Color(0.5f, 0.5f, 0.5f, 1);
            lockBtn.normaliconColor = lockBtn.normaltextColor = Color.white;
            MenusChild(transform, "Fill", typeof(tk2dSlicedSprite), typeof(GUISlicedSpriteCopyDimension));
        }
    }

    /// <summary>A main-menu button that opens a screen, as the menu's buttons do.</summary>
    static Entry ArmoryMenuButton(string name, string menu)
    {
        return new Entry(name, typeof(tk2dUIItem), typeof(BoxCollider), typeof(MenuNavigateRequest)) { parent = "MainMenuElements", setup = go =>
        {
            var request = go.GetComponent<MenuNavigateRequest>();
            request.requestMenu = null;
            request.menuName = menu;
        } };
    }

    /// <summary>The main menu's upgrade button: it opens the upgrade screen of the item the preview shows (MenuNavigateRequestWithItem).</summary>
    static Entry UpgradeMenuButton()
    {
        return ItemMenuButton("UpgradeButton", (SniperArena.Items.weapon, "UpgradeMenu"), (SniperArena.Items.helmet, "UpgradeHelmetsMenu"));
    }

    /// <summary>A main-menu button that opens the screen of the item the preview shows, for the items it serves (MenuNavigateRequestWithItem).</summary>
    static Entry ItemMenuButton(string name, (SniperArena.Items, string) request, string word)
    {
        var entry = ItemMenuButton(name, request);
        entry.components = entry.components.Append(typeof(LockBtnForHelmetNone)).ToArray();
        var setup = entry.setup;
        entry.setup = go => { setup(go); go.GetComponent<LockBtnForHelmetNone>().label.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = word; }; // locked with the basic helmet; its label's word (the lock only greys it)
        return entry;
    }

    static Entry ItemMenuButton(string name, params (SniperArena.Items, string)[] requests)
    {
        return new Entry(name, typeof(tk2dUIItem), typeof(BoxCollider), typeof(MenuNavigateRequestWithItem)) { parent = "MainMenuElements", setup = go =>
        {
            var request = go.GetComponent<MenuNavigateRequestWithItem>();
            request.requests = requests.Select(r =>
                new MenuNavigateRequestWithItem.ItemCondition { item = r.Item1, menu = request.navigator.transform.parent.Find(r.Item2).GetComponent<MenuElements>() }).ToArray();
        } };
    }

    /// <summary>The screens whose 3D models the navigator scales (MenuPreview3dObjects on the screen).</summary>
    static IEnumerable<Entry> Preview3d(IEnumerable<Entry> screen)
    {
        var entries = screen.ToList();
        entries[0].components = entries[0].components.Append(typeof(MenuPreview3dObjects)).ToArray();
        return entries;
    }

    /// <summary>A bottom scroll's selector, to tap, over that many cells on screen.</summary>
    static void Selector(BottomScroll scroll, int visibleCells)
    {
        scroll.useSelector = true;
        scroll.visibleCells = visibleCells;
        scroll.selector.AddComponent<tk2dUIItem>();
        scroll.selector.AddComponent<Animator>();
        scroll.selector.AddComponent<BoxCollider>();
    }

    /// <summary>The bottom scroll of an item screen: a cell a weapon or helmet the account has, a selector to tap.</summary>
    static Entry Bottom(string name, SniperArena.Items item)
    {
        return new Entry(name, typeof(BottomScroll), typeof(BottomItemsController)) { setup = go =>
        {
            var scroll = go.GetComponent<BottomScroll>();
            var items = go.GetComponent<BottomItemsController>();
            items.item = item;
            items.prefab = Engine.Prefab("BottomItem");
            foreach (var t in ArmoryPrefabs["BottomItem"]) items.prefab.AddComponent(t);
            if (item == SniperArena.Items.weapon) items.prefab.AddComponent<MenuArmoryWeaponButton>().flagId = 1; // the maker's flag
            else items.prefab.AddComponent<MenuArmoryHelmetsButton>().flagId = 1;
            var badge = Engine.Prefab("DeliveryLabel"); // an upgrade delivered to this item, not in use
            badge.transform.SetParent(items.prefab.transform, false);
            var label = Engine.Prefab("label");
            label.transform.SetParent(badge.transform, false);
            badge.AddComponent<DeliveryInArmoryLabel>().label = label;
            Selector(scroll, item == SniperArena.Items.weapon ? 4 : 3); // the account's items, each once on screen
            foreach (var tk2d in Engine.Roots.Where(r => !r.activeSelf).SelectMany(r => r.GetComponentsInChildren<tk2dCamera>(true)))
            {
                var camera = tk2d.ScreenCamera; // this scene's tk2d pixel cameras: a unit a pixel
                camera.orthographic = true;
                camera.orthographicSize = tk2d.TargetResolution.y / 2;
            }
        } };
    }

    /// <summary>MenuArmory for weapons or helmets, its state buttons under MenuArmoryButtons.</summary>
    static Entry Armory(string name, SniperArena.Items item, string bottom)
    {
        return new Entry(name, typeof(MenuArmory)) { setup = go =>
        {
            var armory = go.GetComponent<MenuArmory>();
            armory.item = item;
            armory.bottomNavigator = go.transform.parent.Find(bottom).GetComponent<BottomScroll>();
            armory.buttons.menuArmory = armory;
            armory.inputRotate.gameObject.AddComponent<tk2dUIItem>();
            StateButton(armory.buttons.upgrade, MenuArmoryButton.ButtonType.upgrade);
            StateButton(armory.buttons.delivery, MenuArmoryButton.ButtonType.delivery);
            StateButton(armory.buttons.install, MenuArmoryButton.ButtonType.install);
            StateButton(armory.buttons.installed, MenuArmoryButton.ButtonType.installed);
            StateButton(armory.buttons.required, MenuArmoryButton.ButtonType.required);
            StateButton(armory.buttons.requiredCup, MenuArmoryButton.ButtonType.requiredCup);
            StateButton(armory.buttons.requiredCupRank, MenuArmoryButton.ButtonType.requiredCupRank);
            StateButton(armory.buttons.requiredMaxPart, MenuArmoryButton.ButtonType.requiredMaxPart);
            armory.girlRequiredText.transform.SetParent(armory.girlRequired.transform, false); // the lock's text, in its box
        } };
    }

    /// <summary>An upgrade screen's bottom scroll: a cell a weapon or helmet part (the scene's buttons, tagged as the scroll finds them).</summary>
    static Entry Parts(string name, SniperArena.Items item)
    {
        return new Entry(name, typeof(BottomScroll)) { setup = go =>
        {
            var scroll = go.GetComponent<BottomScroll>();
            foreach (Enum part in Enum.GetValues(item == SniperArena.Items.weapon ? typeof(WeaponPart.WeaponPartType) : typeof(HelmetPart.HelmetPartType)))
            {
                var cell = Child(go.transform, part.ToString(), ArmoryPrefabs["BottomItem"]);
                cell.tag = "BottomBtn";
                if (part is WeaponPart.WeaponPartType weaponPart) cell.AddComponent<MenuUpdWeaponButton>().weaponPart = weaponPart;
                else cell.AddComponent<MenuUpdHelmetButton>().helmetPart = (HelmetPart.HelmetPartType)part;
            }
            Selector(scroll, 3);
        } };
    }

    /// <summary>MenuUpgrade for the installed weapon or helmet: its part's stage arrows and state buttons.</summary>
    static Entry Upgrade(string name, SniperArena.Items item, string parts)
    {
        return new Entry(name, typeof(MenuUpgrade)) { setup = go =>
        {
            var upgrade = go.GetComponent<MenuUpgrade>();
            upgrade.item = item;
            upgrade.partNavigator = go.transform.parent.Find(parts).GetComponent<BottomScroll>();
            var smart = upgrade.smartButtons; // the smart kit's buttons, for the item that upgrades the installed one
            var kit = Child(go.transform, "smartArmory");
            kit.SetActive(false); // holds the kit's weapon or helmet for the buttons, not a screen of its own
            smart.menuArmory = kit.AddComponent<MenuArmory>();
            smart.menuArmory.bottomNavigator = upgrade.partNavigator;
            StateButton(smart.upgrade, MenuArmoryButton.ButtonType.upgrade);
            StateButton(smart.delivery, MenuArmoryButton.ButtonType.delivery);
            StateButton(smart.install, MenuArmoryButton.ButtonType.install);
            StateButton(smart.installed, MenuArmoryButton.ButtonType.installed);
            StateButton(smart.required, MenuArmoryButton.ButtonType.required);
            StateButton(smart.requiredCup, MenuArmoryButton.ButtonType.requiredCup);
            StateButton(smart.requiredCupRank, MenuArmoryButton.ButtonType.requiredCupRank);
            StateButton(smart.requiredMaxPart, MenuArmoryButton.ButtonType.requiredMaxPart);
            if (item == SniperArena.Items.weapon)
            {
                Fill(upgrade.model.gameObject.AddComponent<MenuArmoryPosCorrection>(), new List<Component>(), 1);
                Fill(upgrade.model.gameObject.AddComponent<MenuArmorySizeCorrection>(), new List<Component>(), 1);
                var loaded = upgrade.model.gameObject.AddComponent<MenuWeaponLoaded>();
                Fill(loaded, new List<Component>(), 1);
                upgrade.weaponsLoaded = loaded;
            }
            (smart.menuArmory.menuWeaponLoaded, smart.menuArmory.menuHelmetLoaded, smart.menuArmory.stats) = (upgrade.weaponsLoaded, upgrade.helmetsLoaded, upgrade.stats); // the kit's item, delivered and installed, shows in the screen's model and stats
            upgrade.stages.leftBtn.gameObject.AddComponent<BoxCollider>();
            upgrade.stages.rightBtn.gameObject.AddComponent<BoxCollider>();
            upgrade.stages.leftBtn.name = "StageLeft";
            upgrade.stages.rightBtn.name = "StageRight";
            UpgradeButton(upgrade.buttons.upgrade, MenuStateButton.ButtonType.upgrade);
            UpgradeButton(upgrade.buttons.delivery, MenuStateButton.ButtonType.delivery);
            UpgradeButton(upgrade.buttons.install, MenuStateButton.ButtonType.install);
            UpgradeButton(upgrade.buttons.installed, MenuStateButton.ButtonType.installed);
            UpgradeButton(upgrade.buttons.requiredCup, MenuStateButton.ButtonType.requiredCup);
        } };
    }

    /// <summary>The smart helmet's settings on the helmet upgrade screen: a button shows the panel (SmartHelmet), with its checkboxes, its default
    /// zoom's slider (its buttons step it by a quarter) and its save button.</summary>
    static IEnumerable<Entry> SmartHelmetPanel(string upgrade) => new[]
    {
        new Entry("SmartHelmetButton", typeof(tk2dUIItem), typeof(BoxCollider)) { parent = upgrade, setup = go => Caption(go.transform, "SMART_HELMET_SETTINGS") },
        new Entry("SmartHelmet", typeof(SmartHelmet)) { parent = upgrade, inactive = true, setup = go =>
        {
            var panel = go.GetComponent<SmartHelmet>();
            go.transform.parent.Find("SmartHelmetButton").GetComponent<tk2dUIItem>().OnClick += () => go.SetActive(true); // the button's event, as the scene sets it
            foreach (var box in new[] { panel.auto_ir, panel.auto_location, panel.auto_bullet, panel.auto_adrenaline })
            {
                box.gameObject.AddComponent<tk2dUIItem>();
                box.gameObject.AddComponent<BoxCollider>();
                box.checkMark.SetActive(false);
                Caption(box.transform, "SMART_HELMET_" + box.name.ToUpper());
            }
            panel.bar.scrollBarLength = 4;
            panel.bar.upButton = Child(panel.bar.transform, "zoomDown", typeof(tk2dUIItem), typeof(BoxCollider)).GetComponent<tk2dUIItem>();
            panel.bar.downButton = Child(panel.bar.transform, "zoomUp", typeof(tk2dUIItem), typeof(BoxCollider)).GetComponent<tk2dUIItem>();
            Caption(panel.bar.transform, "SMART_HELMET_ZOOM");
            var save = Child(go.transform, "save", typeof(tk2dUIItem), typeof(BoxCollider)).GetComponent<tk2dUIItem>();
            save.sendMessageTarget = go;
            save.SendMessageOnClickMethodName = "OnSave";
            Caption(save.transform, "SAVE_BTN");
        } },
    };

    static void UpgradeButton(MenuUpgradeButton b, MenuStateButton.ButtonType type)
    {
        b.buttonType = type;
        b.button = b.gameObject.AddComponent<tk2dUIItem>();
        b.gameObject.AddComponent<BoxCollider>();
        b.costText = type == MenuStateButton.ButtonType.upgrade || type == MenuStateButton.ButtonType.delivery ? new[] { Child(b.transform, "cost", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>() } : new tk2dTextMesh[0];
        if (type != MenuStateButton.ButtonType.delivery) Drop(ref b.timeText); // the delivery's countdown
        Drop(ref b.amountText); Drop(ref b.textRequired); Drop(ref b.textRequiredMaxPart); Drop(ref b.textRequiredTuning); Drop(ref b.textWait); Drop(ref b.loadinggo); Drop(ref b.spiner); Drop(ref b.yelowSprites); Drop(ref b.iconRequired); // the tunings' buttons' parts
        if (type != MenuStateButton.ButtonType.upgrade) { Drop(ref b.blueSpites); Drop(ref b.greenSprites); } // the part's price look, set by its SetCost
        if (type != MenuStateButton.ButtonType.requiredCup) Drop(ref b.requiredCupSprite);
        if (type == MenuStateButton.ButtonType.install || type == MenuStateButton.ButtonType.installed) Caption(b, type == MenuStateButton.ButtonType.install ? "BTN_INSTALL" : "BTN_INSTALLED");
        b.gameObject.SetActive(false);
    }

    static void StateButton(MenuArmoryButton b, MenuArmoryButton.ButtonType type)
    {
        b.buttonType = type;
        b.button = b.gameObject.AddComponent<tk2dUIItem>();
        b.gameObject.AddComponent<BoxCollider>();
        b.costText = type == MenuArmoryButton.ButtonType.upgrade || type == MenuArmoryButton.ButtonType.delivery ? new[] { Child(b.transform, "cost", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>() } : new tk2dTextMesh[0];
        foreach (var icon in new[] { b.camoIcon, b.handlingAeroIcon }) icon.gameObject.AddComponent<MeshRenderer>(); // the gift's tuning pictures, from the file server
        foreach (var part in new Component[] { b.camoIcon, b.camoValueMesh, b.handlingAeroIcon, b.handlingAeroValueMesh }) part.transform.SetParent(b.tuningGift.transform, false); // shown with the gift
        if (type != MenuArmoryButton.ButtonType.upgrade) Drop(ref b.tuningGift); // the tunings that come with a purchase
        if (type != MenuArmoryButton.ButtonType.delivery) Drop(ref b.timeText);
        if (type != MenuArmoryButton.ButtonType.requiredMaxPart) { Drop(ref b.textRequiredWeapon); Drop(ref b.textRequiredMaxPart); }
        if (type != MenuArmoryButton.ButtonType.upgrade) { Drop(ref b.blueSpites); Drop(ref b.greenSprites); } // the price look, set by its SetCost
        if (type != MenuArmoryButton.ButtonType.required && type != MenuArmoryButton.ButtonType.requiredCupRank) Drop(ref b.requiredSprite); // SetRequiredIcon's
        if (type != MenuArmoryButton.ButtonType.requiredCup && type != MenuArmoryButton.ButtonType.requiredCupRank) Drop(ref b.requiredCupSprite); // SetRequiredCupIcon's
        if (type == MenuArmoryButton.ButtonType.install || type == MenuArmoryButton.ButtonType.installed) Caption(b, type == MenuArmoryButton.ButtonType.install ? "BTN_INSTALL" : "BTN_INSTALLED");
        b.gameObject.SetActive(false);
    }
}

/// <summary>Host: a tap on a bottom cell lands on the scroll's selector, at the cell's place in the game's five-cell layout.</summary>
public class BottomTap : MonoBehaviour
{
    void Start() { name = name.Replace("(Clone)", ""); GetComponent<tk2dUIItem>().OnClick += Tap; }

    void Update() { GetComponent<tk2dUIItem>().enabled = Mathf.Abs(Steps()) <= 2; } // a cell beyond the five on screen: no tap reaches it

    void Tap()
    {
        var extents = tk2dCamera.Instance.ScreenExtents;
        Input.mousePosition = new Vector3(UnityEngine.Screen.width / 2f + Steps() * extents.xMax * 2 / 5, UnityEngine.Screen.height / 2f, 0);
        GetComponentInParent<BottomScroll>().selector.GetComponent<tk2dUIItem>().SimulateClick();
    }

    int Steps()
    {
        // the scroll's layout: the selected cell in the middle of five, a tap two cells aside moves two
        var scroll = GetComponentInParent<BottomScroll>();
        int n = scroll.elements.Length / 3, selected = System.Array.IndexOf(scroll.elements, scroll.GetSelectedElement()) % n;
        int target = System.Array.FindIndex(scroll.elements, e => e.name == name) % n, steps = ((target - selected) % n + n) % n;
        return steps > n / 2 ? steps - n : steps;
    }
}
