// The battle's part of the scenes: the map select screen (Menu scene), Matchmaking and the level scenes, and their prefabs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    // the main menu's battle button and the map select carousel: a page a battle mode, each with its scroll of maps
    static IEnumerable<Entry> BattleMenuScreens => new[]
    {
        new Entry("BattleButton", typeof(tk2dUIItem), typeof(MenuNavigateRequest)) { parent = "MainMenuElements", setup = go =>
        {
            var request = go.GetComponent<MenuNavigateRequest>();
            request.requestMenu = null; // found by menuName under MenuRoot
            request.menuName = "MapSelectMenu";
        } },
    }.Concat(Screen("MapSelectMenu", false,
        new Entry("MapSelect", typeof(MapSelectMenu), typeof(MapSelectMenuBottom)) { setup = go =>
        {
            var menu = go.GetComponent<MapSelectMenu>();
            menu.allElements = new[] { "ModeFFA", "ModeTeam", "ModeOpenTeam" }.Concat(SocialModes).Select(m => go.transform.Find(m).gameObject).ToList();
            menu.switchSpeed = 3;
            // the mode arrows (named as MapSelectMenu places them), each an arrow sprite over its collider; up and down scroll the maps
            var arrows = menu.switchBtns;
            arrows.fadeTime = 0.5f;
            foreach (var (b, name) in new[] { (arrows.leftBtn, "LeftBtn"), (arrows.rightBtn, "RightBtn"), (arrows.upBtn, "UpBtn"), (arrows.downBtn, "DownBtn") })
            {
                b.name = name;
                b.gameObject.AddComponent<BoxCollider>();
                Child(b.transform, "arrow", typeof(tk2dSprite));
            }
            // the screen's bottom: each page's MapsMenu shows its parts; the info buttons open the competitions' info screens, the chat its room
            var bottom = go.GetComponent<MapSelectMenuBottom>();
            foreach (var (b, name, info) in new[] { (bottom.infoWarBtn, "InfoWarButton", "InfoWarMenu"), (bottom.infoTournnamentBtn, "InfoTournamentButton", "InfoTournamentMenu"),
                (bottom.infoPlatoonBtn, "InfoPlatoonButton", "PlatoonInfoMenu"), (bottom.chatBtn, "MapSelectChatButton", "ChatMenu") })
            {
                b.name = name;
                b.AddComponent<tk2dUIItem>();
                b.AddComponent<BoxCollider>();
                (info == "ChatMenu" ? b.AddComponent<MenuNavigateRequestChat>() : b.AddComponent<MenuNavigateRequest>()).menuName = info;
            }
            Child(bottom.noTeamDeathmatch.transform, "label", typeof(LocalizationTextMesh)).GetComponent<LocalizationTextMesh>().wordIndex = "MAP_SELECT_NO_SQUAD";
        } },
        // the installed tunings and their battles left, each block with its value and its icon from the file server
        new Entry("MapSelectTunings", typeof(MenuMapSelectWeaponCamo)) { setup = go =>
        {
            var t = go.GetComponent<MenuMapSelectWeaponCamo>();
            foreach (var (block, value, icon) in new (GameObject, tk2dTextMesh, RemoteSpriteRender)[] { (t.weaponCamo, t.weaponCamoValueMesh, t.weaponCamoIcon),
                (t.weaponHandling, t.weaponHandlingValueMesh, t.weaponHandlingIcon), (t.helmetCamo, t.helmetCamoValueMesh, t.helmetCamoIcon), (t.helmetAero, t.helmetAeroValueMesh, t.helmetAeroIcon) })
            {
                value.transform.SetParent(block.transform, false);
                icon.transform.SetParent(block.transform, false);
                icon.gameObject.AddComponent<MeshRenderer>();
            }
        } },
        // the boosters button: the shop on its boosters section
        new Entry("BoostersButton", typeof(tk2dUIItem), typeof(BoxCollider), typeof(MenuNavigateRequestBoosters)) { setup = go =>
        {
            var request = go.GetComponent<MenuNavigateRequestBoosters>();
            request.requestMenu = null; // found by menuName under MenuRoot
            request.menuName = "ShopBaseMenu";
        } })).Concat(Mode("ModeFFA", SniperArena.BattleMode.DeathMatch)).Concat(Mode("ModeTeam", SniperArena.BattleMode.TeamVsTeam))
     .Concat(Mode("ModeOpenTeam", SniperArena.BattleMode.OpenTeamVsOpenTeam))
     .Concat(InfoScreen("InfoWarMenu", typeof(InfoWarMenu))).Concat(InfoScreen("InfoTournamentMenu", typeof(InfoTournamentMenu)))
     .Concat(InfoScreen("PlatoonInfoMenu", typeof(PlatoonInfoMenu), go =>
        {
            var info = go.GetComponent<PlatoonInfoMenu>();
            info.LocalizationPrefix = "INFO_PLATOON_";
            info.headerIndex = "INFO_PLATOON_HEADER";
        }))
     .Concat(Screen("BattleResultsMenu", false, new Entry("BattleResults", typeof(MenuBattleResults), typeof(Animator)) { setup = go =>
        {
            // each count of the results in its own text, counted up by the screen's clip
            var results = go.GetComponent<MenuBattleResults>();
            foreach (var f in typeof(MenuBattleResults).GetFields().Where(f => f.FieldType == typeof(MenuBattleResults.NumberAnimater)))
            {
                var n = (MenuBattleResults.NumberAnimater)f.GetValue(results);
                n.animator = Child(go.transform, f.Name, typeof(tk2dTextMesh), typeof(GUINumberAnimator)).GetComponent<GUINumberAnimator>();
                n.particle = n.animator.gameObject.AddComponent<ParticleSystem>();
            }
            FillNested(go);
            go.AddComponent<BattleResultsClip>();
            foreach (var o in new[] { results.blitzkriegOnState, results.coldbloodOnState, results.bestOnState }) o.gameObject.SetActive(false); // the round's awards: shown when earned
            Caption(results.menuButton, "BATTLE_MENU_BTN");
            // Menu: the button's message, as the scene sets it, goes back under the results (the main menu, or the screens ForceMenuNavigator puts between), as the
            // tutorial takes its press; the screen's own handler only plays a sound, and the back button is off while the results show
            results.menuButton.sendMessageTarget = go.transform.parent.parent.Find("MenuNavigator").gameObject;
            results.menuButton.SendMessageOnClickMethodName = "OnBackBtn";
            Caption(results.facebookButton, "FACEBOOK_SHARE");
        } }).Select(e => { if (e.name == "BattleResultsMenu") e.components = new[] { typeof(MenuElements), typeof(ForceMenuNavigator) }; return e; })) // opened by itself after a battle
     .Concat(new[] { new Entry("BackButton", typeof(tk2dUIItem), typeof(MenuBackButton), typeof(BoxCollider)) { parent = "TopPanel" } });

    /// <summary>The battle results screen's Animator clip: counts each value up over two seconds, then raises the clip's end event.</summary>
    public class BattleResultsClip : MonoBehaviour
    {
        float t;
        bool counted;

        void Update()
        {
            var r = GetComponent<MenuBattleResults>();
            if (r.state != MenuBattleResults.States.animation) return;
            if (counted) { r.OnAnimationEnd(new AnimationEvent()); return; }
            t = Mathf.Min(1, t + Time.deltaTime / 2);
            r.dollarsOffset = r.cryOffset = r.rankpointsOffset = r.rankpointsBottomOffset = r.xpOffset = r.staminaOffset = t;
            r.shootsOffset = r.killsOffset = r.accuaryOffset = r.headshotsOffset = r.deathsOffset = t;
            counted = t >= 1; // the screen shows the full values for a frame before the clip ends
        }
    }

    /// <summary>A competition's info screen: a list of its words laid out as the credits are, from one row to copy.</summary>
    static IEnumerable<Entry> InfoScreen(string name, Type info, Action<GameObject> setup = null) => Screen(name, false,
        new Entry(name.Replace("Menu", ""), info) { setup = go => { MenusCreditsRow(go); setup?.Invoke(go); } });

    // the pages' own parts of the screen's bottom (MapsMenu): the free-for-all's and open teams' daily quests, the competitions' registrations
    static readonly Dictionary<SniperArena.BattleMode, Action<MapsMenu>> bottomParts = new Dictionary<SniperArena.BattleMode, Action<MapsMenu>>
    {
        [SniperArena.BattleMode.DeathMatch] = m => m.dailyQuestsActive = true,
        [SniperArena.BattleMode.OpenTeamVsOpenTeam] = m => m.dailyQuestsActive = true,
        [SniperArena.BattleMode.Platoon] = m => m.platoonActive = true,
        [SniperArena.BattleMode.SquadWar] = m => m.warBidActive = true,
        [SniperArena.BattleMode.SquadTournament] = m => m.checkInActive = true,
    };

    // the parts of the map scroll that each page's mode uses (the daily quest, the competitions' registrations)
    static readonly Dictionary<SniperArena.BattleMode, string[]> pageParts = new Dictionary<SniperArena.BattleMode, string[]>
    {
        [SniperArena.BattleMode.DeathMatch] = new[] { "dailyQuests" },
        [SniperArena.BattleMode.OpenTeamVsOpenTeam] = new[] { "dailyQuests" },
        [SniperArena.BattleMode.TeamVsTeam] = new string[0],
        [SniperArena.BattleMode.Platoon] = new[] { "attack_hold", "bid_squad", "betButton", "warBet", "bidPlayerText", "bidPlayerValue" },
        [SniperArena.BattleMode.SquadWar] = new[] { "attack_hold", "bid_squad", "betMaxButton", "warBet", "warMaxBet", "bidPlayerText", "bidPlayerValue" },
        [SniperArena.BattleMode.SquadTournament] = new[] { "checkInButton", "checkInMessage", "checkInMatchTime", "signUpText", "signUpPlayer", "payFineButton" },
    };

    // the labels that a kind of map card's code writes, beyond every card's own (name, energy, level): a territory's and a platoon's (InitMaps, their
    // ticks), the tournament's (TourneyTick), the plain maps' players and difficulty (the competitions' cards have none: UpdateUI null-checks them);
    // no code writes bid_squad_id, attacker_squad_text nor the cups' labels
    static string[] CardLabels(SniperArena.BattleMode type) => ("nameMesh staminaLabelMesh staminaValueMesh levelLabelMesh levelValueMesh " + (
        type == SniperArena.BattleMode.Platoon || type == SniperArena.BattleMode.SquadWar ? "squadControl squadControlTime income toAttackText timeText"
        : type == SniperArena.BattleMode.SquadTournament ? "endSeasonText endSeasonTime toBattleText toBattleTimer lastEnemyText lastEnemyName lastResultText lastResultValue "
            + "lastScoreText lastScoreValue seasonBattlesText seasonBattlesValue seasonScoreText seasonScoreValue membersOnlineText membersOnlineValue" : "mapDifficulty maxPlayers")).Split(' ');

    // a battle mode's page of the carousel: its title, and its content (shown on the page in the middle): the scroll of maps, made by the code
    // from the one map element it holds, and the page's MapsMenu; the first page's content is the one shown
    static Entry[] Mode(string name, SniperArena.BattleMode type) => new[]
    {
        new Entry(name, typeof(MapSelectMenuElement)) { parent = "MapSelect", setup = go =>
        {
            var page = go.GetComponent<MapSelectMenuElement>();
            UnityEngine.Object.DestroyImmediate(page.HeaderName);
            page.HeaderName = Child(go.transform, "HeaderName", typeof(tk2dTextMesh), typeof(LocalizationTextMesh));
            page.HeaderName.GetComponent<LocalizationTextMesh>().wordIndex = "MAP_SELECT_" + name.Substring(4).ToUpper();
            UnityEngine.Object.DestroyImmediate(page.Content);
            page.Content = go.transform.Find(name + "Content").gameObject;
        } },
        new Entry(name + "Content") { parent = name, inactive = name != "ModeFFA" },
        new Entry(name + "Maps", typeof(tk2dUIItem), typeof(MenuMapsScroll)) { parent = name + "Content", setup = go =>
        {
            var scroll = go.GetComponent<MenuMapsScroll>();
            scroll.type = type;
            scroll.mapsParent = go.transform.Find(name + "MapsParent");
            scroll.firstmapname = name + "Map";
            scroll.maps = new List<Transform> { scroll.mapsParent.Find(scroll.firstmapname) };
            foreach (var f in typeof(MenuMapsScroll).GetFields().Where(f => f.DeclaringType == typeof(MenuMapsScroll) && (f.FieldType == typeof(GameObject) || f.FieldType == typeof(tk2dTextMesh) || f.FieldType == typeof(DailyQuests))
                && !pageParts[type].Contains(f.Name)).ToList()) // the other pages' parts: not on this page
                UnityEngine.Object.DestroyImmediate((UnityEngine.Object)(f.GetValue(scroll) is Component c ? c.gameObject : f.GetValue(scroll)));
            if (scroll.dailyQuests) scroll.dailyQuests.gameObject.SetActive(false); // the day's quest: shown by SetDailyQuests for the map in the middle
        } },
        new Entry(name + "MapsParent") { parent = name + "Maps" },
        new Entry(name + "Map", typeof(MenuMapElement)) { parent = name + "MapsParent", setup = go =>
        {
            var e = go.GetComponent<MenuMapElement>();
            if (type != SniperArena.BattleMode.Platoon && type != SniperArena.BattleMode.SquadWar) // the platoons' and territories' names are written by the code
                e.nameMesh.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = type == SniperArena.BattleMode.SquadTournament ? "TOURNAMENT_SLIDER" : string.Empty;
            e.staminaLabelMesh.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = "MENU_STAMINA_LABEL";
            e.levelLabelMesh.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = "MAP_LEVEL_LABEL";
            var labels = CardLabels(type);
            foreach (var f in typeof(MenuMapElement).GetFields().Where(f => f.FieldType == typeof(tk2dTextMesh) && !labels.Contains(f.Name))) // the other kinds' labels: blank here
            { UnityEngine.Object.DestroyImmediate(((Component)f.GetValue(e)).gameObject); f.SetValue(e, null); }
            if (e.mapDifficulty != null) e.mapDifficulty.gameObject.AddComponent<LocalizationTextMesh>(); // the plain maps' difficulty word
            foreach (var part in new[] { "special_offer", "owner_bonus" }) // a territory's offer and its owners' bonus, each with its text: shown by the territory's tick
            {
                var block = (GameObject)typeof(MenuMapElement).GetField(part, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(e);
                ((Component)typeof(MenuMapElement).GetField(part + "Text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(e)).transform.SetParent(block.transform, false);
                block.SetActive(false);
            }
            UnityEngine.Object.DestroyImmediate(e.playButton.gameObject); // the scene's play button, not a blank child
            e.playButton = go.transform.Find("PlayButton").GetComponent<tk2dUIItem>();
            e.playButton.GetComponent<LoadGameButton>().type = type;
        } },
        new Entry("PlayButton", typeof(tk2dUIItem), typeof(LoadGameButton)) { parent = name + "Map" },
        new Entry(name + "MapsMenu", typeof(MapsMenu)) { parent = name + "Maps", setup = go => { if (bottomParts.TryGetValue(type, out var parts)) parts(go.GetComponent<MapsMenu>()); } },
    };

    static Dictionary<string, Entry[]> BattleScenes => new Dictionary<string, Entry[]>
    {
        ["Matchmaking"] = new[]
        {
            new Entry("tk2dCamera", typeof(tk2dCamera)),
            new Entry("SceneName", typeof(SceneNameControl)),
            new Entry("DialogCamera", typeof(DialogCamera)) { tag = "DialogCamera" },
            new Entry("Matchmaking", typeof(Matchmaking), typeof(MatchmakingTips)) { setup = go =>
            {
                var m = go.GetComponent<Matchmaking>();
                m.gameSoundLoading.contenttype = m.weaponSoundLoading.contenttype = LoadingBundle.ContentTypes.AC;
                m.weaponCamoLoading.contenttype = LoadingBundle.ContentTypes.Tex2D;
                Drop(ref m.stepText); // no code writes it
            } },
        },
        ["Game"] = Level(),
        ["Game2"] = Level(),
        ["Game3"] = Level(),
        ["Game4"] = Level(),
    };

    // a level: the player (camera, looking, scope, gun) at the origin looking north, the HUD, the game's controllers,
    // and spawn points in front of the player
    static Entry[] Level() => Nested(new[]
    {
        new Entry("tk2dCamera", typeof(tk2dCamera), typeof(tk2dUICamera)) { tag = "GuiCamera" },
        new Entry("SceneName") { setup = go => go.AddComponent<SceneNameControl>().sceneName = SniperArena.SceneNames.Game }, // each level is a Game scene
        new Entry("DialogCamera", typeof(DialogCamera)) { tag = "DialogCamera" },
        new Entry("Game", typeof(Game), typeof(GameTimer), typeof(GameEvents)) { setup = go => Drop(ref go.GetComponent<GameTimer>().timerMesh) }, // updates before the gun is ready: Game inits while it loads; the HUD shows the time
        new Entry("HUD", typeof(HudBridge), typeof(tk2dSlicedSprite)) { setup = go => go.GetComponent<HudBridge>().hitMarker.AddComponent<Animator>() },
        new Entry("Scope", typeof(GameScope)) { parent = "HUD" },
        new Entry("ActionButtons", typeof(GameActionButtons)) { parent = "HUD", setup = go =>
        {
            var hide = go.GetComponent<GameActionButtons>().hideButton.gameObject; // the special device (IR vision) button: its charge mask and counter
            var special = hide.AddComponent<SpecialButton>();
            Fill(special, new List<Component>(), 1);
            go.transform.parent.Find("visionCountMesh").SetParent(hide.transform.Find("counter"), false); // the counter's text: the IR's seconds left (HudBridge), flipped and hidden with it
            special.maskmaxvalue = 100;
        } },
        new Entry("Boosters") { parent = "HUD" }, // the boosters' buttons, each named for its type; with none left a tap offers one for crystals
        Booster(SniperArena.BoosterTypes.health), Booster(SniperArena.BoosterTypes.bullet), Booster(SniperArena.BoosterTypes.location),
        new Entry("Statistic", typeof(GameStatisticBattle)) { parent = "HUD", setup = go =>
        {
            // the scoreboard, the end table's replay block and the respawn block: hidden until shown
            var bs = go.GetComponent<GameStatisticBattle>();
            foreach (var o in new[] { bs.statisticMeshes, bs.replayMeshes, bs.respawnblock }) o.SetActive(false);
            foreach (var b in new[] { bs.replayButton, bs.forcerespawnbutton }) b.gameObject.AddComponent<BoxCollider>();
            foreach (var o in new Component[] { bs.replayRotate, bs.energyMeshes.transform }) Fill(o.gameObject.AddComponent<SpritesAlphaControl>(), new List<Component>(), 1);
            Child(bs.replayMeshes.transform, "replayEnergy", typeof(tk2dTextMesh), typeof(StaminaValueToTextMesh)); // the energy a replay takes, beside the vote
            Drop(ref bs.dailyQuests); // the day's quest: Start makes it from Resources (free-for-all)
            // the end table's replay block: the replay's caption (the code writes it only after a restart), button and circle, the vote's timer
            // and energy, the way to the menu and the post
            foreach (var o in new Component[] { bs.replayText, bs.replayButton, bs.replayRotate, bs.votetimerMesh, bs.menuButton, bs.facebookButton, bs.energyMeshes.transform })
                o.transform.SetParent(bs.replayMeshes.transform, false);
            bs.replayText.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = "REPLAY_BTN";
            bs.energyMeshes.SetActive(false); // shown by the player's own vote
            bs.votetimer = ServerData.VOTE_TIME; // the first round's vote (a restart's is set by Game)
            foreach (var o in new Component[] { bs.respawntimerMesh, bs.forcerespawnbutton, bs.forcerespawnbuttonUnactive }) o.transform.SetParent(bs.respawnblock.transform, false); // the respawn's timer and its paid respawn, each with its price
            bs.respawnCostMesh.transform.SetParent(bs.forcerespawnbutton.transform, false);
            bs.respawnUnactiveCostMesh.transform.SetParent(bs.forcerespawnbuttonUnactive.transform, false);
            bs.statisticmask.gameObject.SetActive(false); // the end table's mask: shown as the table opens
            Caption(bs.menuButton, "BATTLE_MENU_BTN");
            Caption(bs.facebookButton, "FACEBOOK_SHARE");
            foreach (var b in new[] { bs.forcerespawnbutton, bs.forcerespawnbuttonUnactive }) Caption(b, "RESPAWN_NOW_BTN");
        } },
        new Entry("NetworkIndicator", typeof(GameNetworkIndicator)) { parent = "HUD" }, // the bad connection icon: shown while the game timer's ticks have stopped
        new Entry("WarNodeButton", typeof(tk2dUIItem), typeof(BoxCollider), typeof(InGameWarNodeButton)) { parent = "HUD", setup = WarNodeButton }, // relocation in war and tournament battles
        new Entry("BattleLog", typeof(GameBattleLog)) { parent = "HUD", setup = go =>
        {
            var bonus = go.GetComponent<GameBattleLog>().bonusElementPrefab.GetComponent<GamebattleLogBonusElement>(); // a bonus line: Setup translates the word it holds and shows the bonus's icon
            bonus.actionText.text = "GAME_MESSAGE_BONUS";
            (bonus.dollarName, bonus.cryName, bonus.staminaName, bonus.healthName, bonus.batteryName, bonus.adrenalineName, bonus.bulletName, bonus.assistantName, bonus.pumpkinName) =
                ("bonus_dollar", "bonus_crystal", "bonus_stamina", "bonus_health", "bonus_battery", "bonus_adrenaline", "bonus_bullet", "bonus_assistant", "bonus_pumpkin");
        } },
        new Entry("Chat", typeof(Chat)) { parent = "HUD", setup = go =>
        {
            var controls = go.GetComponent<Chat>().controls;
            controls.chatwords.SetActive(false); // the quick chat's words: shown by its button
            (controls.upcolor, controls.downcolor) = (Color.gray, Color.white); // its background: darker while pressed (OnDown sets upcolor), back to white as it starts once let go
        } },
        new Entry("BlackScreen", typeof(BlackScreen)) { parent = "HUD" },
        new Entry("SerialMessages", typeof(SerialMessages)) { parent = "HUD" },
        new Entry("DirectionMarker", typeof(HitDirectionMarker)) { parent = "HUD" },
        new Entry("TPARSwitch", typeof(tk2dUIItem), typeof(BoxCollider), typeof(GameTPARSwitch)) { parent = "HUD", setup = go => // the smart rifle's auto-fire switch
        {
            var s = go.GetComponent<GameTPARSwitch>();
            s.scope.transform.SetParent(s.onState.transform, false); // its icon: tinted by its state, off with it for a plain rifle
            Drop(ref s.timeState); Drop(ref s.costMesh); Drop(ref s.valueMesh); Drop(ref s.timeValueMesh); // a booster's parts the code never reads
        } },
        new Entry("PumpkinBonus", typeof(MapBonusPumpkinBtn)) { parent = "HUD", setup = go => // the player's pumpkin bonus and its time left: shown with it while the pumpkin lasts
        {
            var pumpkin = go.GetComponent<MapBonusPumpkinBtn>();
            pumpkin.timer.transform.SetParent(pumpkin.button.transform, false);
            pumpkin.button.SetActive(false);
        } },
        new Entry("Player", typeof(GameLooking), typeof(GameScopeControl), typeof(GameShoot), typeof(GameDamage), typeof(WeaponsSetupForGame),
            typeof(GameSpecialDevice), typeof(GameEnemyFinder), typeof(GameScopeControl.ZoomTouchControl)) { tag = "Player", setup = go =>
        {
            go.transform.position = new Vector3(0, 1.7f, 0);
            var look = go.GetComponent<GameLooking>();
            look.sensitivity = Vector2.one;
            look.smoothMoving = new Vector3(1, 1, 1);
            look.limitAngles.min = new Vector3(-80, -30, -10);
            look.limitAngles.max = new Vector3(80, 30, 10);
            var scope = go.GetComponent<GameScopeControl>();
            scope.mainCamera.transform.localPosition = Vector3.zero;
            scope.mainCamera.gameObject.AddComponent<FlareLayer>();
            var finder = go.GetComponent<GameEnemyFinder>();
            finder.mainCamera = scope.mainCamera;
            var damage = go.GetComponent<GameDamage>(); // the eyes and the gun camera fall when the player dies: held still until then
            foreach (var o in new[] { damage.playerEyes, damage.gunCamera }) { o.AddComponent<Rigidbody>().isKinematic = true; o.AddComponent<BoxCollider>(); }
            damage.playerEyes.AddComponent<Blur>().enabled = false;
            damage.heenComp.health = 1; // the health bar: full, yellow below 75%, orange below half, red below a quarter
            (damage.heenComp.middlecolor, damage.heenComp.lowcolor, damage.heenComp.diecolor) = (Color.yellow, new Color(1, 0.5f, 0), Color.red);
            if (finder.lookAtEnemy != null) UnityEngine.Object.DestroyImmediate(finder.lookAtEnemy.gameObject); // looks at no one yet
            Drop(ref go.GetComponent<GameShoot>().bulletCountMesh); Drop(ref go.GetComponent<GameSpecialDevice>().counterMesh); // never written: the HUD shows the bullets and the IR's count
            var noise = go.GetComponent<GameSpecialDevice>().noiseEffect; // the IR vision's screen effect sits under the GUI camera, off until switched on
            noise.transform.SetParent(Engine.Roots.First(r => r.name == "tk2dCamera" && Engine.InScene(r)).transform, false);
            noise.gameObject.SetActive(false);
            Bullet(go.GetComponent<GameShoot>().bulletPrefab);
        } },
        new Entry("Weapon", typeof(WeaponAnimationControl), typeof(Storage)) { parent = "Player", setup = go =>
        {
            var rifles = go.GetComponent<Storage>().RiflesArray;
            foreach (var name in new[] { "L42Enfield", "M21", "PSG1", "TRAC300" })
                rifles.Add(new Rifle { name = name, shootDelay = 1000, reloadDelay = 2500, zoomDelay = 500, ammoCount = 5 });
        } },
        new Entry("GhostSniper", typeof(GhostSniper)) { tag = "GhostSniper", setup = go => Bullet(go.GetComponent<GhostSniper>().bulletPrefab) },
        new Entry("SpawnPoints", typeof(GameSpawnPoints)) { setup = go => Bullet(go.GetComponent<GameSpawnPoints>().enemyPrefab.GetComponent<GameEnemy>().bulletPrefab) },
        SpawnPoint(1, 0, 60), SpawnPoint(2, 24, 60), SpawnPoint(3, -30, 80),
        new Entry("BonusSpawner", typeof(MapBonusSpawner)) { setup = go => typeof(MapBonusSpawner).GetField("m_BonusPrefabs", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(go.GetComponent<MapBonusSpawner>(), Enum.GetValues(typeof(MapBonus.MapBonusType)).Cast<MapBonus.MapBonusType>().Where(t => t != MapBonus.MapBonusType.Dollars02).Select(BonusPrefab).ToArray()) },
        BonusPoint(1, -22), BonusPoint(2, -33),
        new Entry("SantaDeer", typeof(MapSantaDeer), typeof(BoxCollider)) { setup = go => go.transform.position = AtEyeHeight(-44) }, // a decoration that falls when shot
        MenusBattleTutorial(), // the first battle's tutorial (Scenes.Menus.cs)
    });

    /// <summary>The relocation button (InGameWarNodeButton): its content (allowed and not allowed marks) shown when the code allows it; its tap
    /// opens the node map (the menu prefab: a MenuElements whose hidden element is WarNodesMenu) under the top menu's back button.</summary>
    static void WarNodeButton(GameObject go)
    {
        var button = go.GetComponent<InGameWarNodeButton>();
        go.GetComponent<tk2dUIItem>().sendMessageTarget = go;
        go.GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = "OnClick";
        foreach (var mark in new[] { button.on, button.off }) mark.transform.SetParent(button.content.transform, false);
        button.content.SetActive(false);
        UnityEngine.Object.DestroyImmediate(button.menu); // the scene's prefabs, not blank children
        UnityEngine.Object.DestroyImmediate(button.top_menu);
        button.top_menu = Engine.Prefab("WarTopMenu");
        button.top_menu.AddComponent<tk2dSlicedSprite>();
        Child(button.top_menu.transform, "backBtn", typeof(tk2dUIItem), typeof(BoxCollider), typeof(MenuBackButton));
        button.menu = Engine.Prefab("WarNodesMenu");
        var elements = button.menu.AddComponent<MenuElements>();
        button.menu.AddComponent<MenuElementsDisable>();
        var nodes = Child(button.menu.transform, "WarNodesMenuElements");
        nodes.SetActive(false); // shown by MenuElementsDisable once the button has set its territory
        var map = nodes.AddComponent<WarNodesMenu>();
        Fill(map, new List<Component>(), 1);
        NodesLoading(map);
        Drop(ref map.menuStamina); // looked up in the scene
        elements.elements = new[] { nodes.transform };
    }

    /// <summary>A node map's loading block: off (shown while a node attack is asked), its spinner inside it.</summary>
    static void NodesLoading(WarNodesMenu map)
    {
        map.spiner.SetParent(map.loadinggo.transform, false);
        map.loadinggo.SetActive(false);
    }

    // a place 30 m away at eye height, this many degrees to the right of where the player looks at the start
    static Vector3 AtEyeHeight(float angle) => Quaternion.Euler(0, angle, 0) * new Vector3(0, 1.7f, 30);

    // the map bonuses' places; and a bonus of each type, shot as a 1 m box
    static Entry BonusPoint(int id, float angle) => new Entry("BonusPoint" + id, typeof(MapBonusSpawnPoint)) { parent = "BonusSpawner", setup = go =>
    {
        go.transform.position = AtEyeHeight(angle);
        go.GetComponent<MapBonusSpawnPoint>().m_ID = id;
    } };

    static MapBonus BonusPrefab(MapBonus.MapBonusType type)
    {
        var go = Engine.Prefab("Bonus_" + type);
        go.tag = "MapBonus";
        go.AddComponent<BoxCollider>();
        var bonus = go.AddComponent<MapBonus>();
        Fill(bonus, new List<Component>(), 1);
        bonus.BonusType = type;
        return bonus;
    }

    static Entry Booster(SniperArena.BoosterTypes type) => new Entry(type.ToString(), typeof(tk2dUIItem), typeof(BoxCollider), typeof(GameBooster), typeof(GameBoosters))
        { parent = "Boosters", setup = go =>
        {
            var boosters = go.GetComponent<GameBoosters>();
            var booster = go.GetComponent<GameBooster>();
            boosters.type = type;
            boosters.confirm.SetActive(false);
            booster.costMesh.transform.SetParent(boosters.buybutton.transform, false); // the offer to buy one: its button with its price
            boosters.buybutton.transform.SetParent(boosters.confirm.transform, false);
            booster.timeValueMesh.transform.SetParent(booster.timeState.transform, false); // the location booster's time left, shown while it works
            booster.timeState.SetActive(false);
        } };

    // the level's objects inside the [Serializable] classes its components and prefabs hold (scope shadows, chat controls...), as blank children
    static Entry[] Nested(Entry[] entries)
    {
        foreach (var e in entries)
        {
            var setup = e.setup;
            e.setup = go => { FillNested(go); setup?.Invoke(go); };
        }
        var first = entries[0].setup;
        entries[0].setup = go =>
        {
            var prefab = Resources.PrefabBuilder;
            Resources.PrefabBuilder = (type, name) =>
            {
                var o = prefab(type, name);
                var g = o as GameObject ?? ((Component)o).gameObject;
                FillNested(g);
                if (g.GetComponent<BS_Row>() is BS_Row row) row.acceptIcon.SetActive(false); // a scoreboard row's replay vote mark: shown when its player votes
                if (g.GetComponent<BS_HeaderSingle>() is BS_HeaderSingle header) // the free-for-all table's title; the winner's block, shown to the winner
                {
                    header.titleMesh.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = "MAP_SELECT_FFA";
                    header.youwinmeshes.SetActive(false);
                    Caption(header.youwinmeshes.transform, "VICTORY_HEADER");
                }
                if (g.GetComponent<BS_HeaderTeam>() is BS_HeaderTeam team) // a team's title in its block, shown while it leads: Leading, at the end Victory
                {
                    team.title.wordIndex = "LEADING_HEADER";
                    team.title.transform.SetParent(team.youwinmeshes.transform, false);
                }
                if (g.GetComponent<GameScope>() is GameScope scope) // the scope's zoomed view: shown when the scope opens, with its zoom arrows, each hidden at its limit of the zoom bar's turn
                {
                    // its body (content: hidden on death and under the scoreboard) holds the free aim, the reload count shown in its place, the bullets, the kill words and the
                    // zoomed view; that holds the crosshair, the zoom's parts, the shadows, the next shot's count and the locked target's block (name, squad, flag, rank, health, revenge)
                    foreach (var part in new Component[] { scope.freeScope.transform, scope.zoomScope.transform, scope.reloadIndicator.transform, scope.bulletCountMesh, scope.serialMessages }) part.transform.SetParent(scope.content.transform, false);
                    foreach (var part in new Component[] { scope.crosshair.transform, scope.enemyObj.transform, scope.enemyHealthObj.transform, scope.nextShootIndicator.transform, scope.zoomValueMesh, scope.zoomBar, scope.zoomButton, scope.scopeShadow.UpLeft, scope.scopeShadow.UpRight, scope.scopeShadow.DownLeft, scope.scopeShadow.DownRight }) part.transform.SetParent(scope.zoomScope.transform, false);
                    foreach (var part in new Component[] { scope.healthProgressBar, scope.revenge.transform, scope.squadnameMesh, scope.nicknameMesh, scope.flag, scope.rankIcon }) part.transform.SetParent(scope.enemyHealthObj.transform, false);
                    scope.reloadText.transform.SetParent(scope.reloadIndicator.transform, false);
                    (scope.reloadParts, scope.nextShootParts) = (Segments(scope.reloadIndicator), Segments(scope.nextShootIndicator)); // each indicator's ring: its segments fade one by one over the reload or the wait
                    foreach (var off in new[] { scope.reloadIndicator, scope.nextShootIndicator, scope.revenge, scope.enemyObj }) off.SetActive(false); // each only switched on: during a reload, after a shot, at the killer, on a lock with the elite sight's red aim
                    scope.zoomScope.SetActive(false);
                    scope.zoomLimits.min = -45;
                    scope.zoomLimits.max = -135;
                    foreach (var min in new[] { true, false })
                        Child(scope.zoomScope.transform, min ? "zoomArrowMin" : "zoomArrowMax", typeof(MeshRenderer), typeof(ZoomArrowController)).GetComponent<ZoomArrowController>().min = min;
                }
                return o;
            };
            tk2dSprite[] Segments(GameObject indicator) => Enumerable.Range(0, 8).Select(i => Child(indicator.transform, "part" + i, typeof(tk2dSprite)).GetComponent<tk2dSprite>()).ToArray();
            first(go);
        };
        return entries;
    }

    static void FillNested(GameObject go)
    {
        foreach (var c in go.GetComponents<MonoBehaviour>())
            foreach (var f in c.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Where(Serialized))
                if (f.GetValue(c) is object o && f.FieldType.IsDefined(typeof(SerializableAttribute), false) && !(o is UnityEngine.Object) && f.FieldType.IsClass)
                    foreach (var g in f.FieldType.GetFields().Where(g => Blankable(g.FieldType) && g.GetValue(o) == null))
                        g.SetValue(o, Blank(g.FieldType, g.Name, go.transform, new List<Component>(), 2));
    }

    // a bullet prefab: its shooter and target are set by each shot
    static void Bullet(GameObject prefab)
    {
        var bullet = prefab.GetComponent<GameBullet>();
        foreach (var blank in new Component[] { bullet.parentScript, bullet.target?.transform }) if (blank != null) UnityEngine.Object.DestroyImmediate(blank.gameObject);
        bullet.parentScript = null;
        bullet.target = null;
    }

    static Entry SpawnPoint(int id, float x, float z) => new Entry("SpawnPoint" + id, typeof(GameSpawnPoint)) { parent = "SpawnPoints", setup = go =>
    {
        go.transform.position = new Vector3(x, 0, z);
        var p = go.GetComponent<GameSpawnPoint>();
        p.id = id;
        p.pose = EnemyAnimationControl.Pose.STAND;
        if (p.enemy != null) UnityEngine.Object.DestroyImmediate(p.enemy.gameObject); // free until the server places someone there
    } };

    static Dictionary<string, Type[]> BattlePrefabs => new Dictionary<string, Type[]>
    {
        ["enemyPrefab"] = new[] { typeof(GameEnemy), typeof(EnemyAnimationControl) },
        ["bulletPrefab"] = new[] { typeof(GameBullet) },
        ["Scope"] = new[] { typeof(GameScope) },
        ["Scope_PSG1"] = new[] { typeof(GameScope) },
        ["BS_Row"] = new[] { typeof(BS_Row) },
        ["BS_Row_Right"] = new[] { typeof(BS_Row) },
        ["BS_HeaderSingle"] = new[] { typeof(BS_HeaderSingle) },
        ["BS_HeaderTeam_2"] = new[] { typeof(BS_HeaderTeam) },
        ["wordobj"] = new[] { typeof(ChatWord), typeof(tk2dUIItem) },
        ["messageobj"] = new[] { typeof(ChatMessage) },
        ["killElementPrefab"] = new[] { typeof(GameBattleLogKillElement) },
        ["bonusElementPrefab"] = new[] { typeof(GamebattleLogBonusElement) },
        ["questElementPrefab"] = new[] { typeof(tk2dTextMesh) },
        ["energyDialogPrefab"] = new[] { typeof(EnergyDialog), typeof(EnergyDialogParts) }, // the end table's: a replay vote with too little energy
    };
}
