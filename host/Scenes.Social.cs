// The Social area's part of the scenes: its menu screens and prefabs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    static IEnumerable<Entry> SocialScreens => new[]
    {
        // the main menu's own squad button (SquadMenuInitialization: create-squad dialog, or the player's squad)
        new Entry("SquadButton", typeof(tk2dUIItem), typeof(SquadMenuInitialization)) { parent = "MainMenu", setup = go =>
        {
            var b = go.GetComponent<SquadMenuInitialization>();
            Drop(ref b.button); // the blank the scene's own button replaces
            b.button = go.GetComponent<tk2dUIItem>();
            b.MySquadInitialization = true;
            b.menumainratings = null; // not a row of the squads' preview
            OnMainMenu(go);
        } },
    }
    // the squad screen: the tabs and one section object each (MenuSquad.Sections)
    .Concat(Screen("SquadMenu", false, new Entry("SquadMenuElements", typeof(MenuSquad)) { setup = go =>
    {
        var m = go.GetComponent<MenuSquad>();
        var tabs = new[] { MenuSquad.Sections.squad, MenuSquad.Sections.settings, MenuSquad.Sections.diplomacy }
            .Select(s => Child(m.tabs.transform, "Tab_" + s, typeof(tk2dUIItem), typeof(SquadMenuTab))).ToArray();
        for (int i = 0; i < tabs.Length; i++) tabs[i].GetComponent<SquadMenuTab>().section = (MenuSquad.Sections)new[] { 0, 4, 2 }[i];
        foreach (var tab in tabs) Caption(tab.transform, "SQUAD_TAB_" + tab.name.Substring(4).ToUpper());
        m.buttons1 = new[] { tabs[0].GetComponent<tk2dUIItem>(), tabs[2].GetComponent<tk2dUIItem>() }; // another squad's: its players and its alliances
        m.buttons2 = tabs.Select(t => t.GetComponent<tk2dUIItem>()).ToArray();
        Drop(ref m.settingsBtn); m.settingsBtn = tabs[1]; // the settings tab, the player's own squad's alone
        m.sections = new[] { MenuSquad.Sections.squad, MenuSquad.Sections.settings, MenuSquad.Sections.battles, MenuSquad.Sections.diplomacy }
            .Select(s => new MenuSquad.Section { type = s, obj = go.transform.Find("Squad_" + s).gameObject }).ToArray();
    } }))
    .Concat(new[]
    {
        new Entry("Squad_squad", typeof(MenuSquadPlayers)) { parent = "SquadMenuElements", setup = go =>
        {
            var p = go.GetComponent<MenuSquadPlayers>();
            p.playerPrefab = ((Component)Prefab(typeof(SquadPlayerElement), "SquadPlayerElement")).gameObject;
            var join = p.squadJoinButton;
            join.AddComponent<tk2dUIItem>(); join.AddComponent<SquadJoinButton>();
            join.name = "SquadJoinButton";
            Child(join.transform, "label", typeof(tk2dTextMesh));
            Drop(ref p.squadJoinText); // the join button's label (Awake finds it)
            foreach (var part in new[] { "m_squadJoinButtonBack", "squadJoinButtonGlow" }) go.transform.Find(part).SetParent(join.transform, false); // its back and glow
            Caption(p.buySlotsButton, "SQUAD_SLOTS_BUY");
            p.squadInfoButton.AddComponent<tk2dUIItem>(); p.squadInfoButton.AddComponent<MenuNavigateRequest>().menuName = "InfoSquadMenu"; // the squad info screen, as the squad dialog's info
            Caption(p.squadInfoButton.transform, "INFO_BTN");
            p.SquadEmblem.gameObject.SetActive(false); p.seperatorPrefab.SetActive(false); // shown by the code (the separator's copy) with the squad's data
            MemberMenus(p.playerPrefab.GetComponent<SquadPlayerElement>());
            var requests = go.transform.parent.GetComponent<MenuSquad>().squadRequestBtn; // the requests screen's button
            requests.name = "SquadRequestsButton";
            requests.AddComponent<tk2dUIItem>();
            requests.AddComponent<MenuNavigateRequest>().menuName = "SquadRequestMenu";
            Caption(requests.transform, "SQUAD_REQUESTS_BTN");
            requests.SetActive(false); // shown by the code for the player's own squad alone
        } },
        new Entry("Squad_settings", typeof(MenuSquadSettings)) { parent = "SquadMenuElements", setup = go =>
        {
            var s = go.GetComponent<MenuSquadSettings>();
            s.SquadName.input.name = "SquadNameInput";
            s.squadDescription.input.name = "SquadDescriptionInput";
            s.LocalizationMembershipSettings = new[] { "STATUS_MODERATED", "STATUS_OPEN", "STATUS_CLOSED" };
            s.MembershipButtons = Options(s.MembershipSelectGO, "Membership", 3, out s.MembershipTextMeshes); // the drop-down lists, closed
            s.LocalizationTerMinStatusSettings = new[] { "SQUAD_RECRUIT", "SQUAD_MEMBER", "SQUAD_OFFICER", "SQUAD_VICE_COMMANDER", "SQUAD_COMMANDER" };
            s.TerMinStatusButtons = Options(s.TerMinStatusSelectGO, "TerMinStatus", 5, out s.TerMinStatusTextMeshes);
            s.MembershipSelectGO.SetActive(false); s.TerMinStatusSelectGO.SetActive(false);
            s.statusDescription.gameObject.SetActive(false); s.SquadEmblem.gameObject.SetActive(false); // shown by the code (a choice made, the squad's data)
            s.PayAndSaveTextMesh.transform.SetParent(s.PayAndSaveButton.transform, false); // the button's price and caption
            s.PayAndSaveLabel.transform.SetParent(s.PayAndSaveButton.transform, false);
            s.BuyEmblems.transform.SetParent(s.EmblemsBlock.transform, false); // shown with the emblems, for a squad made
            ((Component)typeof(MenuSquadSettings).GetField("cupUpdaterSquad", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(s)).transform.SetParent(s.EmblemsBlock.transform, false); // the squad's cups, as its emblems
            foreach (var (b, word) in new[] { (s.SaveButton.transform, "SAVE_BTN"), (s.InactiveSaveButton.transform, "SAVE_BTN"), (s.LeaveSquadButton.transform, "LEAVE_SQUAD"), (s.BuyEmblems.transform, "BUY_EMBLEMS_BTN") })
                Caption(b, word);
            s.errormesh.gameObject.AddComponent<MeshRenderer>();
            s.avatarsScroll.cellPrefab = ((Component)Prefab(typeof(EmblemElement), "EmblemElement")).gameObject; // the emblem scroll's cells
            Drop(ref s.nickMesh); // the top panel's name, renamed on leaving
            s.nickMesh = Engine.Roots.First(r => r.name == "TopPanel").transform.Find("Nickname").GetComponent<NicknameDialogControl>().nickMesh;
            s.nickMesh.tag = "TopPlayerBlockNickname";
        } },
        new Entry("Squad_battles", typeof(MenuSquadBattles)) { parent = "SquadMenuElements" },
        new Entry("Squad_diplomacy", typeof(MenuSquadDiplomacy)) { parent = "SquadMenuElements", setup = go =>
        {
            var d = go.GetComponent<MenuSquadDiplomacy>();
            d.playerPrefab = RatingRow(typeof(SquadDiplomacyElement));
            var row = d.playerPrefab.GetComponent<SquadDiplomacyElement>(); // accept and reject sit on the row's control
            row.squadInviteButton.transform.SetParent(row.squadControlButton.transform, false);
            row.squadRejectButton.transform.SetParent(row.squadControlButton.transform, false);
            Caption(row.squadInviteButton, "ACCEPT_BTN");
            Caption(row.squadRejectButton, "REJECT_BTN");
            row.LoadingGO.SetActive(false); // no code shows it
            d.allianceDismissText.transform.SetParent(d.allianceDismissButton.transform, false); // the button's caption, written by the code
            Caption(d.allianceInviteButton, "ALLIANCE_INVITE_BTN");
            d.seperatorPrefab.SetActive(false); // its copy shown by the code
        } },
    })
    // the create-squad dialog's info button taps this request (found by name): the squad's info screen
    .Concat(new[] { new Entry("SquadInfoMenuRequest", typeof(tk2dUIItem), typeof(MenuNavigateRequest)) { setup = go =>
    {
        var request = go.GetComponent<MenuNavigateRequest>();
        request.requestMenu = null; // found by menuName under MenuRoot
        request.menuName = "InfoSquadMenu";
    } } })
    .Concat(Screen("InfoSquadMenu", false, new Entry("InfoSquad", typeof(InfoSquadMenu)) { setup = MenusCreditsRow }))
    // the squad's join requests (its officers see them)
    .Concat(Screen("SquadRequestMenu", false, new Entry("SquadRequests", typeof(MenuSquadRequest)) { setup = go =>
    {
        var r = go.GetComponent<MenuSquadRequest>();
        r.playerPrefab = ((Component)Prefab(typeof(SquadRequestElement), "SquadRequestElement")).gameObject;
        Caption(r.playerPrefab.GetComponent<SquadRequestElement>().squadInviteButton, "ACCEPT_BTN");
        Caption(r.playerPrefab.GetComponent<SquadRequestElement>().squadRejectButton, "REJECT_BTN");
        var row = r.playerPrefab.GetComponent<SquadRequestElement>(); row.Highlight.SetActive(false); row.LoadingGO.SetActive(false); // no code shows them
        Caption(r.NoInviteText.transform, "SQUAD_NO_REQUESTS");
        r.SquadEmblem.gameObject.SetActive(false); r.seperatorPrefab.SetActive(false); // shown by the code (the separator's copy) with the requests
        foreach (var label in new Component[] { r.PlayerCountTextMesh, r.SquadNameTextMesh }) label.transform.SetParent(r.contentgo.transform, false); // written with the answer, as contentgo is shown
    } }))
    // the platoons: a tab a platoon type, one platoon view for them all, opened by the main menu's platoons button
    .Concat(new[] { new Entry("PlatoonsButton", typeof(tk2dUIItem), typeof(MenuNavigateRequest)) { parent = "MainMenu", setup = go =>
    {
        var request = go.GetComponent<MenuNavigateRequest>();
        request.menuName = "PlatoonMenu";
        request.requestMenu = null; // found by its name
        OnMainMenu(go);
    } } })
    .Concat(Screen("PlatoonMenu", false, new Entry("PlatoonMenuElements", typeof(MenuPlatoons)) { setup = go =>
    {
        var m = go.GetComponent<MenuPlatoons>();
        var types = new[] { (MenuPlatoons.Sections)0, (MenuPlatoons.Sections)1 }; // 2x2, 3x3
        m.buttons2 = types.Select(t =>
        {
            var tab = Child(m.tabs.transform, "Tab_" + MenuPlatoons.SectionToType(t) + "x" + MenuPlatoons.SectionToType(t), typeof(tk2dUIItem), typeof(PlatoonMenuTab));
            tab.GetComponent<PlatoonMenuTab>().section = t;
            Caption(tab.transform, "PROFILE_PLATOON_" + MenuPlatoons.SectionToType(t) + "X" + MenuPlatoons.SectionToType(t));
            return tab.GetComponent<tk2dUIItem>();
        }).ToArray();
        m.buttons1 = m.buttons2;
        m.sections = types.Select(t => new MenuPlatoons.Section { type = t, obj = go.transform.Find("Platoon").gameObject }).ToArray();
    } }))
    .Concat(new[]
    {
        new Entry("Platoon", typeof(MenuPlatoon)) { parent = "PlatoonMenuElements", setup = go =>
        {
            var p = go.GetComponent<MenuPlatoon>();
            p.playerPrefab = ((Component)Prefab(typeof(PlatoonPlayerElement), "PlatoonPlayerElement")).gameObject;
            MemberMenus(p.playerPrefab.GetComponent<PlatoonPlayerElement>());
            var invite = (PlatoonInviteShortRow)Prefab(typeof(PlatoonInviteShortRow), "PlatoonInviteShortRow"); // an invite to the player: no invite button
            Drop(ref invite.inviteButton); Drop(ref invite.Type); // the type is the open tab's: only the profile's rows write it
            p.platoonPrefab = invite.gameObject;
            Drop(ref p.OnlineCountTextMesh); // declared only: nothing writes it
            p.sectionPrefab = ((Component)Prefab(typeof(tk2dTextMesh), "sectionPrefab")).gameObject;
            p.acceptButton.AddComponent<tk2dUIItem>(); p.acceptButton.AddComponent<PlatoonJoinButton>();
            Caption(p.acceptButton.transform, "ACCEPT_BTN");
            p.seperatorPrefab.SetActive(false); // its copy shown by the code
            p.createButton.AddComponent<tk2dUIItem>();
            p.createButton.name = "CreatePlatoonButton";
            var edit = p.editBtn.AddComponent<tk2dUIItem>(); // the commander's rename
            edit.sendMessageTarget = go; edit.SendMessageOnClickMethodName = "OnPlatoonChange";
            Caption(edit, "CHANGE_PLATOON_BUTTON");
            p.SquadName.input.name = "PlatoonNameInput";
            foreach (var t in new Component[] { p.PlayerCountTextMesh, p.SquadNameTextMesh, p.SquadWeeklyPointsTextMesh, p.SquadPointsTextMesh, p.minScoreCup, p.editBtn.transform })
                t.transform.SetParent(p.InPlatoon.transform, false); // the platoon's, shown while in it
            foreach (var t in new Component[] { p.createButton.transform, p.SquadName, p.errormesh }) t.transform.SetParent(p.OutPlatoon.transform, false); // creating one, while in none
            p.createCost.transform.SetParent(p.createButton.transform, false); // the button's price and caption
            p.errormesh.gameObject.AddComponent<MeshRenderer>();
            Engine.Roots.First(r => r.name == "tk2dCamera").tag = "GuiCamera";
        } },
    })
    // the ratings screen (its panels and lists, the Menu's among them, see RatingLists), opened by the main menu's ratings button
    .Concat(new[] { new Entry("RatingsButton", typeof(tk2dUIItem), typeof(MenuNavigateRequest)) { parent = "MainMenu", setup = go =>
    {
        var request = go.GetComponent<MenuNavigateRequest>();
        request.menuName = "RatingsMenu";
        request.requestMenu = null; // found by its name
        OnMainMenu(go);
    } } })
    .Concat(Screen("RatingsMenu", false, new Entry("Ratings", typeof(MenuRating))))
    // last week's best on the main menu (the menus' previews): each view asks for its list while it loads
    .Concat(new[] { ("LastWeekRating", MenuMainLastWeekRating.RatingType.personal), ("LastWeekSquadRating", MenuMainLastWeekRating.RatingType.squad),
        ("LastWeekRegionRating", MenuMainLastWeekRating.RatingType.region), ("LastWeekMercRating", MenuMainLastWeekRating.RatingType.merc) }.Select(v =>
        new Entry(v.Item1 + "Request", typeof(MenuMainLastWeekRating)) { parent = v.Item1, setup = go =>
        {
            var request = go.GetComponent<MenuMainLastWeekRating>();
            request.ratingType = v.Item2;
            Drop(ref request.loadinggo); Drop(ref request.contentgo);
            request.loadinggo = go.transform.parent.Find("loading").gameObject; // the view's
            request.contentgo = go.transform.parent.Find("content").gameObject;
        } }))
    // friends: search by id (in the ratings screen), add and remove on another player's profile (the menus' ProfileMenu)
    .Concat(new[]
    {
        new Entry("SearchFriendsButton", typeof(tk2dUIItem), typeof(SearchFriends)) { parent = "Ratings", setup = go =>
        {
            var search = go.GetComponent<SearchFriends>();
            search.prefab = ((Component)Prefab(typeof(FriendsSearchDialog), "FriendsSearchDialog")).gameObject;
            var dialog = search.prefab.GetComponent<FriendsSearchDialog>();
            dialog.button.name = "SearchButton";
            Caption(dialog.button, "FRIEND_SEARCH_BTN");
            Caption(search, "FRIENDS_SEARCH_BTN");
            dialog.errormesh.gameObject.AddComponent<MeshRenderer>();
        } },
        new Entry("FriendInviteButton", typeof(tk2dUIItem), typeof(FriendInviteButton)) { parent = "ProfileMenuElement", setup = go => Caption(go.transform, "FRIEND_ADD_BTN") },
        new Entry("FriendDeleteButton", typeof(tk2dUIItem), typeof(FriendDeleteButton)) { parent = "ProfileMenuElement", setup = go => Caption(go.transform, "FRIEND_REMOVE_BTN") },
        new Entry("ProfileSquadButton", typeof(tk2dUIItem), typeof(ProfileSquadNavigate)) { parent = "ProfileMenuElement", setup = go => Caption(go.transform, "MENU_MAIN_SQUAD") }, // the player's squad
        // the profile's invites section: the squad invite button, the squad invites the player has, a row a platoon type
        new Entry("Profile_squadInvite") { parent = "ProfileMenuElements", setup = go =>
        {
            var invite = go.transform.parent.GetComponent<ProfileMenuBase>().squadInviteBtn;
            invite.name = "SquadInviteButton";
            invite.AddComponent<tk2dUIItem>(); invite.AddComponent<SquadInviteButton>();
            invite.transform.SetParent(go.transform, false);
            Caption(invite.transform, "SQUAD_INVITE_BTN");
        } },
        new Entry("SquadInvites", typeof(SquadsInviteMenu)) { parent = "Profile_squadInvite", setup = go =>
            go.GetComponent<SquadsInviteMenu>().squadsInvitePrefab = ((Component)Prefab(typeof(SquadInviteShortRow), "SquadInviteShortRow")).gameObject },
        new Entry("PlatoonInvites", typeof(PlatoonInviteShortMenu)) { parent = "Profile_squadInvite", setup = go =>
            go.GetComponent<PlatoonInviteShortMenu>().squadsInvitePrefab = PlatoonInviteRow() },
        // mercenaries: hire the merc whose profile is shown; what the mercs brought while their employer was away; the running contract's
        // block on the main menu
        new Entry("MercHireButton", typeof(tk2dUIItem), typeof(MercHireButton)) { parent = "ProfileMenuElement", setup = go => Caption(go.transform, "MERC_HIRE_BUTTON") },
        new Entry("MercEmployerRewardOfflineChecker", typeof(MercEmployerRewardOfflineChecker)),
        new Entry("MercContractInfo", typeof(MercContractInfo)) { parent = "MainMenu", setup = go =>
        {
            var info = go.GetComponent<MercContractInfo>();
            foreach (Transform part in info.transform.Cast<Transform>().Where(t => t.gameObject != info.block).ToList()) part.SetParent(info.block.transform, false); // the contract's parts, in its block
            info.block.SetActive(false);
            OnMainMenu(go);
        } },
    })
    // the territory war's node map (MenuNavigator's back reads its first element's WarNodesMenu)
    .Concat(Screen("WarNodesMenu", false, new Entry("WarNodesMenuElements", typeof(WarNodesMenu)) { setup = go => NodesLoading(go.GetComponent<WarNodesMenu>()) }))
    // the chat: a tab and a room each (region, squad, alliance; the platoons' rooms behind their own tabs), opened by the main menu's
    // chat button; the new messages' badges on the button (squad and alliance) and on the tabs
    .Concat(new[] { new Entry("ChatButton", typeof(tk2dUIItem), typeof(MenuNavigateRequestChat)) { parent = "MainMenu", setup = go =>
    {
        var request = go.GetComponent<MenuNavigateRequestChat>();
        request.menuName = "ChatMenu";
        request.requestMenu = null; // found by its name
        ChatCount(go.transform, ChatRoomCount.Rooms.all);
        OnMainMenu(go);
    } } })
    .Concat(Screen("ChatMenu", false, new Entry("ChatMenuElements", typeof(ChatMenuElements)) { setup = go =>
        ChatTabs(go, ChatMenuElements.Sections.region, ChatMenuElements.Sections.squad, ChatMenuElements.Sections.alliance, ChatMenuElements.Sections.platoons) }))
    .Concat(new[] { new Entry("Chat_platoons", typeof(ChatMenuElements)) { parent = "ChatMenuElements", setup = go =>
    {
        var c = go.GetComponent<ChatMenuElements>();
        c.platoon = true;
        c.currentSection = ChatMenuElements.Sections.platoon2x2;
        ChatTabs(go, Enumerable.Range(0, 5).Select(i => ChatMenuElements.Sections.platoon2x2 + i).ToArray());
    } } })
    .Concat(Enumerable.Range(0, 8).Select(i => i < 3 ? (ChatMenuElements.Sections)i : ChatMenuElements.Sections.platoon2x2 + i - 3).Select(r =>
        new Entry("Chat_" + r, typeof(ChatElements)) { parent = r < ChatMenuElements.Sections.platoons ? "ChatMenuElements" : "Chat_platoons", setup = go =>
        {
            var c = go.GetComponent<ChatElements>();
            c.currentSection = r;
            c.textMessage.input.name = "ChatInput_" + r;
            c.chatprefab = ((Component)Prefab(typeof(ChatElement), "ChatElement")).gameObject;
            c.cost_message.transform.SetParent(c.sendCashButton.transform, false); // the paid send's price, on its button
            foreach (var (b, word) in new[] { (c.sendButton, "SEND_BTN"), (c.sendCashButton, "SEND_BTN"), (c.unbanButton, "UNBAN_BTN") }) Caption(b, word);
        } }))
    // the map select carousel's platoon war page: a page a platoon type, its register button; its map's play button opens the pairs screen
    .Concat(CompetitionPage("ModePlatoon", SniperArena.BattleMode.Platoon, go =>
    {
        var scroll = go.GetComponent<MenuMapsScroll>();
        scroll.betButton.name = "PlatoonRegisterButton";
        scroll.betButton.AddComponent<tk2dUIItem>();
        Caption(scroll.betButton.transform, "REGISTER_BTN");
    }))
    // the territory war's page: a page a territory, its alliance register button; its map's play button opens the qualification or the nodes
    .Concat(CompetitionPage("ModeWar", SniperArena.BattleMode.SquadWar, go =>
    {
        var scroll = go.GetComponent<MenuMapsScroll>();
        scroll.betMaxButton.name = "AllianceRegisterButton";
        scroll.betMaxButton.AddComponent<tk2dUIItem>();
        Caption(scroll.betMaxButton.transform, "REGISTER_BTN");
    }))
    // the squad tournament's page: its one map, the check-in and fine buttons; its play button opens the tournament's nodes
    .Concat(CompetitionPage("ModeTournament", SniperArena.BattleMode.SquadTournament, go =>
    {
        var scroll = go.GetComponent<MenuMapsScroll>();
        scroll.maps[0].GetComponent<MenuMapElement>().tournamentMatch = true;
        scroll.checkInButton.name = "CheckInButton";
        scroll.checkInButton.AddComponent<tk2dUIItem>();
        scroll.payFineButton.name = "PayFineButton";
        scroll.payFineButton.AddComponent<tk2dUIItem>();
        Caption(scroll.checkInButton.transform, "CHECK_IN_BTN");
        Caption(scroll.payFineButton.transform, "PAY_FINE_BTN");
    }))
    .Concat(Screen("QualifyingRoundMenu", false, new Entry("QualifyingRound", typeof(QualifyingRoundMenu)) { setup = go =>
    {
        var m = go.GetComponent<QualifyingRoundMenu>();
        m.qa_text.gameObject.AddComponent<LocalizationTextMeshWithArgs>();
        foreach (var o in new Component[] { m.teamBlue, m.teamRed, m.scoreBlue, m.scoreRed, m.blueButton, m.redButton, m.blueIcon, m.redIcon })
            o.transform.SetParent(m.PlayerModeView, false); // the player's own pair: shown while he has one
        Fill(Child(m.content.transform, "SquadPairs", typeof(PairsList)).GetComponent<PairsList>(), new List<Component>(), 1); // the pairs of the round
    } }))
    .Concat(Screen("PlatoonQualifyingRoundMenu", false, new Entry("PlatoonQualifyingRound", typeof(PlatoonQualifyingRoundMenu)) { setup = go =>
    {
        var m = go.GetComponent<PlatoonQualifyingRoundMenu>();
        m.qa_text.gameObject.AddComponent<LocalizationTextMeshWithArgs>();
        foreach (var o in new Component[] { m.teamBlue, m.teamRed, m.scoreBlue, m.scoreRed, m.blueButton, m.redButton, m.blueIcon, m.redIcon })
            o.transform.SetParent(m.PlayerModeView, false); // the player's own pair: shown while he has one
        Fill(Child(m.content.transform, "PlatoonPairs", typeof(PlatoonPairsList)).GetComponent<PlatoonPairsList>(), new List<Component>(), 1); // the pairs of the round
    } }));

    /// <summary>The map select carousel's pages of this area (MapSelectMenu's allElements).</summary>
    public static readonly string[] SocialModes = { "ModePlatoon", "ModeWar", "ModeTournament" };

    /// <summary>A competition's page of the map select carousel (a battle mode's page), with what the page holds beyond its maps.</summary>
    static IEnumerable<Entry> CompetitionPage(string name, SniperArena.BattleMode type, Action<GameObject> page) => Mode(name, type).Select(e =>
    {
        var setup = e.setup;
        if (e.name == name + "Maps") e.setup = go =>
        {
            setup(go);
            var map = go.GetComponent<MenuMapsScroll>().maps[0].GetComponent<MenuMapElement>();
            if (type != SniperArena.BattleMode.SquadTournament) map.income.transform.SetParent(Child(map.transform, "incomeGroup").transform, false); // the income line, hidden while there is none (no tournament's)
            page(go);
        };
        if (e.name == "PlayButton") e.setup = go => go.name = name + "PlayButton"; // after its map found it
        return e;
    });

    /// <summary>The ratings screen (MenuRating): a carousel of five panels (MenuRatingPersonalControl), each its lists behind its buttons, the
    /// Menu's lists among them; the personal panel in the middle (the mercs' on its left), its league list open (a list asks for its area when shown).</summary>
    static void RatingLists(Menu menu)
    {
        var ratings = Engine.Roots.First(r => r.name == "MenuRoot").transform.Find("RatingsMenu/Ratings").GetComponent<MenuRating>();
        ratings.switchSpeed = 1;
        foreach (var (b, name) in new[] { (ratings.switchBtns.leftBtn, "LeftBtn"), (ratings.switchBtns.rightBtn, "RightBtn") })
        {
            b.name = name;
            b.gameObject.AddComponent<BoxCollider>();
            Child(b.transform, "arrow", typeof(tk2dSprite));
        }
        MenuRatingPersonalControl Panel(string name, MenuRatingPersonal.Type type)
        {
            var c = Child(ratings.transform, name).AddComponent<MenuRatingPersonalControl>(); // made inside the inactive screen: wakes with its fields set
            c.type = type;
            c.Content = Child(c.transform, "Content");
            c.Content.SetActive(ratings.allElements.Count == 0);
            c.HeaderName = Child(c.transform, "HeaderName", typeof(tk2dTextMesh), typeof(LocalizationTextMesh));
            c.HeaderName.GetComponent<LocalizationTextMesh>().wordIndex = "RATINGS_" + name.ToUpper();
            Child(c.transform, "PreviewFill", typeof(MeshRenderer), typeof(PreviewMenuFill));
            c.releaseColor = Color.white; // a tab's caption while its list is not open
            ratings.allElements.Add(c.gameObject);
            return c;
        }
        T Set<T>(MenuRatingPersonalControl c, string field, T value) { typeof(MenuRatingPersonalControl).GetField(field).SetValue(c, value); return value; }
        tk2dUIItem Button(MenuRatingPersonalControl c, string field, string message = null, bool onContent = true)
        {
            var b = Set(c, field, Child(onContent ? c.Content.transform : c.transform, field, typeof(tk2dUIItem)).GetComponent<tk2dUIItem>());
            if (message != null) { b.sendMessageTarget = c.gameObject; b.SendMessageOnClickMethodName = message; } // the scene's click message
            return b;
        }
        void Look(tk2dUIItem b, string word, bool open = false) // a tab's look: its caption, its fill (shown while its list is not open) and backFill (while it is)
        {
            var look = b.gameObject.AddComponent<MenuRatingButtonLook>();
            look.label = b.GetComponentInChildren<tk2dTextMesh>(true); // the leagues' tab's label, written by the code
            Fill(look, new List<Component>(), 1);
            Drop(ref look.value);
            if (word != null) look.label.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = word;
            look.fill.gameObject.SetActive(!open);
            look.backFill.gameObject.SetActive(open);
        }
        void List(MenuRatingPersonalControl c, string field, MenuRatingPersonal.Areas area, Type row, MenuRatingPersonal l = null, bool open = false, int platoonType = 0)
        {
            if (l == null) Fill(l = Child(c.Content.transform, field).AddComponent<MenuRatingPersonal>(), new List<Component>(), 1);
            Set(c, field, l);
            l.area = area;
            l.platoonType = platoonType;
            l.rowPrefab = RatingRow(row);
            l.scroll.backgroundUIItem.name = "ScrollBox"; // the list's box: a tap on a row lands on it (MenuRating's tests)
            ratings.tests = ratings.tests.Append(l.scroll.backgroundUIItem).ToArray();
            if (area != MenuRatingPersonal.Areas.mercs && l.rowPrefab.GetComponent<RatingPlayerRow>() is RatingPlayerRow r) Drop(ref r.prolongBtn); // the employer's mercs' rows prolong
            if (area != MenuRatingPersonal.Areas.mercs && area != MenuRatingPersonal.Areas.contracts && l.rowPrefab.GetComponent<RatingPlayerRow>() is RatingPlayerRow p)
            { Drop(ref p.costValue); Drop(ref p.progress); Drop(ref p.timeBtn); Drop(ref p.progressBar); p.contracts.gameObject.SetActive(false); } // the contracts' parts (Setup colours `contracts`): a tap on the name opens the profile
            l.transform.SetParent(c.Content.transform, false);
            l.gameObject.SetActive(open);
        }
        var personal = Panel("Personal", MenuRatingPersonal.Type.personal);
        List(personal, "leaguerating", MenuRatingPersonal.Areas.league, typeof(RatingPlayerRow), menu.personalLeague, true);
        List(personal, "weekRating", MenuRatingPersonal.Areas.week, typeof(RatingPlayerRow), menu.personalWeek);
        List(personal, "weekRoyalrating", MenuRatingPersonal.Areas.royale, typeof(RatingPlayerRow), menu.personalRoyal);
        List(personal, "alltimerating", MenuRatingPersonal.Areas.alltime, typeof(RatingPlayerRow));
        List(personal, "regionrating", MenuRatingPersonal.Areas.region, typeof(RatingPlayerRow));
        List(personal, "flagrating", MenuRatingPersonal.Areas.cups, typeof(RatingCupRow)); // the flags' cups
        var cups = personal.flagrating.rowPrefab.GetComponent<RatingCupRow>();
        foreach (var (cup, icon, value) in new[] { (cups.cup1, cups.cup1Icon, cups.cup1Value), (cups.cup2, cups.cup2Icon, cups.cup2Value) })
        {
            icon.transform.SetParent(cup.transform, false); // each cup's icon and count shown with it
            value.transform.SetParent(cup.transform, false);
        }
        foreach (var (b, word) in new[] { ("leaguebtn", "LEAGUE"), ("weekbtn", "WEEK"), ("weekRoyalbtn", "ROYAL"), ("alltimebtn", "ALLTIME"), ("regionbtn", "REGION"), ("flagbtn", "FLAGS") })
            Look(Button(personal, b), "RATINGS_TAB_" + word, b == "leaguebtn");
        // the mercenaries: the status button, the leagues, the employer's mercs (prolonged from their rows), the merc's contracts, the fishing
        var merc = Panel("Mercs", MenuRatingPersonal.Type.personal);
        foreach (var b in new[] { "joinMercBtn", "mercLeagueTabsBtn" }) Child(Button(merc, b, null, false).transform, "label", typeof(tk2dTextMesh)); // their labels read while hidden
        merc.mercLeagueTabs = Child(merc.Content.transform, "Merc_LeagueTabs");
        var leagues = merc.mercLeagueTabs.AddComponent<MercLeagueTabs>();
        leagues.requirements = Enumerable.Range(0, 4).Select(i => Child(leagues.transform, "requirement" + i, typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>()).ToArray();
        List(merc, "weekRating", MenuRatingPersonal.Areas.week, typeof(RatingPlayerRow)); // shown once the status is switched
        List(merc, "weekRoyalrating", MenuRatingPersonal.Areas.mercs, typeof(RatingPlayerRow), menu.mercMyMercs);
        List(merc, "alltimerating", MenuRatingPersonal.Areas.contracts, typeof(RatingPlayerRow), menu.mercMyContracts);
        Look(merc.mercLeagueTabsBtn, null, true);
        foreach (var (b, word) in new[] { ("weekbtn", "WEEK"), ("MyMercsBtn", "MY_MERCS"), ("MyContractsBtn", "MY_CONTRACTS"), ("FishingMercsBtn", "FISHING") }) Look(Button(merc, b), "RATINGS_TAB_" + word);
        merc.previousLeague = Child(merc.Content.transform, "previousLeague");
        merc.previousLeagueName = Child(merc.previousLeague.transform, "previousLeagueName", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
        merc.FishingMercsContent = Child(merc.Content.transform, "MercFishing");
        var fishing = merc.FishingMercsContent.AddComponent<MercFishingMenu>();
        Fill(fishing, new List<Component>(), 1);
        fishing.mercs_league = Enumerable.Range(0, 4).Select(i => Child(fishing.transform, "mercs_league" + i, typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>()).ToArray();
        fishing.free_mercs = Enumerable.Range(0, 4).Select(i => Child(fishing.transform, "free_mercs" + i, typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>()).ToArray();
        foreach (var league in new[] { fishing.league1, fishing.league2, fishing.league3, fishing.league4 })
        {
            league.gameObject.AddComponent<tk2dUIItem>();
            league.checkMark.SetActive(false); // ticked by the code, the first league still open
            Caption(league.transform, "MERC_LEAGUE_" + league.name.Substring(6)); // named by the mercs' tag (Util.GetFullName: the first league M4)
        }
        fishing.my_merc_count_args.wordIndex = "MERC_FISHING_COUNT";
        fishing.title_diff_text.text = "0"; // the bar's start (its value 0): the code writes it as the bar moves
        Caption(fishing.cupOptionTrigger.transform, "MERC_CUP_OPTION");
        var hire = fishing.hireButton;
        hire.name = "FishingHireButton";
        hire.gameObject.AddComponent<BoxCollider>(); hire.gameObject.AddComponent<tk2dSlicedSprite>(); hire.gameObject.AddComponent<GrayButton>(); Fill(hire.gameObject.AddComponent<MenuButtonGlowAnimate>(), new List<Component>(), 1);
        hire.sendMessageTarget = fishing.gameObject; hire.SendMessageOnClickMethodName = "OnHire";
        Caption(hire.transform, "MERC_HIRE_BUTTON");
        fishing.gameObject.SetActive(false);
        var squad = Panel("Squad", MenuRatingPersonal.Type.squad);
        List(squad, "weekRating", MenuRatingPersonal.Areas.squad_week, typeof(RatingSquadRow), menu.squadWeek, true);
        List(squad, "weekRoyalrating", MenuRatingPersonal.Areas.squad_royale, typeof(RatingSquadRow), menu.squadRoyal);
        List(squad, "alltimerating", MenuRatingPersonal.Areas.squad_alltime, typeof(RatingSquadRow));
        List(squad, "TournamentRating", MenuRatingPersonal.Areas.tournament, typeof(RatingSquadRow));
        List(squad, "flagrating", MenuRatingPersonal.Areas.squad_search, typeof(RatingSquadRow)); // find squad: the squads to join
        foreach (var (f, list) in new[] { ("ratingPosition", squad.weekRating), ("ratingReward", squad.weekRating), ("ratingPositionRoyal", squad.weekRoyalrating),
            ("ratingRewardRoyal", squad.weekRoyalrating), ("ratingPositionTournament", squad.TournamentRating), ("ratingRewardTournament", squad.TournamentRating) })
            Set(squad, f, Enumerable.Range(0, 3).Select(i => Child(list.transform, f + i, typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>()).ToArray()); // the places' rewards, in their tab's list
        foreach (var (b, word) in new[] { ("weekbtn", "WEEK"), ("weekRoyalbtn", "ROYAL"), ("alltimebtn", "ALLTIME"), ("TournamentBtn", "TOURNAMENT"), ("flagbtn", "FIND") })
            Look(Button(squad, b), "RATINGS_TAB_" + word, b == "weekbtn");
        var alliance = Panel("Alliances", MenuRatingPersonal.Type.squad);
        List(alliance, "allianceContent", MenuRatingPersonal.Areas.alliance, typeof(RatingSquadRow), null, true);
        Look(Button(alliance, "alliancesBtn", "OnAllianceClick"), "RATINGS_ALLIANCES", true);
        var platoons = Panel("Platoons", MenuRatingPersonal.Type.squad);
        for (int n = 2; n <= 6; n++)
        {
            List(platoons, "platoon" + n + "x" + n + "Content", MenuRatingPersonal.Areas.platoon, typeof(RatingPlatoonRow), null, n == 2, n);
            Look(Button(platoons, "platoon" + n + "x" + n + "Btn", "OnPlatoon" + n + "x" + n + "Click"), "PROFILE_PLATOON_" + n + "X" + n, n == 2);
        }
        ratings.allElements.Remove(squad.gameObject); // the ring, leftwards from the players': mercs, squads (where "find squad" stops), platoons, alliances
        ratings.allElements.Add(squad.gameObject);
        Set(squad, "TournamentTimer", Child(squad.TournamentBtn.transform, "TournamentTimer", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>()); // the seasons' ends
        Set(platoons, "PlatoonTimer", Child(platoons.Content.transform, "PlatoonTimer", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>());
        foreach (var (c, b, field) in new[] { (personal, personal.leaguebtn, "leaguetimer"), (personal, personal.weekbtn, "weektimer"), (personal, personal.weekRoyalbtn, "weekRoyaltimer"),
            (merc, merc.weekbtn, "weektimer"), (squad, squad.weekbtn, "weektimer"), (squad, squad.weekRoyalbtn, "weekRoyaltimer"), (alliance, alliance.alliancesBtn, "alliacetimer") })
            Set(c, field, Child(b.transform, field, typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>()); // the week's end, on its tab
    }

    /// <summary>A rating list's row prefab: its highlight backgrounds are sliced sprites, off (the row switches them on for the player's own); its
    /// points icon off (shown while pressed).</summary>
    static GameObject RatingRow(Type row)
    {
        var c = (Component)Prefab(row, row.Name);
        foreach (var name in new[] { "fill", "BlackBG" })
            if (row.GetField(name)?.GetValue(c) is GameObject g)
            {
                if (g.GetComponent<tk2dSlicedSprite>() == null) g.AddComponent<tk2dSlicedSprite>();
                g.SetActive(false);
            }
        if (c is RatingSquadRow squad) { Drop(ref squad.cup); Drop(ref squad.cupIcon); Drop(ref squad.cupValue); } // nothing reads or writes the squad's and platoon's cup
        if (c is RatingPlatoonRow platoon) { Drop(ref platoon.cup); Drop(ref platoon.cupIcon); Drop(ref platoon.cupValue); Drop(ref platoon.Icon); Drop(ref platoon.Status); } // nor the platoon's icon and status (a Platoon has no emblem nor status word)
        if (c is RatingPlayerRow player) { player.pointsIсon.gameObject.SetActive(false); Caption(player.prolongBtn, "MERC_PROLONG_BUTTON"); Drop(ref player.cost); Drop(ref player.costIcon); Drop(ref player.statusIсon); } // pointsIсon: shown while the contract's progress is held; no code reads or writes the cost and status icon
        return c.gameObject;
    }

    static Dictionary<string, Type[]> SocialPrefabs => new Dictionary<string, Type[]>
    {
        ["SquadPlayerElement"] = new[] { typeof(SquadPlayerElement) },
        ["ChatElement"] = new[] { typeof(ChatElement) },
        ["YesNoDialog"] = new[] { typeof(YesNoDialog), typeof(YesNoDialogParts) }, // its buttons' captions (the squad defection's wait button, the achievement's go)
        ["MenuCreateSquad"] = new[] { typeof(MenuCreateSquad), typeof(CreateSquadDialogParts) },
        ["SquadRequestElement"] = new[] { typeof(SquadRequestElement) },
        ["PlatoonPlayerElement"] = new[] { typeof(PlatoonPlayerElement) },
        ["PlatoonInviteShortRow"] = new[] { typeof(PlatoonInviteShortRow) },
        ["ChangePlatoonDialog"] = new[] { typeof(ChangePlatoonDialog), typeof(NicknameDialogParts) }, // the commander's rename: its header's and button's words
        ["MercHireDialog"] = new[] { typeof(MercHireDialog), typeof(MercHireDialogParts) },
        ["RatingPlayerRow"] = new[] { typeof(RatingPlayerRow) },
        ["RatingSquadRow"] = new[] { typeof(RatingSquadRow) },
        ["RatingCupRow"] = new[] { typeof(RatingCupRow) },
        ["WarNode"] = new[] { typeof(LoadGameNodeButton), typeof(tk2dUIItem), typeof(WarNodeParts) },
        ["PlatoonPairRow"] = new[] { typeof(SquadPairRow) },
        ["SquadPairRow"] = new[] { typeof(SquadPairRow) },
        ["WarConnection"] = new[] { typeof(tk2dSlicedSprite) },
    };

    /// <summary>A chat screen's tabs and rooms, a tab a room (ChatMenuElements.Sections), each but the region's with its new messages' badge.</summary>
    static void ChatTabs(GameObject go, params ChatMenuElements.Sections[] rooms)
    {
        var c = go.GetComponent<ChatMenuElements>();
        c.tabs.buttons = rooms.Select(r =>
        {
            var tab = Child(c.tabs.transform, "ChatTab_" + r, typeof(tk2dUIItem), typeof(ChatMenuTab));
            tab.GetComponent<ChatMenuTab>().section = r;
            if (r != ChatMenuElements.Sections.region) ChatCount(tab.transform, (ChatRoomCount.Rooms)r); // the rooms in the same order
            Caption(tab.transform, r < ChatMenuElements.Sections.platoon2x2 ? "CHAT_TAB_" + r.ToString().ToUpper() : "PROFILE_PLATOON_" + r.ToString().Substring(7).ToUpper());
            return tab.GetComponent<tk2dUIItem>();
        }).ToArray();
        c.sections = rooms.Select(r => new ChatMenuElements.Section { type = r, obj = go.transform.Find("Chat_" + r).gameObject }).ToArray();
    }

    /// <summary>A badge counting a room's new messages (made inside its inactive parent: it wakes knowing its room).</summary>
    static void ChatCount(Transform parent, ChatRoomCount.Rooms room)
    {
        var badge = Child(parent, "ChatCount");
        badge.AddComponent<MeshRenderer>();
        badge.AddComponent<tk2dTextMesh>();
        badge.AddComponent<ChatRoomCount>().roomToCount = room;
    }

    /// <summary>A platoon invite row, its invite button with its caption.</summary>
    static GameObject PlatoonInviteRow()
    {
        var row = (PlatoonInviteShortRow)Prefab(typeof(PlatoonInviteShortRow), "PlatoonInviteShortRow");
        row.inviteButton.name = "PlatoonInviteButton";
        Drop(ref row.Emblem); Drop(ref row.userBadge); Drop(ref row.userFlag); Drop(ref row.userAvatar); Drop(ref row.userName); // the invite's sender: the profile writes only the type and name
        row.inviteButton.AddComponent<tk2dUIItem>();
        Child(row.inviteButton.transform, "label", typeof(tk2dTextMesh));
        return row.gameObject;
    }

    /// <summary>A squad or platoon member row's menus, closed, each with its buttons (promote, demote, dismiss, leave, accept/reject a request).</summary>
    static void MemberMenus(Component e)
    {
        object F(string name) => e.GetType().GetField(name).GetValue(e);
        GameObject Menu(string name) => (GameObject)F(name);
        tk2dUIItem Button(string menu, string name) => Child(Menu(menu).transform, name, typeof(tk2dUIItem)).GetComponent<tk2dUIItem>();
        void Move(string button, string menu) => ((Component)F(button)).transform.SetParent(Menu(menu).transform, false);
        ((Component)F("MenuButton")).gameObject.AddComponent<tk2dSprite>();
        Move("LeaveSquadButton", "MenuLeave");
        Move("DismissButton", "MenuPromoteDismiss");
        Move("InviteButton", "MenuNew");
        Move("RejectButton", "MenuNew");
        e.GetType().GetField("PromoteButtons").SetValue(e, new[] { Button("MenuPromoteDismiss", "PromoteButton"), Button("MenuPromoteDemote", "PromoteButton") });
        e.GetType().GetField("DemoteButton").SetValue(e, new[] { Button("MenuPromoteDemote", "DemoteButton"), Button("MenuDemote", "DemoteButton") });
        var menus = new[] { "MenuLeave", "MenuPromoteDemote", "MenuPromoteDismiss", "MenuDemote", "MenuNew" };
        e.GetType().GetField("MenuCloseButtons").SetValue(e, menus.Select(m => Button(m, "CloseButton")).ToArray());
        foreach (var m in menus.Append("Highlight").Append("LoadingGO")) Menu(m).SetActive(false); // LoadingGO: shown by the code while a change is sent
        foreach (var (b, word) in new[] { ("LeaveSquadButton", "LEAVE_SQUAD"), ("DismissButton", "DISMISS_MEMBER"), ("InviteButton", "ACCEPT_BTN"), ("RejectButton", "REJECT_BTN") }) Caption((Component)F(b), word);
        foreach (var (b, word) in new[] { ("PromoteButtons", "PROMOTE_BTN"), ("DemoteButton", "DEMOTE_BTN") }) foreach (var item in (tk2dUIItem[])F(b)) Caption(item, word);
    }

    /// <summary>What the create-squad dialog holds beyond its references: its create, find and info buttons' localised captions.</summary>
    public class CreateSquadDialogParts : MonoBehaviour
    {
        void Awake()
        {
            var dialog = GetComponent<MenuCreateSquad>();
            Caption(dialog.CreateSquadButton, "CREATE");
            Caption(dialog.FindSquadButton, "FIND_SQUAD_BTN");
            Caption(dialog.infoSquadButton, "INFO_BTN");
        }
    }

    /// <summary>What the merc hire dialog holds beyond its references: its hire button's own name, caption and price, the terms in its content, the cup option's caption.</summary>
    public class MercHireDialogParts : MonoBehaviour
    {
        void Awake()
        {
            var dialog = GetComponent<MercHireDialog>();
            dialog.button.name = "HireButton";
            foreach (var part in new Component[] { dialog.buttonText, dialog.costText }) part.transform.SetParent(dialog.button.transform, false); // the button's caption and price
            foreach (var part in new Component[] { dialog.pointsText, dialog.commissionText, dialog.cupOptionTrigger }) part.transform.SetParent(dialog.contentGO.transform, false); // the hire's terms: hidden while it is closed
            dialog.noSquadText.gameObject.SetActive(false); // shown by the code when the cup option is taken without a squad
            Caption(dialog.cupOptionTrigger.transform, "MERC_CUP_OPTION");
        }
    }

    /// <summary>What the war node prefab holds beyond its references: its cooldown icon, hidden until a node cools down; its play icon, hidden until the code opens the node (the qualification's nodes past its rooms stay locked).</summary>
    public class WarNodeParts : MonoBehaviour
    {
        void Awake() { var n = GetComponent<LoadGameNodeButton>(); n.iconCooldown.gameObject.SetActive(false); n.iconPlay.gameObject.SetActive(false); }
    }

    /// <summary>An object of the main menu screen: shown and hidden with it.</summary>
    static void OnMainMenu(GameObject go)
    {
        var main = go.transform.parent.GetComponent<MenuElements>();
        main.elements = main.elements.Concat(new[] { go.transform }).ToArray();
    }

    /// <summary>Removes a blank the scene would not have there (a reference the scene leaves empty).</summary>
    static void Drop<T>(ref T c) where T : Component
    {
        if (c != null) UnityEngine.Object.DestroyImmediate(c.gameObject);
        c = null;
    }

    static void Drop(ref GameObject go)
    {
        UnityEngine.Object.DestroyImmediate(go);
        go = null;
    }

    /// <summary>A drop-down list's option buttons, each with its text.</summary>
    static tk2dUIItem[] Options(GameObject owner, string name, int n, out tk2dTextMesh[] texts)
    {
        var items = Enumerable.Range(0, n).Select(i => Child(owner.transform, name + i, typeof(tk2dUIItem))).ToArray();
        texts = items.Select(i => Child(i.transform, "text", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>()).ToArray();
        return items.Select(i => i.GetComponent<tk2dUIItem>()).ToArray();
    }
}
