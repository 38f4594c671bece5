// The Menus area's part of the scenes: its menu screens and prefabs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    // the local notifications' manager lives from the start (kept across scenes), before login hands it the settings mask
    static IEnumerable<Entry> MenuScreens => new[]
    {
        new Entry("DeliveryNotificator", typeof(DeliveryNotificator)), // the scene's own: it has started before MainMenuElements checks deliveries
        MenusButton("ProfileBtn", "ProfileMenu"),
        MenusButton("AchievementsBtn", "AchivementsMenu"),
        MenusButton("RanksBtn", "RanksMenu"),
        MenusButton("OptionsBtn", "OptionsMenu"),
        new Entry("WhatsNew", typeof(WhatsNew)),                             // the patch notes after a version change
        new Entry("GameAgreement", typeof(GameAgreement)),                   // the agreement until accepted
    }
    .Concat(Screen("RanksMenu", false, new Entry("Ranks", typeof(MenuRanks)) { setup = go =>
    {
        var ranks = go.GetComponent<MenuRanks>();
        ranks.rankItemsInfo = Title.titles.Select(t => new RankItem { columns = 1 }).ToArray(); // a row a title of the server's list
        var row = ranks.rankrowprefab.GetComponent<RankItemRow>();
        row.rankIcons = Enumerable.Range(0, 3).Select(i => Child(row.transform, "icon" + i, typeof(tk2dSprite)).GetComponent<tk2dSprite>()).ToArray();
        foreach (var icon in row.rankIcons) icon.GetComponent<Renderer>().enabled = false; // shown as the row is given its title
    } }))
    .Concat(Screen("OptionsMenu", false,
        new Entry("Options", typeof(OptionsMenu)) { setup = go =>
        {
            var options = go.GetComponent<OptionsMenu>();
            var change = (tk2dUIItem)typeof(OptionsMenu).GetField("m_ChangeNameButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(options);
            change.sendMessageTarget = go; change.SendMessageOnClickMethodName = "OpenEnterNickDialog"; // the button's message, as the scene sets it
            options.currentServer.gameObject.AddComponent<LocalizationTextMesh>();
        } },
        new Entry("ResetProgress", typeof(tk2dUIItem), typeof(ResetProgressButton))))
    // last week's best players on the main menu: a row opens that player's profile
    .Concat(new[]
    {
        new Entry("LastWeekRatings", typeof(AlphaSaver)) { parent = "MainMenu", setup = MenusOnMainMenu },
        new Entry("LastWeekRating", typeof(MenuMainRatingsFriend)) { parent = "LastWeekRatings", setup = go =>
        {
            var ratings = go.GetComponent<MenuMainRatingsFriend>();
            var rating = ratings.prevweekrating;
            rating.loadinggo = Child(go.transform, "loading");
            rating.contentgo = Child(go.transform, "content");
            rating.spiner = rating.loadinggo.transform;
            rating.rating = Enumerable.Range(0, 3).Select(i =>
            {
                var row = MenusChild(rating.contentgo.transform, "RatingRow" + (i + 1), typeof(tk2dUIItem), typeof(ProfileMenuInitialization));
                var open = row.GetComponent<ProfileMenuInitialization>();
                open.button = row.GetComponent<tk2dUIItem>();
                open.menumainratings = ratings;
                open.menumainratingsElement = i;
                return new MenuMainRatingsBase.MenuMainRatingPosition
                {
                    rowgo = row,
                    nickname = Child(row.transform, "nickname", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>(),
                    title = Child(row.transform, "title", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>(),
                    rankicon = Child(row.transform, "rankicon", typeof(tk2dSprite)).GetComponent<tk2dSprite>(),
                    avataricon = Child(row.transform, "avataricon", typeof(tk2dSprite)).GetComponent<tk2dSprite>(),
                    flagicon = Child(row.transform, "flagicon", typeof(tk2dSprite)).GetComponent<tk2dSprite>(),
                };
            }).ToList();
        } },
    })
    // the profile: header, tabs and their sections (ProfileMenuBase.Sections order)
    .Concat(MenusWith(Screen("ProfileMenu", false,
        new Entry("ProfileMenuElement", typeof(ProfileMenuElement)),
        new Entry("ProfileMenuElements", typeof(ProfileMenuBase)) { setup = go =>
        {
            var profile = go.GetComponent<ProfileMenuBase>();
            var names = Enum.GetNames(typeof(ProfileMenuBase.Sections)).Where(n => n != "def").ToArray();
            profile.tabs.buttons = names.Select(n => Child(profile.tabs.transform, "Tab_" + n, typeof(tk2dUIItem)).GetComponent<tk2dUIItem>()).ToArray();
            profile.sections = names.Select(n => new ProfileMenuBase.Section
            {
                type = (ProfileMenuBase.Sections)Enum.Parse(typeof(ProfileMenuBase.Sections), n),
                obj = go.transform.Find("Profile_" + n)?.gameObject ?? Child(go.transform, "Profile_" + n),
            }).ToArray();
        } }), typeof(MenuPreview3dObjects)))
    .Concat(new[]
    {
        new Entry("Profile_rifles", typeof(ProfileEquipmentsMenu)) { parent = "ProfileMenuElements", inactive = true, setup = go => MenusEquipment(go, ProfileEquipmentsMenu.Equipment.Weapon) },
        new Entry("Profile_helmets", typeof(ProfileEquipmentsMenu)) { parent = "ProfileMenuElements", inactive = true, setup = go => MenusEquipment(go, ProfileEquipmentsMenu.Equipment.Helmet) },
        new Entry("Profile_statistics", typeof(ProfileStatisticMenu)) { parent = "ProfileMenuElements", setup = go =>
        {
            var stats = go.GetComponent<ProfileStatisticMenu>();
            foreach (var f in typeof(ProfileStatisticMenu).GetFields().Where(f => f.FieldType == typeof(ProfileCup)))
                if (new[] { "cup22", "cup23", "cup24", "cup25", "cup26" }.Contains(f.Name)) // made from cup1 as the screen wakes
                {
                    UnityEngine.Object.DestroyImmediate(((ProfileCup)f.GetValue(stats)).gameObject);
                    f.SetValue(stats, null);
                }
                else ((ProfileCup)f.GetValue(stats)).gameObject.AddComponent<tk2dUIItem>(); // each cup tells of itself when tapped
            stats.shame_cup_btn.transform.SetParent(stats.shame_cup.transform, false);
            stats.scroll.gameObject.AddComponent<ScrollAnimation>();
            Engine.Roots.First(r => r.name == "tk2dCamera").tag = "GuiCamera"; // the menu's GUI camera, where the statistics lay out their columns
        } },
    })
    .Concat(MenusAchievements);

    // the achievements screen: tabs for its two sections, each a list of MenuAchivements
    static IEnumerable<Entry> MenusAchievements => Screen("AchivementsMenu", false,
        new Entry("AchivementsMenuElements", typeof(AchivementsMenuBase)) { setup = go =>
        {
            var menu = go.GetComponent<AchivementsMenuBase>();
            var kinds = new[] { AchivementsMenuBase.Sections.achivements, AchivementsMenuBase.Sections.vip };
            menu.tabs.buttons = kinds.Select(k => Child(menu.tabs.transform, "Tab_" + k, typeof(tk2dUIItem)).GetComponent<tk2dUIItem>()).ToArray();
            menu.sections = kinds.Select(k => new AchivementsMenuBase.Section { type = k, obj = go.transform.Find("Achivements_" + k).gameObject }).ToArray();
        } })
        .Concat(new[] { AchivementsMenuBase.Sections.achivements, AchivementsMenuBase.Sections.vip }.Select(k =>
            new Entry("Achivements_" + k, typeof(MenuAchivements)) { parent = "AchivementsMenuElements", inactive = k != AchivementsMenuBase.Sections.achivements, setup = go =>
            {
                var menu = go.GetComponent<MenuAchivements>();
                menu.currentSection = k;
                UnityEngine.Object.DestroyImmediate(menu.achivementsTabs); // the screen's section tabs, hidden for another player's
                menu.achivementsTabs = go.transform.parent.GetComponent<AchivementsMenuBase>().tabs.gameObject;
            } }));

    // leads a new player's first steps (tutorial stages 202-404): the buttons it presses and watches are those of the screens
    // made before it (the main menu's, the armory's, the upgrade screen's, the results table's); its pointers are hidden until shown
    static IEnumerable<Entry> MenusTutorial => new[]
    {
        new Entry("TutorialControllermenu", typeof(TutorialControllermenu)) { setup = go =>
        {
            var tutorial = go.GetComponent<TutorialControllermenu>();
            var screens = Engine.Roots.First(r => r.name == "MenuRoot").transform;
            T Find<T>(string name) where T : Component => screens.GetComponentsInChildren<T>(true).First(c => c.name == name);
            tutorial.weaponMenu = Find<tk2dUIItem>("ArmoryButton");
            tutorial.weaponEquip = Find<MenuArmory>("ArmoryWeapon").buttons.install.button;
            tutorial.resaultTableButton = Find<MenuBattleResults>("BattleResults").menuButton;
            tutorial.upgradeBtn = Find<tk2dUIItem>("UpgradeButton");
            var upgrade = Find<MenuUpgrade>("Upgrade");
            tutorial.crystalBtn = upgrade.buttons.delivery.gameObject;   // shown once a part is bought: hurry it for crystals
            tutorial.installedBtn = upgrade.buttons.installed.gameObject; // shown once the part is installed
            tutorial.selector = upgrade.partNavigator.selector;
            tutorial.updateCurentButton = upgrade.buttons.upgrade.gameObject;
            foreach (var pointer in new[] { tutorial.arrow, tutorial.arrow2, tutorial.arrow3, tutorial.tutor402Enable }) pointer.SetActive(false);
        } },
    };

    /// <summary>The battle's tutorial (stages 101-201), in each level: it watches the player's camera, scope and shots, and the HUD's special
    /// button; it hides the end table's replay and respawn blocks. Its stages hold no HUD parts of their own to show or hide.</summary>
    static Entry MenusBattleTutorial() => new Entry("TutorialController", typeof(TutorialController)) { setup = go =>
    {
        var tutorial = go.GetComponent<TutorialController>();
        var hud = Engine.Roots.First(r => r.name == "HUD" && Engine.InScene(r));
        tutorial.mainCamera = tutorial.gameScopeControl.mainCamera;
        tutorial.specialButton = hud.GetComponentInChildren<GameActionButtons>(true).hideButton;
        var table = hud.GetComponentInChildren<GameStatisticBattle>(true);
        tutorial.ReplayMeshes = table.replayMeshes;
        tutorial.RespawnMeshes = table.respawnblock;
        foreach (var blank in new[] { tutorial.target, tutorial.lookAtEnemy.gameObject, tutorial.enemyState.gameObject }) UnityEngine.Object.DestroyImmediate(blank); // looks at no one yet
        tutorial.target = null; tutorial.lookAtEnemy = null; tutorial.enemyState = null;
        tutorial.stage = Enumerable.Range(0, 9).Select(i => new TutorialController.Stage { go = new GameObject[0], show = new GameObject[0] }).ToArray();
    } };

    /// <summary>A profile's rifles or helmets tab: the item shown on the profile's preview, the owned list's rows.</summary>
    static void MenusEquipment(GameObject go, ProfileEquipmentsMenu.Equipment kind)
    {
        var menu = go.GetComponent<ProfileEquipmentsMenu>();
        menu.activeEquipment = kind;
        menu.control3Dobjects = go.transform.parent.parent.GetComponent<MenuPreview3dObjects>(); // the profile screen's
        if (menu.control3Dobjects.elements.Length == 0) menu.control3Dobjects.elements = new[] { new MenuPreview3dObjects.PreviewElement3D(), new MenuPreview3dObjects.PreviewElement3D() };
        menu.control3Dobjects.elements[(int)kind].obj = kind == ProfileEquipmentsMenu.Equipment.Weapon ? menu.menuWeaponLoaded.transform : menu.menuHelmetLoaded.transform; // the models, scaled with the screen
        menu.button.name = kind == ProfileEquipmentsMenu.Equipment.Weapon ? "OwnedRifles" : "OwnedHelmets"; // the equipped item or the owned list
        foreach (var t in new[] { menu.elementName.transform, menu.elementStats.transform, menu.modelblock.transform }) t.SetParent(menu.equipGO.transform, false);
        foreach (var t in new[] { menu.menuWeaponLoaded.transform, menu.menuHelmetLoaded.transform }) t.SetParent(menu.modelblock.transform, false); // the models
        foreach (var t in new[] { menu.scroll.transform, menu.contentgo.transform, menu.loadinggo.transform, menu.ownedText.transform }) t.SetParent(menu.ownedGO.transform, false);
        menu.ownedGO.SetActive(false);
        UnityEngine.Object.DestroyImmediate(menu.textprefab); // the scene's prefab, not a blank child
        menu.textprefab = Engine.Prefab("ProfileEquipmentRow");
        menu.textprefab.AddComponent<tk2dUIItem>();
        Fill(menu.textprefab.AddComponent<ProfileEquipmentElement>(), new List<Component>(), 1);
    }

    /// <summary>A child made inside its (inactive) parent, so that it wakes with the scene once its fields are set.</summary>
    static GameObject MenusChild(Transform parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    /// <summary>The screen's root with more components (the first entry of Screen).</summary>
    static IEnumerable<Entry> MenusWith(IEnumerable<Entry> screen, params Type[] more)
    {
        var entries = screen.ToList();
        entries[0].components = entries[0].components.Concat(more).ToArray();
        return entries;
    }

    /// <summary>An object of the main menu screen: shown and hidden with it.</summary>
    static void MenusOnMainMenu(GameObject go)
    {
        var main = go.transform.parent.GetComponent<MenuElements>();
        main.elements = main.elements.Concat(new[] { go.transform }).ToArray();
    }

    static Entry MenusButton(string name, string menu)
    {
        return new Entry(name, typeof(tk2dUIItem), typeof(MenuNavigateRequest)) { parent = "TopPanel", setup = go =>
        {
            var request = go.GetComponent<MenuNavigateRequest>();
            request.requestMenu = null; // found by menuName under MenuRoot
            request.menuName = menu;
        } };
    }

    static Dictionary<string, Type[]> MenuPrefabs => new Dictionary<string, Type[]>
    {
        ["bonusDialogPrefab"] = new[] { typeof(BonusDialog) },
        ["energydialogPrefab"] = new[] { typeof(EnergyDialog) },
        ["confirmDialogPrefab"] = new[] { typeof(ConfirmDialog) },
        ["messageDialogPrefab"] = new[] { typeof(MessageDialog) },
        ["rankrowprefab"] = new[] { typeof(RankItemRow) },
        ["ChatRegionElement"] = new[] { typeof(ChatRegionElement), typeof(tk2dTextMesh) },
        ["achivementrowprefab"] = new[] { typeof(AchivementItemRow) },
        ["UnGooseDialog"] = new[] { typeof(YesNoDialog), typeof(UnGooseDialogParts) },
        ["tutorialDialogPrefab"] = new[] { typeof(TutorialDialog) },
        ["tutorialDialog2Prefab"] = new[] { typeof(TutorialDialog2) },
        ["tutorialDialog3Prefab"] = new[] { typeof(TutorialDialog2) },
        ["WhatsNewDialog"] = new[] { typeof(MessageGirl02Dialog), typeof(WhatsNewDialogParts) },
        ["AgreementDialog"] = new[] { typeof(MessageGirl02Dialog), typeof(AgreementDialogParts) },
        ["DailyRewardDialog"] = new[] { typeof(DailyRewardDialog), typeof(DailyRewardDialogParts) },
        ["RewardBlock"] = new[] { typeof(DailyRewardsBlock), typeof(RewardBlockParts) },
        ["HelpDialog"] = new[] { typeof(HelpDialogParts), typeof(HelpDialog) },
    };

    /// <summary>What the help dialog holds beyond its references: its details link is a button (woken before the dialog, which listens to it).</summary>
    public class HelpDialogParts : MonoBehaviour
    {
        void Awake() { GetComponent<HelpDialog>().details.AddComponent<tk2dUIItem>(); }
    }

    /// <summary>What the shame cup's dialog holds beyond its references: the wait button's localised caption.</summary>
    public class UnGooseDialogParts : MonoBehaviour
    {
        void Awake()
        {
            Child(GetComponent<YesNoDialog>().cancelbutton.transform, "caption", typeof(LocalizationTextMesh));
        }
    }

    /// <summary>What the agreement dialog holds beyond its references: its header's and message's localised texts.</summary>
    public class AgreementDialogParts : MonoBehaviour
    {
        void Awake()
        {
            var dialog = GetComponent<MessageGirl02Dialog>();
            dialog.header.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = "AGREEMENT_HEADER";
            dialog.message.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = "AGREEMENT_TEXT";
        }
    }

    /// <summary>What the daily reward dialog holds beyond its references: the get buttons' collider, sprite, grey state and glow, the
    /// titles' counters, and the list of all days behind the "all" button.</summary>
    public class DailyRewardDialogParts : MonoBehaviour
    {
        void Awake()
        {
            var dialog = GetComponent<DailyRewardDialog>();
            foreach (var (item, type) in new[] { (dialog.loginReward, DailyReward.EventType.Login), (dialog.playReward, DailyReward.EventType.Play), (dialog.winReward, DailyReward.EventType.Win) })
            {
                item.eventType = type;
                var get = item.getButton.gameObject;
                get.name = "get" + type;
                get.AddComponent<BoxCollider>(); get.AddComponent<tk2dSlicedSprite>(); get.AddComponent<GrayButton>();
                Fill(get.AddComponent<MenuButtonGlowAnimate>(), new List<Component>(), 1);
                item.title.gameObject.AddComponent<LocalizationTextMeshWithArgs>().wordIndex = "DAILY_REWARD_" + type.ToString().ToUpper();
            }
            dialog.allButton.name = "allRewards";
            DestroyImmediate(dialog.prefab); // the list of all days is a prefab of its own
            dialog.prefab = Engine.Prefab("DailyRewardsList");
            var list = dialog.prefab.AddComponent<DailyRewardsController>();
            Fill(list, new List<Component>(), 1);
            DestroyImmediate(list.rowprefab);
            list.rowprefab = Engine.Prefab("DailyRewardsRow");
            var row = list.rowprefab.AddComponent<DailyRewardsRow>();
            Fill(row, new List<Component>(), 1);
            row.highlight.AddComponent<tk2dSprite>();
            row.rewards = Enumerable.Range(0, 3).Select(i => { var b = Engine.Prefab("reward" + i); b.transform.SetParent(row.transform, false); return RewardBlockParts.Make(b.AddComponent<DailyRewardsBlock>()); }).ToArray();
        }
    }

    /// <summary>A reward block's icon blocks (money, crystals, boosters, tunings), as its prefab holds them.</summary>
    public class RewardBlockParts : MonoBehaviour
    {
        void Awake() { Make(GetComponent<DailyRewardsBlock>()); }

        public static DailyRewardsBlock Make(DailyRewardsBlock block)
        {
            Fill(block, new List<Component>(), 1);
            foreach (var t in new[] { block.money, block.moneySingle, block.crystal, block.crystalSingle, block.boost })
            {
                var icons = t.gameObject.AddComponent<DailyRewardsIconBlock>();
                icons.icons = new[] { MenusChild(t, "icon", typeof(tk2dSprite)).GetComponent<tk2dSprite>() };
                icons.texts = new tk2dTextMesh[0];
            }
            Fill(block.tuning.gameObject.AddComponent<DailyRewardsTuningBlock>(), new List<Component>(), 1);
            return block;
        }
    }

    /// <summary>What the patch notes dialog holds: its list of notes (InfoMenu), one row to copy per note.</summary>
    public class WhatsNewDialogParts : MonoBehaviour
    {
        void Awake()
        {
            var info = MenusChild(GetComponent<MessageGirl02Dialog>().dialog, "notes", typeof(InfoMenu)).GetComponent<InfoMenu>();
            Fill(info, new List<Component>(), 1);
            var row = MenusChild(info.scrollablearea.contentContainer.transform, "note", typeof(CreditsElement)).GetComponent<CreditsElement>();
            Fill(row, new List<Component>(), 1);
        }
    }
}
