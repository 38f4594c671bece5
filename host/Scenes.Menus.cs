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
        new Entry("ItemOpenedNotificator", typeof(ItemOpenedNotificator)), // tells of the weapons, helmets and camouflages that a rise of rank points opens
        new Entry("MenuSoundsDownload", typeof(MenuSoundsDownload)) { setup = go => // plays the menu music (its sounds' bundle, if not yet loaded)
            go.GetComponent<MenuSoundsDownload>().soundsLoading.contenttype = LoadingBundle.ContentTypes.AC },
        MenusButton("ProfileBtn", "ProfileMenu"),
        MenusButton("AchievementsBtn", "AchivementsMenu", typeof(AchievementLabel)), // its badge: an achievement's reward waits
        MenusButton("RanksBtn", "RanksMenu"),
        MenusButton("OptionsBtn", "OptionsMenu"),
        new Entry("WhatsNew", typeof(WhatsNew)),                             // the patch notes after a version change
        new Entry("GameAgreement", typeof(GameAgreement)),                   // the agreement until accepted
        // on the main menu: the question to go and get an achievement's reward; the daily rewards' button, or in its place, while the
        // login's info messages run, the campaign button that shows them
        new Entry("AchievementDialogChecker", typeof(AchievementDialogChecker)) { parent = "MainMenu", setup = MenusOnMainMenu },
        new Entry("DailyRewardsBtn", typeof(tk2dUIItem), typeof(DailyRewardsBtn)) { parent = "MainMenu", setup = MenusOnMainMenu },
        new Entry("CampaignButton", typeof(tk2dUIItem), typeof(MenuCampaignButton)) { parent = "MainMenu", setup = go =>
        {
            // The button is added to the main menu's elements first, then its field is pointed at
            // the scene's daily rewards button.
            MenusOnMainMenu(go);
            var campaign = go.GetComponent<MenuCampaignButton>();
            // Destroying the field's object before reassigning it leaves no blank button behind.
            UnityEngine.Object.DestroyImmediate(campaign.dailyRewardsBtn); // the scene's button, not a blank child
            // The sibling DailyRewardsBtn must already exist under MainMenu. The entry is listed
            // above for this reason.
            campaign.dailyRewardsBtn = go.transform.parent.Find("DailyRewardsBtn").gameObject;
            campaign.value.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = "CAMPAIGN_BUTTON";
        } },
    }
    .Concat(Screen("RanksMenu", false, new Entry("Ranks", typeof(MenuRanks)) { setup = go =>
    {
        var ranks = go.GetComponent<MenuRanks>();
        ranks.spiner.SetParent(ranks.loadinggo.transform, false); // the spinner turns while the list loads
        ranks.scroll.transform.SetParent(ranks.contentgo.transform, false); // the rows, shown once loaded
        // There is one row per entry in Title.titles, each of a single column. An empty list gives
        // no rows.
        ranks.rankItemsInfo = Title.titles.Select(t => new RankItem { columns = 1 }).ToArray(); // a row a title of the server's list
        var row = ranks.rankrowprefab.GetComponent<RankItemRow>();
        // There are three icons, named icon0 to icon2.
        row.rankIcons = Enumerable.Range(0, 3).Select(i => Child(row.transform, "icon" + i, typeof(tk2dSprite)).GetComponent<tk2dSprite>()).ToArray();
        foreach (var icon in row.rankIcons) icon.GetComponent<Renderer>().enabled = false; // shown as the row is given its title
    } }))
    .Concat(Screen("OptionsMenu", false,
        new Entry("Options", typeof(OptionsMenu)) { setup = go =>
        {
            var options = go.GetComponent<OptionsMenu>();
            // m_ChangeNameButton is private, so it is reached by reflection. If the field is
            // renamed, GetField returns null and GetValue throws a NullReferenceException. The
            // same applies to nickMesh and flagSprite below.
            var change = (tk2dUIItem)typeof(OptionsMenu).GetField("m_ChangeNameButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(options);
            change.sendMessageTarget = go; change.SendMessageOnClickMethodName = "OpenEnterNickDialog"; // the button's message, as the scene sets it
            options.currentServer.gameObject.AddComponent<LocalizationTextMesh>();
            UnityEngine.Object.DestroyImmediate(options.resetbutton.gameObject); // the screen's reset button is ResetProgress, with its caption
            options.resetbutton = go.transform.parent.Find("ResetProgress").GetComponent<tk2dUIItem>();
            foreach (var (button, word) in new[] { (options.musicbutton, "OPTIONS_MUSIC"), (options.soundsbutton, "OPTIONS_SOUNDS"), (options.creditsbutton, "OPTIONS_CREDITS"),
                (options.infobutton, "OPTIONS_WHATS_NEW"), (options.reportbutton, "OPTIONS_SUPPORT"), (options.restorebutton, "OPTIONS_RESTORE"), (options.fbbutton, "OPTIONS_FACEBOOK"), (change, "OPTIONS_CHANGE_NAME") })
                Caption(button, word);
            // First throws if no root is named TopPanel. Find returns null if it has no Nickname
            // child, and GetComponent then throws. TopPanel must be built before this setup.
            var top = Engine.Roots.First(r => r.name == "TopPanel").transform.Find("Nickname").GetComponent<NicknameDialogControl>(); // a rename redraws the top panel's name and flag
            foreach (var (name, part) in new (string, Component)[] { ("nickMesh", top.nickMesh), ("flagSprite", top.flagSprite) })
            {
                var f = typeof(OptionsMenu).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                // The blank must be read and destroyed before SetValue below. Once the field is
                // replaced, destroying its value would destroy the top panel's own nickname mesh
                // or flag.
                UnityEngine.Object.DestroyImmediate(((Component)f.GetValue(options)).gameObject); // the blank showed ""
                // From here on, the options screen and the top panel share one nickname mesh and
                // one flag sprite.
                f.SetValue(options, part);
            }
        } },
        new Entry("ResetProgress", typeof(tk2dUIItem), typeof(ResetProgressButton)) { setup = go => Caption(go.transform, "OPTIONS_RESET") }))
    // last week's best on the main menu, a view at a time (MenuMainRatings turns them every five seconds): players among friends,
    // squads, players of the chat region, mercenaries; a player's row opens the profile, a squad's the squad
    .Concat(new[]
    {
        new Entry("LastWeekRatings", typeof(AlphaSaver), typeof(MenuMainRatings)) { parent = "MainMenu", setup = go =>
        {
            MenusOnMainMenu(go);
            go.GetComponent<AlphaSaver>().defaultAlpha = 1; // the rows keep their colours once filled
            go.GetComponent<MenuMainRatings>().ratingViews = new[] { "LastWeekRating", "LastWeekSquadRating", "LastWeekRegionRating", "LastWeekMercRating" }
                .Select(v => go.transform.Find(v).gameObject).ToArray();
        } },
        new Entry("LastWeekRating", typeof(MenuMainRatingsFriend)) { parent = "LastWeekRatings", setup = go => MenusLastWeek(go.GetComponent<MenuMainRatingsFriend>(), 3) },
        new Entry("LastWeekSquadRating", typeof(MenuMainRatingsSquad)) { parent = "LastWeekRatings", inactive = true, setup = MenusLastWeekSquads },
        new Entry("LastWeekRegionRating", typeof(MenuMainRatingsRegion)) { parent = "LastWeekRatings", inactive = true, setup = go => MenusLastWeek(go.GetComponent<MenuMainRatingsRegion>(), 3) },
        new Entry("LastWeekMercRating", typeof(MenuMainRatingsMerc)) { parent = "LastWeekRatings", inactive = true, setup = go => MenusLastWeek(go.GetComponent<MenuMainRatingsMerc>(), 5) }, // the mercs' top five
    })
    // the profile: header, tabs and their sections (ProfileMenuBase.Sections order)
    .Concat(MenusWith(Screen("ProfileMenu", false,
        new Entry("ProfileMenuElement", typeof(ProfileMenuElement)),
        new Entry("ProfileMenuElements", typeof(ProfileMenuBase)) { setup = go =>
        {
            var profile = go.GetComponent<ProfileMenuBase>();
            // Enum.GetNames lists the names in the order of their values. Tabs and sections are
            // both built from this one array, so tab i and section i always match; only "def" has
            // no tab.
            var names = Enum.GetNames(typeof(ProfileMenuBase.Sections)).Where(n => n != "def").ToArray();
            profile.tabs.buttons = names.Select(n => Child(profile.tabs.transform, "Tab_" + n, typeof(tk2dUIItem)).GetComponent<tk2dUIItem>()).ToArray();
            // Substring(4) drops the "Tab_" prefix, so "Tab_rifles" becomes "PROFILE_RIFLES".
            foreach (var tab in profile.tabs.buttons) Caption(tab, "PROFILE_" + tab.name.Substring(4).ToUpper()); // PROFILE_BATTLES is the battles count's word too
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
            // Only the public ProfileCup fields are visited. Every cup not destroyed must be named
            // "cup" plus a number, or int.Parse throws a FormatException. For example, "cup7"
            // gives Substring(3) = "7", and so CupName[7].
            foreach (var f in typeof(ProfileStatisticMenu).GetFields().Where(f => f.FieldType == typeof(ProfileCup)))
                if (new[] { "cup22", "cup23", "cup24", "cup25", "cup26" }.Contains(f.Name)) // made from cup1 as the screen wakes
                {
                    UnityEngine.Object.DestroyImmediate(((ProfileCup)f.GetValue(stats)).gameObject);
                    // The field is cleared so that it does not keep pointing at the destroyed cup.
                    f.SetValue(stats, null);
                }
                else
                {
                    var cup = (ProfileCup)f.GetValue(stats);
                    cup.gameObject.AddComponent<tk2dUIItem>(); // each cup tells of itself when tapped
                    cup.text.wordIndex = ProfileStatisticMenu.CupName[int.Parse(f.Name.Substring(3))]; // its name
                }
            foreach (var (label, key) in new[] { (stats.battlesText, "PROFILE_BATTLES"), (stats.winsText, "PROFILE_WINS"), (stats.killsText, "PROFILE_KILLS"),
                (stats.shotsText, "PROFILE_SHOTS"), (stats.accuracyText, "PROFILE_ACCURACY"), (stats.current_placeText, "PROFILE_CURRENT_PLACE"),
                (stats.best_placeText, "PROFILE_BEST_PLACE"), (stats.profile_viewsText, "PROFILE_VIEWS"), (stats.shame_cupText, "PROFILE_SHAME_CUP") })
                label.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = key; // the columns' fixed labels
            stats.achievementsText.AddComponent<LocalizationTextMesh>().wordIndex = "PROFILE_ACHIEVEMENTS"; // the achievements count's label
            foreach (var t in new Component[] { stats.shame_cup_btn, stats.shame_cupText, stats.shame_cup_value }) t.transform.SetParent(stats.shame_cup.transform, false); // shown with the shame cup
            stats.scroll.gameObject.AddComponent<ScrollAnimation>();
            // Setting a tag that is not defined in the project's tags throws, so GuiCamera must
            // exist as a tag.
            Engine.Roots.First(r => r.name == "tk2dCamera").tag = "GuiCamera"; // the menu's GUI camera, where the statistics lay out their columns
        } },
        // the socials: the counts of squads, recruits and platoons; tabs for the squads (the squads the player was in, the players he
        // recruited) and the platoons he was in, a list each
        new Entry("Profile_socials", typeof(ProfileSocialsMenu)) { parent = "ProfileMenuElements", inactive = true, setup = go =>
        {
            var socials = go.GetComponent<ProfileSocialsMenu>();
            var kinds = new[] { ProfileSocialsMenu.Sections.squad, ProfileSocialsMenu.Sections.platoon };
            socials.tabs.buttons = kinds.Select(k => Child(socials.tabs.transform, "SocialsTab_" + k, typeof(tk2dUIItem)).GetComponent<tk2dUIItem>()).ToArray();
            // Substring(11) drops "SocialsTab_", so "SocialsTab_squad" becomes "PROFILE_SQUAD"
            // plus "S".
            foreach (var tab in socials.tabs.buttons) Caption(tab, "PROFILE_" + tab.name.Substring(11).ToUpper() + "S"); // Squads, Platoons
            // Socials_squad and Socials_platoon must already exist under the socials when this
            // runs, or .gameObject throws.
            socials.sections = kinds.Select(k => new ProfileSocialsMenu.Section { type = k, obj = go.transform.Find("Socials_" + k).gameObject }).ToArray();
        } },
        new Entry("SocialsStatistics", typeof(SocialsStatiscticsMenu)) { parent = "Profile_socials", setup = go =>
        {
            var counts = go.GetComponent<SocialsStatiscticsMenu>();
            counts.scuadsText.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = "PROFILE_SQUADS";
            counts.recruitsText.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = "PROFILE_RECRUITS";
            Child(go.transform, "platoonsText", typeof(LocalizationTextMesh)).GetComponent<LocalizationTextMesh>().wordIndex = "PROFILE_PLATOONS"; // the platoons count's caption
        } },
        new Entry("Socials_squad") { parent = "Profile_socials" },
        new Entry("SquadHistory", typeof(ProfileSocialsSquadsMenu)) { parent = "Socials_squad", setup = go =>
        {
            var list = go.GetComponent<ProfileSocialsSquadsMenu>();
            list.scroll.transform.SetParent(list.contentgo.transform, false); // the rows, shown once loaded
        } },
        new Entry("InvitedMembers", typeof(ProfileSocialsFriendsMenu)) { parent = "Socials_squad", setup = go =>
        {
            var list = go.GetComponent<ProfileSocialsFriendsMenu>();
            list.scroll.transform.SetParent(list.contentgo.transform, false);
        } },
        new Entry("Socials_platoon", typeof(ProfileSocialsPlatoonsMenu)) { parent = "Profile_socials", inactive = true, setup = go =>
        {
            var list = go.GetComponent<ProfileSocialsPlatoonsMenu>();
            list.scroll.transform.SetParent(list.contentgo.transform, false);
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
            // Zip pairs tabs and words by position, so the words must stay in the order of kinds.
            foreach (var (tab, word) in menu.tabs.buttons.Zip(new[] { "PROFILE_ACHIEVEMENTS", "VIP" })) Caption(tab, word);
            menu.sections = kinds.Select(k => new AchivementsMenuBase.Section { type = k, obj = go.transform.Find("Achivements_" + k).gameObject }).ToArray();
            // The header is made under the screen, where each section looks for it by name.
            var header = Child(go.transform, "achivementsHeader"); // in the tabs' place for another player's achievements
            Caption(header.transform, "ACHIVEMENTS_HEADER");
            header.SetActive(false);
        } })
        .Concat(new[] { AchivementsMenuBase.Sections.achivements, AchivementsMenuBase.Sections.vip }.Select(k =>
            new Entry("Achivements_" + k, typeof(MenuAchivements)) { parent = "AchivementsMenuElements", inactive = k != AchivementsMenuBase.Sections.achivements, setup = go =>
            {
                var menu = go.GetComponent<MenuAchivements>();
                menu.currentSection = k;
                // The section's own tabs object is destroyed before the field is pointed at the
                // parent's shared tabs. Destroying it afterwards would remove the tabs of both
                // sections.
                UnityEngine.Object.DestroyImmediate(menu.achivementsTabs); // the screen's section tabs, hidden for another player's
                menu.achivementsTabs = go.transform.parent.GetComponent<AchivementsMenuBase>().tabs.gameObject;
                menu.spiner.SetParent(menu.loadinggo.transform, false); // the spinner turns while the list loads
                menu.scroll.transform.SetParent(menu.contentgo.transform, false); // the rows, shown once loaded
                Caption(menu.achivementrowprefab.GetComponent<AchivementItemRow>().rewardButton, "GET_BTN"); // a row's button for a stage's reward
                UnityEngine.Object.DestroyImmediate(menu.achivementsHeader); // the screen's header, beside its tabs
                // Transform.Find also finds inactive children, so the header that the parent's
                // setup made and switched off is still found here. The parent's setup must have
                // run first.
                menu.achivementsHeader = go.transform.parent.Find("achivementsHeader").gameObject;
                // Only the VIP section keeps these parts; the achievements section destroys its
                // own.
                foreach (var part in new Component[] { menu.currentVIP, menu.nextVIP, menu.progressBarVIP, menu.progressLabel }) // the VIP status, drawn with the VIP list
                    if (k == AchivementsMenuBase.Sections.vip) part.transform.SetParent(menu.contentgo.transform, false);
                    else UnityEngine.Object.DestroyImmediate(part.gameObject);
            } }))
        // the VIP section's info button and the screen it opens
        .Concat(new[] { new Entry("InfoVipButton", typeof(tk2dUIItem), typeof(MenuNavigateRequest)) { parent = "Achivements_vip", setup = go =>
        {
            var request = go.GetComponent<MenuNavigateRequest>();
            // With requestMenu null, the screen is looked up by menuName.
            request.requestMenu = null; // found by menuName under MenuRoot
            request.menuName = "InfoVipMenu";
        } } })
        .Concat(Screen("InfoVipMenu", false, new Entry("InfoVip", typeof(InfoVipMenu)) { setup = MenusCreditsRow }));

    // leads a new player's first steps (tutorial stages 202-404): the buttons it presses and watches are those of the screens
    // made before it (the main menu's, the armory's, the upgrade screen's, the results table's); its pointers are hidden until shown
    static IEnumerable<Entry> MenusTutorial => new[]
    {
        new Entry("TutorialControllermenu", typeof(TutorialControllermenu)) { setup = go =>
        {
            var tutorial = go.GetComponent<TutorialControllermenu>();
            var screens = Engine.Roots.First(r => r.name == "MenuRoot").transform;
            // Inactive children are searched too, since the screens may be hidden. First throws if
            // no component has that name, and if a name repeats, the first match wins.
            T Find<T>(string name) where T : Component => screens.GetComponentsInChildren<T>(true).First(c => c.name == name);
            // The drops run before the assignments below, while the fields still hold the blanks.
            // Afterwards they would reach the screens' own buttons.
            Drop(ref tutorial.weaponMenu); Drop(ref tutorial.weaponEquip); Drop(ref tutorial.resaultTableButton); Drop(ref tutorial.upgradeBtn); // the blanks the screens' objects below replace
            Drop(ref tutorial.crystalBtn); Drop(ref tutorial.installedBtn); Drop(ref tutorial.selector); Drop(ref tutorial.updateCurentButton);
            tutorial.weaponMenu = Find<tk2dUIItem>("ArmoryButton");
            tutorial.weaponEquip = Find<MenuArmory>("ArmoryWeapon").buttons.install.button;
            tutorial.resaultTableButton = Find<MenuBattleResults>("BattleResults").menuButton;
            tutorial.upgradeBtn = Find<tk2dUIItem>("UpgradeButton");
            // The upgrade screen supplies four of the buttons the tutorial watches.
            var upgrade = Find<MenuUpgrade>("Upgrade");
            tutorial.crystalBtn = upgrade.buttons.delivery.gameObject;   // shown once a part is bought: hurry it for crystals
            tutorial.installedBtn = upgrade.buttons.installed.gameObject; // shown once the part is installed
            tutorial.selector = upgrade.partNavigator.selector;
            tutorial.updateCurentButton = upgrade.buttons.upgrade.gameObject;
            // All four pointers start hidden.
            foreach (var pointer in new[] { tutorial.arrow, tutorial.arrow2, tutorial.arrow3, tutorial.tutor402Enable }) pointer.SetActive(false);
            tutorial.tutorial4StageGO.SetActive(false); // no code shows it: the upgrade stages only bring it forward
        } },
    };

    /// <summary>The battle's tutorial (stages 101-201), in each level: it watches the player's camera, scope and shots, and the HUD's special
    /// button; it hides the end table's replay and respawn blocks. Its stages hold no HUD parts of their own to show or hide.</summary>
    static Entry MenusBattleTutorial() => new Entry("TutorialController", typeof(TutorialController)) { setup = go =>
    {
        var tutorial = go.GetComponent<TutorialController>();
        // Only the HUD root of the current scene is taken, since other roots may share the name.
        var hud = Engine.Roots.First(r => r.name == "HUD" && Engine.InScene(r));
        // gameScopeControl must already be set; the camera is read from it.
        tutorial.mainCamera = tutorial.gameScopeControl.mainCamera;
        tutorial.specialButton = hud.GetComponentInChildren<GameActionButtons>(true).hideButton;
        var table = hud.GetComponentInChildren<GameStatisticBattle>(true);
        tutorial.ReplayMeshes = table.replayMeshes;
        tutorial.RespawnMeshes = table.respawnblock;
        // The blanks are destroyed first, and the next line clears the fields, so no field is left
        // holding a destroyed object.
        foreach (var blank in new[] { tutorial.target, tutorial.lookAtEnemy.gameObject, tutorial.enemyState.gameObject }) UnityEngine.Object.DestroyImmediate(blank); // looks at no one yet
        tutorial.target = null; tutorial.lookAtEnemy = null; tutorial.enemyState = null;
        // There are nine stages, each with empty arrays rather than null, so a stage that shows or
        // hides its objects finds none.
        tutorial.stage = Enumerable.Range(0, 9).Select(i => new TutorialController.Stage { go = new GameObject[0], show = new GameObject[0] }).ToArray();
    } };

    /// <summary>A profile's rifles or helmets tab: the item shown on the profile's preview, the owned list's rows.</summary>
    static void MenusEquipment(GameObject go, ProfileEquipmentsMenu.Equipment kind)
    {
        var menu = go.GetComponent<ProfileEquipmentsMenu>();
        menu.activeEquipment = kind;
        // The grandparent is the profile screen's root, which MenusWith gave its
        // MenuPreview3dObjects.
        menu.control3Dobjects = go.transform.parent.parent.GetComponent<MenuPreview3dObjects>(); // the profile screen's
        // Whichever tab runs first creates both slots, and the other reuses them. (int)kind
        // indexes the array, so it must be 0 or 1.
        if (menu.control3Dobjects.elements.Length == 0) menu.control3Dobjects.elements = new[] { new MenuPreview3dObjects.PreviewElement3D(), new MenuPreview3dObjects.PreviewElement3D() };
        // The weapon tab fills one slot and the helmet tab the other.
        menu.control3Dobjects.elements[(int)kind].obj = kind == ProfileEquipmentsMenu.Equipment.Weapon ? menu.menuWeaponLoaded.transform : menu.menuHelmetLoaded.transform; // the models, scaled with the screen
        // The button's name tells the two tabs' buttons apart.
        menu.button.name = kind == ProfileEquipmentsMenu.Equipment.Weapon ? "OwnedRifles" : "OwnedHelmets"; // the equipped item or the owned list
        foreach (var t in new[] { menu.elementName.transform, menu.elementStats.transform, menu.modelblock.transform }) t.SetParent(menu.equipGO.transform, false);
        foreach (var t in new[] { menu.menuWeaponLoaded.transform, menu.menuHelmetLoaded.transform }) t.SetParent(menu.modelblock.transform, false); // the models
        foreach (var t in new[] { menu.scroll.transform, menu.contentgo.transform, menu.loadinggo.transform, menu.ownedText.transform }) t.SetParent(menu.ownedGO.transform, false);
        // The owned list starts hidden and the equipped item is shown.
        menu.ownedGO.SetActive(false);
        menu.textprefab = Engine.Prefab("ProfileEquipmentRow");
        menu.textprefab.AddComponent<tk2dUIItem>();
        Fill(menu.textprefab.AddComponent<ProfileEquipmentElement>(), new List<Component>(), 1);
    }

    /// <summary>A list of words shown as credits are (CreditsMenu, the info screens): the first row of its scroll area, copied for each line.</summary>
    static void MenusCreditsRow(GameObject list)
    {
        var area = list.GetComponentInChildren<tk2dUIScrollableArea>(true);
        // Only the first row is made; it is copied for each line.
        Fill(MenusChild(area.contentContainer.transform, "row", typeof(CreditsElement)).GetComponent<CreditsElement>(), new List<Component>(), 1);
    }

    /// <summary>A main-menu view of last week's players: its loading spinner, and its rows, each opening that player's profile.</summary>
    static void MenusLastWeek(MenuMainRatingsBase ratings, int rows)
    {
        var rating = ratings.prevweekrating;
        rating.loadinggo = Child(ratings.transform, "loading");
        rating.contentgo = Child(ratings.transform, "content");
        // The spinner is the loading object itself, so it turns while that object is shown.
        rating.spiner = rating.loadinggo.transform;
        // Each row's name counts from 1, while its element index counts from 0. For example, i = 0
        // gives "RatingRow1" with menumainratingsElement 0.
        rating.rating = Enumerable.Range(0, rows).Select(i =>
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
    }

    /// <summary>The main-menu view of last week's squads: its rows show a squad's name and emblem, and open that squad.</summary>
    static void MenusLastWeekSquads(GameObject go)
    {
        var ratings = go.GetComponent<MenuMainRatingsSquad>();
        var rating = ratings.prevweekrating;
        rating.loadinggo = Child(go.transform, "loading");
        rating.contentgo = Child(go.transform, "content");
        rating.spiner = rating.loadinggo.transform;
        // There are always three squad rows, SquadRow1 to SquadRow3.
        rating.rating = Enumerable.Range(0, 3).Select(i =>
        {
            // Each row opens its squad, then navigates to SquadMenu.
            var row = MenusChild(rating.contentgo.transform, "SquadRow" + (i + 1), typeof(tk2dUIItem), typeof(SquadMenuInitialization), typeof(MenuNavigateRequest));
            var open = row.GetComponent<SquadMenuInitialization>();
            open.button = row.GetComponent<tk2dUIItem>();
            open.menumainratings = ratings;
            open.menumainratingsElement = i;
            // SquadMenu is looked up by name once the squad is set.
            row.GetComponent<MenuNavigateRequest>().menuName = "SquadMenu"; // after the squad is chosen
            return new MenuMainRatingsSquad.MenuMainRatingPosition
            {
                rowgo = row,
                nickname = Child(row.transform, "squadName", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>(),
                flagicon = Child(row.transform, "emblem", typeof(tk2dSprite)).GetComponent<tk2dSprite>(),
            };
        }).ToList();
    }

    /// <summary>A child made inside its (inactive) parent, so that it wakes with the scene once its fields are set.</summary>
    static GameObject MenusChild(Transform parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        // With worldPositionStays false, the new object keeps its default local position, rotation
        // and scale under the parent.
        go.transform.SetParent(parent, false);
        // Components are added in the order given.
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    /// <summary>The screen's root with more components (the first entry of Screen).</summary>
    static IEnumerable<Entry> MenusWith(IEnumerable<Entry> screen, params Type[] more)
    {
        // ToList fixes the entries once, so the components added to the first entry stay with the
        // entries returned. The entries come from expression-bodied properties that build new
        // objects on every read, so if a lazy sequence were changed and then enumerated again, the
        // change would be lost. An empty screen has no first entry, and indexing it throws
        // ArgumentOutOfRangeException.
        var entries = screen.ToList();
        entries[0].components = entries[0].components.Concat(more).ToArray();
        return entries;
    }

    /// <summary>An object of the main menu screen: shown and hidden with it.</summary>
    static void MenusOnMainMenu(GameObject go)
    {
        // The parent must carry MenuElements, or main is null and the next line throws.
        var main = go.transform.parent.GetComponent<MenuElements>();
        // Each call makes a new array, one element longer, so the elements keep the order in which
        // the entries' setups run.
        main.elements = main.elements.Concat(new[] { go.transform }).ToArray();
    }

    /// <summary>
    /// This is a top panel button that opens the screen named by menu. The extra types are added
    /// after tk2dUIItem and MenuNavigateRequest.
    /// </summary>
    static Entry MenusButton(string name, string menu, params Type[] more)
    {
        return new Entry(name, new[] { typeof(tk2dUIItem), typeof(MenuNavigateRequest) }.Concat(more).ToArray()) { parent = "TopPanel", setup = go =>
        {
            var request = go.GetComponent<MenuNavigateRequest>();
            request.requestMenu = null; // found by menuName under MenuRoot
            request.menuName = menu;
        } };
    }

    /// <summary>
    /// Each read builds a new dictionary. Keys are written through the indexer, so a repeated key
    /// would silently replace the earlier one rather than throw.
    /// </summary>
    static Dictionary<string, Type[]> MenuPrefabs => new Dictionary<string, Type[]>
    {
        ["bonusDialogPrefab"] = new[] { typeof(BonusDialog), typeof(BonusDialogParts) },
        ["energydialogPrefab"] = new[] { typeof(EnergyDialog), typeof(EnergyDialogParts) },
        ["confirmDialogPrefab"] = new[] { typeof(ConfirmDialog), typeof(ConfirmDialogParts) },
        ["MessageGirl01Dialog"] = new[] { typeof(MessageGirl01Dialog), typeof(MessageDialogParts) },
        ["MessageGirl02Dialog"] = new[] { typeof(MessageGirl02Dialog), typeof(MessageDialogParts) },
        ["MessageGirl03Dialog"] = new[] { typeof(MessageGirl03Dialog), typeof(MessageDialogParts) },
        ["MessageGirl04Dialog"] = new[] { typeof(MessageGirl01Dialog), typeof(MessageDialogParts) }, // a new player's first tap of a battle booster: what it does
        ["MessageGirl06Dialog"] = new[] { typeof(MessageGirl02Dialog), typeof(MessageDialogParts) }, // the login's info messages
        ["messageDialogPrefab"] = new[] { typeof(MessageDialog), typeof(MessageDialogParts) },
        ["rankrowprefab"] = new[] { typeof(RankItemRow) },
        ["ChatRegionElement"] = new[] { typeof(ChatRegionElement), typeof(tk2dTextMesh) },
        ["achivementrowprefab"] = new[] { typeof(AchivementItemRow) },
        ["UnGooseDialog"] = new[] { typeof(YesNoDialog), typeof(YesNoDialogParts) },
        ["tutorialDialogPrefab"] = new[] { typeof(TutorialDialog) },
        ["tutorialDialog2Prefab"] = new[] { typeof(TutorialDialog2) },
        ["tutorialDialog3Prefab"] = new[] { typeof(TutorialDialog2) },
        ["WhatsNewDialog"] = new[] { typeof(MessageGirl02Dialog), typeof(WhatsNewDialogParts), typeof(MessageDialogParts) },
        ["AgreementDialog"] = new[] { typeof(MessageGirl02Dialog), typeof(AgreementDialogParts), typeof(MessageDialogParts) },
        ["DailyRewardDialog"] = new[] { typeof(DailyRewardDialog), typeof(DailyRewardDialogParts) },
        ["RewardBlock"] = new[] { typeof(DailyRewardsBlock), typeof(RewardBlockParts) },
        ["HelpDialog"] = new[] { typeof(HelpDialogParts), typeof(HelpDialog) },
        ["squadprefab"] = new[] { typeof(ProfileSocialsSquadsElement) }, // a squad's or platoon's row of the profile's socials
        ["friendprefab"] = new[] { typeof(ProfileSocialsFriendsElement) }, // a recruit's row
        ["ChangeNicknameDialog"] = new[] { typeof(ChangeNicknameDialog), typeof(NicknameDialogParts) },
    };

    /// <summary>What the name dialogs hold beyond their references: the header's and button's words (the first name's or the paid rename's),
    /// and its flag: tapped, it opens the flag picker (ProfileOptionsMenuFlagController), a region's row opens its flags.</summary>
    public class NicknameDialogParts : MonoBehaviour
    {
        void Awake()
        {
            var dialog = GetComponent<NicknameDialog>();
            // The first type that matches picks the words. For example, a ChangeNicknameDialog
            // gets "CHANGE_NICKNAME_HEADER" and "CHANGE_NICKNAME_BUTTON", and any other name
            // dialog gets "NICKNAME_HEADER".
            var words = dialog is ChangeNicknameDialog ? "CHANGE_NICKNAME" : dialog is ChangePlatoonDialog ? "CHANGE_PLATOON" : "NICKNAME";
            dialog.header.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = words + "_HEADER";
            dialog.buttonLabel.transform.SetParent(dialog.button.transform, false);
            dialog.buttonLabel.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = words + "_BUTTON";
            // A platoon's dialog stops here, so it never gets the flag or its picker.
            if (dialog is ChangePlatoonDialog) return; // a platoon's rename sends no flag
            var flag = MenusChild(dialog.dialog, "flag", typeof(tk2dSprite), typeof(tk2dUIItem), typeof(BoxCollider));
            var picker = flag.AddComponent<ProfileOptionsMenuFlagController>();
            picker.dialog = dialog;
            picker.flagSprite = flag.GetComponent<tk2dSprite>();
            // A tap sends openBtnClick to the flag itself, where the picker component sits.
            flag.GetComponent<tk2dUIItem>().sendMessageTarget = flag;
            flag.GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = "openBtnClick";
            picker.picker = MenusChild(dialog.dialog, "flagPicker");
            // The picker stays hidden until the flag is tapped.
            picker.picker.SetActive(false);
            picker.regionsList = MenusChild(picker.picker.transform, "regions").transform;
            picker.flagsList = MenusChild(picker.picker.transform, "flags").transform;
            var region = Engine.Prefab("FlagRegionElement"); // a region's row: its name and its button
            picker.regionPrefab = region.AddComponent<FlagRegionElement>();
            picker.regionPrefab.flagText = Child(region.transform, "flagText", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
            picker.regionPrefab.btn = Child(region.transform, "btn", typeof(Button), typeof(BoxCollider)).GetComponent<Button>();
            var row = Engine.Prefab("FlagElement"); // a flag's row: its picture, its name and its button
            picker.flagPrefab = row.AddComponent<FlagElement>();
            picker.flagPrefab.flagSprite = Child(row.transform, "flagSprite", typeof(tk2dSprite)).GetComponent<tk2dSprite>();
            picker.flagPrefab.flagText = Child(row.transform, "flagText", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
            picker.flagPrefab.btn2 = Child(row.transform, "btn2", typeof(Button), typeof(BoxCollider)).GetComponent<Button>();
        }
    }

    /// <summary>What the connection warning holds beyond its references: the button's label inside the button, and the spinner, which
    /// the code shows (with the button hidden) while it reconnects, starting off.</summary>
    public class WarningDialogParts : MonoBehaviour
    {
        void Awake()
        {
            var dialog = GetComponent<WarningDialog>();
            dialog.buttonLabel.transform.SetParent(dialog.button.transform, false);
            // The spinner starts off, so the button shows first.
            dialog.spiner.gameObject.SetActive(false);
        }
    }

    /// <summary>What the help dialog holds beyond its references: its details link is a button (woken before the dialog, which listens to it);
    /// its close button hides it; each requirement's icon and text sit in its block; the get button, unused, is off.</summary>
    public class HelpDialogParts : MonoBehaviour
    {
        void Awake()
        {
            var dialog = GetComponent<HelpDialog>();
            dialog.details.AddComponent<tk2dUIItem>();
            Caption(dialog.details.transform, "HELP_RANKS_BTN"); // it opens the ranks' list
            // The cast gives the array's tuples one element type.
            foreach (var (part, block) in new[] { (dialog.cupIcon, dialog.cup), (dialog.cupText, dialog.cup), (dialog.hwIcon, dialog.hw), (dialog.hwText, dialog.hw), ((Component)dialog.rankIcon, dialog.rank), (dialog.rankText, dialog.rank), (dialog.getButtonLabel, dialog.getButton.gameObject) })
                part.transform.SetParent(block.transform, false); // shown with their block
            dialog.getButton.gameObject.SetActive(false); // no code shows it, nor writes its label
            var close = MenusChild(dialog.dialog, "closeButton", typeof(tk2dUIItem)).GetComponent<tk2dUIItem>();
            // Hide goes to this dialog's object.
            close.sendMessageTarget = gameObject; close.SendMessageOnClickMethodName = "Hide"; // the button's message, as the prefab sets it
        }
    }

    /// <summary>What the yes/no dialogs hold beyond their references: the ok and cancel buttons' localised captions (the shame cup's and the
    /// squad defection's write their wait over the cancel's), the price inside its crystals block.</summary>
    public class YesNoDialogParts : MonoBehaviour
    {
        void Awake()
        {
            var dialog = GetComponent<YesNoDialog>();
            Caption(dialog.okbutton, "BTN_OK");
            Caption(dialog.cancelbutton, "BTN_CANCEL");
            dialog.crystalsValue.transform.SetParent(dialog.crystals.transform, false); // shown with it, for a paid choice
        }
    }

    /// <summary>What the bonus dialog holds beyond its references: each reward's icon and texts inside its block (shown with it), the flag's
    /// block switched off (the code only ever shows it), the get and Facebook buttons' captions on their buttons.</summary>
    public class BonusDialogParts : MonoBehaviour
    {
        void Awake()
        {
            var d = GetComponent<BonusDialog>();
            // Each part moves under its block, so hiding a block hides its parts.
            foreach (var (block, parts) in new (GameObject, Component[])[] { (d.smart, new Component[] { d.smartIcon, d.smartText }), (d.hw, new Component[] { d.hwIcon, d.hwText }),
                (d.tuning, new Component[] { d.tuningIcon, d.tuningText, d.tuningValue, d.tuningMask.transform }), (d.avatar, new Component[] { d.avatarIcon, d.avatarText }),
                (d.flag, new Component[] { d.flagIcon, d.flagText }), (d.dollars, new Component[] { d.dollarsValue }), (d.crystals, new Component[] { d.crystalsValue }),
                (d.rankPoints, new Component[] { d.rankPointsValue }), (d.experience, new Component[] { d.experienceValue }),
                (d.Boosters, new Component[] { d.BoosterBullet, d.BoosterHealth, d.BoosterLocation }), (d.cup, new Component[] { d.cupIcon, d.cupText, d.cupValue }) })
                foreach (var p in parts) p.transform.SetParent(block.transform, false);
            // The flag block starts off.
            d.flag.SetActive(false);
            foreach (var (button, label) in new[] { (d.getButton, d.getButtonLabel), (d.facebookButton, d.facebookButtonLabel) }) label.transform.SetParent(button.transform, false); // each caption on its button
        }
    }

    /// <summary>What the message dialogs hold beyond their references: the ok button's localised caption, or the label the code
    /// writes (MessageGirl03Dialog's) on the button.</summary>
    public class MessageDialogParts : MonoBehaviour
    {
        void Awake()
        {
            var dialog = GetComponent<MessageDialog>();
            // MessageGirl03Dialog writes its own label, so its label only moves onto the button.
            // Every other message dialog gets the fixed "BTN_OK" caption.
            if (dialog is MessageGirl03Dialog girl) girl.okbuttonLabel.transform.SetParent(girl.okbutton.transform, false);
            else Caption(dialog.okbutton, "BTN_OK");
        }
    }

    /// <summary>What the confirm dialog holds beyond its references: its yes and no buttons' localised captions.</summary>
    public class ConfirmDialogParts : MonoBehaviour
    {
        void Awake()
        {
            var dialog = GetComponent<ConfirmDialog>();
            Caption(dialog.yesbutton, "BTN_YES");
            Caption(dialog.nobutton, "BTN_NO");
        }
    }

    /// <summary>What the energy dialog holds beyond its references: its header, its message and its buttons' localised captions (the code
    /// writes only the donation's price).</summary>
    public class EnergyDialogParts : MonoBehaviour
    {
        void Awake()
        {
            var dialog = GetComponent<EnergyDialog>();
            // The header and the message are new children of the dialog, each with a fixed word.
            MenusChild(dialog.dialog, "header", typeof(LocalizationTextMesh)).GetComponent<LocalizationTextMesh>().wordIndex = "ENERGY_DIALOG_HEADER";
            MenusChild(dialog.dialog, "message", typeof(LocalizationTextMesh)).GetComponent<LocalizationTextMesh>().wordIndex = "ENERGY_DIALOG_MESSAGE";
            Caption(dialog.waitBtn, "BTN_WAIT");
            Caption(dialog.donateBtn, "ENERGY_DONATE_BTN");
            Caption(dialog.facebookBtn, "ENERGY_FACEBOOK_BTN");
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

    /// <summary>What the daily reward dialog holds beyond its references: its header, the get buttons' collider, sprite, grey state and glow, the
    /// titles' counters, and the list of all days behind the "all" button.</summary>
    public class DailyRewardDialogParts : MonoBehaviour
    {
        void Awake()
        {
            var dialog = GetComponent<DailyRewardDialog>();
            // The header's text comes from DailyRewardsTitle, under DAILY_REWARDS_HEADER.
            MenusChild(dialog.dialog, "header", typeof(tk2dTextMesh), typeof(DailyRewardsTitle)).GetComponent<DailyRewardsTitle>().wordIndex = "DAILY_REWARDS_HEADER";
            foreach (var (item, type) in new[] { (dialog.loginReward, DailyReward.EventType.Login), (dialog.playReward, DailyReward.EventType.Play), (dialog.winReward, DailyReward.EventType.Win) })
            {
                item.eventType = type;
                var get = item.getButton.gameObject;
                // The button is named after its event. For example, Login gives "getLogin" and the
                // title word "DAILY_REWARD_LOGIN".
                get.name = "get" + type;
                // The collider makes the button tappable, and GrayButton gives it its grey state.
                get.AddComponent<BoxCollider>(); get.AddComponent<tk2dSlicedSprite>(); get.AddComponent<GrayButton>();
                Caption(get.transform, "GET_BTN");
                Fill(get.AddComponent<MenuButtonGlowAnimate>(), new List<Component>(), 1);
                item.title.gameObject.AddComponent<LocalizationTextMeshWithArgs>().wordIndex = "DAILY_REWARD_" + type.ToString().ToUpper();
            }
            dialog.allButton.name = "allRewards";
            Caption(dialog.allButton, "DAILY_REWARDS_ALL");
            Caption(dialog.backButton, "BTN_BACK");
            dialog.bottomText.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = "DAILY_REWARDS_ALL_TAKEN";
            // The list of all days is built on its own prefab, apart from the dialog.
            dialog.prefab = Engine.Prefab("DailyRewardsList"); // the list of all days is a prefab of its own
            var list = dialog.prefab.AddComponent<DailyRewardsController>();
            Fill(list, new List<Component>(), 1);
            list.spiner.SetParent(list.loadinggo.transform, false); // the spinner turns while the list loads
            list.scroll.transform.SetParent(list.contentgo.transform, false); // the days, shown once loaded
            list.completeColor = new Color(0.4f, 0.75f, 0.3f); // the days taken: a green highlight
            list.rowprefab = Engine.Prefab("DailyRewardsRow");
            var row = list.rowprefab.AddComponent<DailyRewardsRow>();
            Fill(row, new List<Component>(), 1);
            row.highlight.AddComponent<tk2dSprite>();
            // There are three reward blocks, reward0 to reward2. DailyRewardsBlock is added
            // without RewardBlockParts, so Make is called here directly to lay out each block.
            row.rewards = Enumerable.Range(0, 3).Select(i => { var b = Engine.Prefab("reward" + i); b.transform.SetParent(row.transform, false); return RewardBlockParts.Make(b.AddComponent<DailyRewardsBlock>()); }).ToArray();
        }
    }

    /// <summary>A reward block's icon blocks (money, crystals, boosters, tunings), each count inside its block (shown with it), as its prefab holds them.</summary>
    public class RewardBlockParts : MonoBehaviour
    {
        /// <summary>
        /// This covers the RewardBlock prefab. The row blocks of the daily rewards list call Make
        /// themselves.
        /// </summary>
        void Awake() { Make(GetComponent<DailyRewardsBlock>()); }

        public static DailyRewardsBlock Make(DailyRewardsBlock block)
        {
            Fill(block, new List<Component>(), 1);
            // Each of the five blocks gets exactly one icon and an empty text array, not null.
            foreach (var t in new[] { block.money, block.moneySingle, block.crystal, block.crystalSingle, block.boost })
            {
                var icons = t.gameObject.AddComponent<DailyRewardsIconBlock>();
                icons.icons = new[] { MenusChild(t, "icon", typeof(tk2dSprite)).GetComponent<tk2dSprite>() };
                icons.texts = new tk2dTextMesh[0];
            }
            Fill(block.tuning.gameObject.AddComponent<DailyRewardsTuningBlock>(), new List<Component>(), 1);
            // Each count moves inside its block.
            foreach (var (count, t) in new[] { (block.money_count, block.money), (block.crystal_count, block.crystal), (block.boost_count, block.boost) }) count.transform.SetParent(t, false);
            // This runs after the tuning block is filled and the counts are moved.
            Drop(ref block.tuning_count); // no code writes it: the tuning block shows its own
            block.moneySingle.gameObject.SetActive(false); block.crystalSingle.gameObject.SetActive(false); // only the dialog's (setVertical) shows them, for a reward of dollars or crystals alone
            return block;
        }
    }

    /// <summary>What the patch notes dialog holds: its header's and message's localised texts, its list of notes (InfoMenu) with its header, one row to copy per note.</summary>
    public class WhatsNewDialogParts : MonoBehaviour
    {
        void Awake()
        {
            var dialog = GetComponent<MessageGirl02Dialog>();
            dialog.header.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = "WHATS_NEW_HEADER";
            dialog.message.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = "WHATS_NEW_MESSAGE";
            // The patch notes list's header gets its own word.
            InfoList(dialog.dialog, "notes", "note").header.wordIndex = "PATCH_NOTES_HEADER";
        }
    }

    /// <summary>A dialog's list of lines (InfoMenu, with its header), one row to copy per line.</summary>
    static InfoMenu InfoList(Transform parent, string name, string row)
    {
        // The list and its single row to copy are made under the given parent.
        var info = MenusChild(parent, name, typeof(InfoMenu)).GetComponent<InfoMenu>();
        Fill(info, new List<Component>(), 1);
        Fill(MenusChild(info.scrollablearea.contentContainer.transform, row, typeof(CreditsElement)).GetComponent<CreditsElement>(), new List<Component>(), 1);
        return info;
    }
}
