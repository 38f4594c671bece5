using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BattleTests
{
    internal const string Me = "4691bd348d1b9f69f7c632448918e8ff"; // the stand-in device's id, the player's name in a battle

    static Run Start() { return new Run(); }

    /// <summary>The last request of this command the client sent, or null.</summary>
    static GameServerStandIn.Request Sent(Run run, string cmd) { return run.Player.Services.Game.Sent.LastOrDefault(r => r.Cmd == cmd); }

    /// <summary>From the main menu through the map select screen: the play button of the map's card in the mode's page (free-for-all).</summary>
    static void PickMap(Run run, string map, SniperArena.BattleMode mode = SniperArena.BattleMode.DeathMatch)
    {
        run.Do("click BattleButton");
        run.Player.Wait(2);
        // The page order is not assumed: this steps right, with 2 s for each slide, until a
        // visible button of the wanted mode shows, and it has no bound if that mode never shows.
        while (!Object.FindObjectsOfType<LoadGameButton>().Any(b => b.type == mode && b.gameObject.activeInHierarchy)) { run.Do("click RightBtn"); run.Player.Wait(2); } // to the mode's page
        var button = Object.FindObjectsOfType<LoadGameButton>().First(b => b.map == map && b.type == mode && b.gameObject.activeInHierarchy);
        Assert.True(button.GetComponent<tk2dUIItem>().Click());
    }

    /// <summary>Matchmaking's downloads, then the server finds no room, creates one and puts the player in it: the level loads.</summary>
    static void ToLevel(Run run, string map, SniperArena.BattleMode mode = SniperArena.BattleMode.DeathMatch)
    {
        PickMap(run, map, mode);
        // Matchmaking's downloads come before findgame, hence the longer 30 s wait.
        run.WaitFor(() => Sent(run, "findgame") != null, 30);
        run.Player.Services.Game.Push("findGameResponse", "{\"success\":[\"bool\",false]}");
        run.WaitFor(() => Sent(run, "creategame") != null);
        run.Player.Services.Game.JoinRoom("game1");
        run.Player.Services.Game.Push("joinedtogame", "{\"success\":[\"bool\",true]}");
        run.WaitFor(() => Engine.SceneName.StartsWith("Game"));
    }

    /// <summary>In the level, the server answers the client's userloadgame: the battle starts.</summary>
    static void ToBattle(Run run, string map, SniperArena.BattleMode mode = SniperArena.BattleMode.DeathMatch)
    {
        ToLevel(run, map, mode);
        run.WaitFor(() => Sent(run, "userloadgame") != null);
        run.Do("push user_team {\"playername\":[\"utf\",\"" + Me + "\"],\"team\":[\"int\",0]}");
        run.Do("push userLoadGameResponse {\"playername\":[\"utf\",\"" + Me + "\"],\"spawnid\":[\"int\",5],\"adddata\":[\"obj\",{\"seekpower\":[\"double\",10.0]}]}");
    }

    static void AddPlayer(Run run, string name, string nick, int flag = 3, int team = 0)
    {
        run.Do("push addstatisticplayer {\"name\":[\"utf\",\"" + name + "\"],\"nick\":[\"utf\",\"" + nick + "\"],\"flag\":[\"int\"," + flag + "],\"kills\":[\"int\",0],\"deaths\":[\"int\",0],\"rankpointscurrent\":[\"int\",0],\"rp\":[\"long\",900],\"weapontype\":[\"int\",7],\"helmettype\":[\"int\",0],\"weaponnamemod\":[\"utf\",\"\"],\"helmetnamemod\":[\"utf\",\"\"],\"team\":[\"int\"," + team + "],\"squad_name\":[\"utf\",\"\"],\"avatar_id\":[\"int\",-1],\"user_id\":[\"int\",77]}");
    }

    /// <summary>The players of a free-for-all battle: the player, then two others placed in front of the player.</summary>
    static void Players(Run run)
    {
        AddPlayer(run, Me, "Hawkeye");
        AddPlayer(run, "bot1", "Viper");
        AddPlayer(run, "bot2", "Ghost", 5); // a flag of the shop's
        run.Do("push onmapplayers {\"players\":[\"arr\",[{\"name\":\"bot1\",\"spawnid\":1,\"camouflage\":[\"double\",0.0],\"lookAt\":\"\",\"health\":[\"double\",100.0]},{\"name\":\"bot2\",\"spawnid\":2,\"camouflage\":[\"double\",0.0],\"lookAt\":\"\",\"health\":[\"double\",100.0]}]]}");
    }

    /// <summary>A scoreboard row on screen: "rankpoints kills deaths" of the row with this nickname.</summary>
    static string Row(string screen, string nick)
    {
        var lines = screen.Split('\n').Select(l => l.Trim()).ToList();
        var at = lines.IndexOf("nicknameMesh  \"" + nick + "\"");
        if (at < 0) return null;
        // Takes the first line after the nickname's that starts with the mesh name and two spaces,
        // and strips the quotes. A row's meshes must follow its nickname in the dump, and First
        // throws if one is absent.
        string Text(string mesh) => lines.Skip(at).First(l => l.StartsWith(mesh + "  ")).Substring(mesh.Length + 2).Trim('"');
        return Text("rankpointsMesh") + " " + Text("killsMesh") + " " + Text("deathsMesh");
    }

    [Fact]
    public void MapSelectStartsTheChosenMapAndTakesItsStamina()
    {
        using var run = Start();
        run.Do("click BattleButton");
        run.Player.Wait(1);
        var screen = run.Show();
        foreach (var map in new[] { "Desert", "Village", "Factory", "Harbor" }) Assert.Contains("nameMesh  \"" + map + "\"", screen);
        Assert.Contains("staminaLabelMesh  \"Energy\"", screen);
        Assert.Contains("HeaderName  \"Free for all\"", screen);
        Assert.Contains("weaponCamoValueMesh  \"12\"", screen); // the installed camo's battles left
        Assert.DoesNotContain("attack_hold", screen); // the competitions' parts stay on their pages
        Assert.DoesNotContain("special_offer", screen); // a territory's offer, shown by its card only
        Assert.DoesNotMatch("squadControl|cupsReq|season", screen); // the territories', the cups' and the tournament's labels: not on a map's card
        run.Do("click RightBtn"); // the team page
        run.Player.Wait(2);
        Assert.Contains("label  \"Join a squad to fight squad battles\"", run.Show());
        // the team page's maps stay locked without a squad: no play button to press there
        Assert.Contains(Object.FindObjectsOfType<MenuMapsScroll>(), m => m.type == SniperArena.BattleMode.TeamVsTeam); // its maps shown
        Assert.All(Object.FindObjectsOfType<LoadGameButton>().Where(b => b.type == SniperArena.BattleMode.TeamVsTeam), b => Assert.False(b.gameObject.activeInHierarchy));
        run.Do("click RightBtn"); // the team battle's page: too few cards for the day's quest, and no blank label for it
        run.Player.Wait(2);
        Assert.Contains("HeaderName  \"Team battle\"", run.Show());
        Assert.DoesNotContain("dailyQuests  DailyQuests", run.Show());
        run.Do("click LeftBtn");
        run.Player.Wait(2);
        run.Do("click LeftBtn"); // back to the free-for-all page
        run.Player.Wait(2);
        Assert.DoesNotContain("Join a squad", run.Show());
        run.Do("click LeftBtn"); // the tournament's page: its card named by its word, with the level it asks
        run.Player.Wait(2);
        Assert.Contains("nameMesh  \"Tournament\"", run.Show());
        Assert.Contains("levelLabelMesh  \"Level\"", run.Show());
        run.Do("click RightBtn");
        run.Player.Wait(2);

        var village = Object.FindObjectsOfType<LoadGameButton>().First(b => b.map == "Map02" && b.type == SniperArena.BattleMode.DeathMatch).GetComponent<tk2dUIItem>();
        village.Click();
        village.Click(); // a second tap while the battle loads costs nothing more
        run.WaitFor(() => Engine.SceneName == "Matchmaking");
        Assert.Equal("Map02", SniperArena.gametoload);
        Assert.Equal((int)SniperArena.BattleMode.DeathMatch, SniperArena.battle_mode);
        // Two taps on the card took the map's stamina only once.
        Assert.Equal(5, (int)Stamina.Value);
    }

    [Fact]
    public void MatchmakingDownloadsTheBattleThenFindsOrCreatesAGameAndLoadsItsLevel()
    {
        using var run = Start();
        PickMap(run, "Map03");
        run.WaitFor(() => Sent(run, "findgame") != null, 30);
        Assert.DoesNotContain("stepText", run.Show()); // no code writes it
        Assert.Equal("findgame {\"map\":[\"int\",2],\"battle_mode\":[\"int\",0],\"a\":[\"utf\",\"d41d8cd98f00b204e9800998ecf8427e\"]}", Sent(run, "findgame").ToString());
        Assert.NotNull(EnemyCharacter.enemy.standPrefab);
        Assert.NotNull(EnemyCharacter.enemy.lyingPrefab);
        Assert.Contains(Weapons.GetActiveWeapon().bundleOptions.gameModel, g => g.tag == "WeaponSkeleton");

        run.Do("push findGameResponse {\"success\":[\"bool\",false]}");
        run.WaitFor(() => Sent(run, "creategame") != null);
        Assert.Equal(2, Sent(run, "creategame").Params.GetInt("map"));
        // The failed join sends a second findgame, and the scene stays Matchmaking meanwhile.
        run.Do("push joinedtogame {\"success\":[\"bool\",false]}"); // not joined: the code looks for a game again
        run.WaitFor(() => run.Player.Services.Game.Sent.Count(r => r.Cmd == "findgame") == 2);
        Assert.Equal("Matchmaking", Engine.SceneName);

        run.Player.Services.Game.JoinRoom("game1");
        run.Do("push joinedtogame {\"success\":[\"bool\",true]}");
        run.WaitFor(() => Engine.SceneName == "Game3");
        run.WaitFor(() => Sent(run, "userloadgame") != null);
        Assert.Equal("game1", Sent(run, "userloadgame").Room);
    }

    [Fact]
    public void AShotNamesTheEnemyAndPartAimedAtAndAMissNoOneAlsoAfterThePinchZoomedScopeAndARespawn()
    {
        using var run = Start();
        run.Do("click OptionsBtn");
        run.Player.Wait(2);
        Assert.Equal("", run.Do("drag SensitivityBar 100")); // the look sensitivity, from the login's 1 to 2.125: a drag turns the view 2.125 times as far
        run.Do("click backBtn");
        run.Player.Wait(2);
        ToBattle(run, "Map01");
        AddPlayer(run, "bot1", "Viper");
        AddPlayer(run, "bot2", "Ghost");
        run.Do("push onmapplayers {\"players\":[\"arr\",[{\"name\":\"bot1\",\"spawnid\":1,\"camouflage\":[\"double\",0.0],\"lookAt\":\"\",\"health\":[\"double\",100.0]},{\"name\":\"bot2\",\"spawnid\":2,\"camouflage\":[\"double\",0.0],\"lookAt\":\"\",\"health\":[\"double\",100.0]}]]}");
        run.Player.Wait(1);
        var enemies = Object.FindObjectsOfType<GameEnemy>();
        Assert.Equal(new[] { "bot1", "bot2" }, enemies.Select(e => e.nameEnemy).OrderBy(n => n));
        // One stand model copy for each of the two enemies.
        Assert.Equal(2, run.Show().Split('\n').Count(l => l.Trim() == "Enemy_Stand(Clone)"));
        Assert.DoesNotMatch("\nEnemy_(Stand|Sit|Lying)\n", run.Show()); // the enemy bundle's model templates stay off: only their copies show
        Assert.DoesNotMatch("(timerMesh|bulletCountMesh|counterMesh)  \"\"", run.Show()); // no blank labels that no code writes: the HUD shows the time and bullets

        // the game timer ticks: the bad connection icon shows once they stop for longer than the limit (2 s), and goes once they come again
        static bool Icon(string screen) => screen.Split('\n').Any(l => l.Trim() == "indicator");
        // The first tick starts the watch. After 1 s there is no icon yet. After 3 s in all the 2
        // s limit has passed, so the icon shows. A new tick clears it within 1.5 s.
        run.Do("push gameTimerTick {\"timer\":[\"int\",170]}");
        run.Player.Wait(1);
        Assert.False(Icon(run.Show()));
        run.Player.Wait(2);
        Assert.True(Icon(run.Show()));
        run.Do("push gameTimerTick {\"timer\":[\"int\",167]}");
        run.Player.Wait(1.5f);
        Assert.False(Icon(run.Show()));

        // bot1 stands straight ahead: shoot without the scope (in the scope the view sways round the crosshair); the bullet flies, then the hit is checked
        run.Player.Wait(2);
        run.Do("click shootButton");
        run.Do("click shootButton"); // the bolt is still cycling: no second shot
        run.Player.Wait(1);
        // Single: the tap during the bolt's cycle sent nothing.
        Assert.Single(run.Player.Services.Game.Sent, r => r.Cmd == "playerfire");
        Assert.Equal("bot1 EnemyHead", Sent(run, "playerfire").Params.GetUtfString("playertarget") + " " + Sent(run, "playerfire").Params.GetUtfString("playerpart"));
        Assert.Equal("bot1", Sent(run, "checkhit").Params.GetUtfString("playertarget"));
        // 58 m / 775 m/s ≈ 0.075 s, so the value is in milliseconds and about 75, with 60 to 90
        // allowed.
        Assert.InRange(Sent(run, "checkhit").Params.GetDouble("bulletmovingtime"), 60, 90); // 58 m at 775 m/s
        // Zero padded to two digits: 10 less the one shot.
        Assert.Contains("bulletCountMesh  \"09\"", run.Show()); // the M21's magazine holds 10

        // in the scope a pinch zooms in and back out; closed, the scope leaves the aim where it was: the same shot hits bot1 again
        run.Do("click scopeButton");
        run.Player.Wait(2);
        Assert.Contains("zoomValueMesh  \"X01\"", run.Show());
        Assert.Contains("zoomArrowMin  ZoomArrowController (off)\n", run.Show()); // at its lowest zoom only the arrow to zoom in shows
        Assert.Contains("zoomArrowMax  ZoomArrowController\n", run.Show());
        // From X01, +400 moved two zoom steps and -200 moved one back, about 200 pixels a step.
        run.Do("pinch 400");
        Assert.Contains("zoomValueMesh  \"X03\"", run.Show());
        Assert.Contains("zoomArrowMin  ZoomArrowController\n", run.Show());
        run.Do("pinch -200");
        Assert.Contains("zoomValueMesh  \"X02\"", run.Show());
        run.Do("click scopeButton");
        run.Player.Wait(1);
        run.Do("click shootButton");
        run.Player.Wait(1);
        Assert.Equal("bot1 EnemyHead", Sent(run, "playerfire").Params.GetUtfString("playertarget") + " " + Sent(run, "playerfire").Params.GetUtfString("playerpart"));

        // bot2 is 22 degrees to the right: look there and a little lower, at its body (150 and 4 pixels at the login's sensitivity)
        run.Player.Wait(1);
        // At the sensitivity of 2.125 the 150 and 4 pixels shrink to 150 / 2.125 ≈ 70.6 → 71 and 4
        // / 2.125 ≈ 1.9 → 2.
        run.Do("drag 71 -2");
        run.Do("click shootButton");
        run.Player.Wait(1);
        Assert.Equal("bot2 EnemyBody", Sent(run, "playerfire").Params.GetUtfString("playertarget") + " " + Sent(run, "playerfire").Params.GetUtfString("playerpart"));
        Assert.Equal("bot2", Sent(run, "checkhit").Params.GetUtfString("playertarget"));

        // further right there is no one: the shot names no one and no hit is checked
        run.Player.Wait(1);
        run.Do("drag 71 0");
        run.Do("click shootButton");
        run.Player.Wait(1);
        Assert.Equal(4, run.Player.Services.Game.Sent.Count(r => r.Cmd == "playerfire"));
        Assert.Equal("", Sent(run, "playerfire").Params.GetUtfString("playertarget"));
        Assert.Equal(3, run.Player.Services.Game.Sent.Count(r => r.Cmd == "checkhit"));

        // Ghost kills the player: the respawn timer runs, then the client asks to respawn; the server's respawn puts the player back, looking ahead
        run.Do("push kill {\"shooter\":[\"utf\",\"bot2\"],\"target\":[\"utf\",\"" + Me + "\"],\"rp\":[\"int\",12],\"shooter_kills\":[\"int\",1],\"target_deaths\":[\"int\",1]}");
        // The respawn timer shows two digits, 01 to 09, while it runs.
        Assert.Matches("respawnblock\\s+respawntimerMesh  \"0[1-9]\"", run.Show());
        Assert.DoesNotContain("zoomBar", run.Show()); // dead, the scope's parts go with its body (and out of the scope the zoom's parts with the zoomed view)
        run.WaitFor(() => Sent(run, "checkrespawn") != null);
        run.Do("push respawn {\"playername\":[\"utf\",\"" + Me + "\"],\"spawnid\":[\"int\",5],\"adddata\":[\"obj\",{}]}");
        Assert.DoesNotContain("respawnblock", run.Show());
        Assert.DoesNotContain("respawntimerMesh", run.Show()); // the timer and the paid respawn's price sit in the respawn block
        Assert.DoesNotContain("respawnCostMesh", run.Show());
        run.Player.Wait(2);
        run.Do("click shootButton");
        run.Player.Wait(1);
        Assert.Equal("bot1", Sent(run, "playerfire").Params.GetUtfString("playertarget"));
    }

    [Fact]
    public void PushedDamageKillsAndStatisticsShowOnTheHealthBarKillFeedAndScoreboardWithQuickChatAndIRVision()
    {
        using var run = Start();
        ToBattle(run, "Map02");
        Players(run);
        var health = Object.FindObjectOfType<GameHealthEnergy>();
        run.Player.Wait(2);
        Assert.Equal(Color.white, health.borderhealth.color); // full from the start, in the bar's own colour

        // Ghost hits the player: the health bar falls to what the server says is left, and turns yellow
        run.Do("push takeDamage {\"shooter\":[\"utf\",\"bot2\"],\"target\":[\"utf\",\"" + Me + "\"],\"health\":[\"double\",55.0],\"s_h\":[\"double\",100.0]}");
        run.Player.Wait(2);
        // 55 of 100 is 0.55 of the bar, with a small margin for the float.
        Assert.InRange(health.normalbar.Value, 0.54f, 0.56f);
        Assert.Equal(Color.yellow, health.borderhealth.color);

        // the player kills Viper: the kill feed names both
        run.Do("push kill {\"shooter\":[\"utf\",\"" + Me + "\"],\"target\":[\"utf\",\"bot1\"],\"rp\":[\"int\",12],\"shooter_kills\":[\"int\",1],\"target_deaths\":[\"int\",1]}");
        var feed = run.Show();
        Assert.Contains("shooterText  \"HAWKEYE\"", feed);
        Assert.Contains("targetText  \"VIPER\"", feed);
        Assert.Contains("\"+12 Kill\"", feed); // the scope's word for the kill's rank points

        // the statistic update: the scoreboard, opened by its button, shows it; a name not in the battle changes nothing
        run.Do("push statisticupdate {\"playersstatistic\":[\"arr\",[{\"playername\":\"" + Me + "\",\"rankpointscurrent\":12,\"kills\":1,\"deaths\":0},{\"playername\":\"bot1\",\"rankpointscurrent\":0,\"kills\":0,\"deaths\":1},{\"playername\":\"left_already\",\"rankpointscurrent\":99,\"kills\":9,\"deaths\":9}]]}");
        Assert.Null(Row(run.Show(), "HAWKEYE")); // hidden until asked for
        run.Do("click showButton");
        var board = run.Show();
        // Rank points pad to three digits, kills and deaths to two.
        Assert.Equal("012 01 00", Row(board, "HAWKEYE"));
        Assert.Equal("000 00 01", Row(board, "VIPER"));
        Assert.Equal("000 00 00", Row(board, "GHOST"));
        Assert.Equal("france", Object.FindObjectsOfType<BS_Row>().First(r => r.nicknameMesh.text == "GHOST").flagSprite.CurrentSprite.name);
        run.Do("click showButton");

        // quick chat: Ghost's word shows in the chat log; the player picks a word from the list and it is sent
        run.Do("push gamechat {\"id\":[\"int\",2],\"playername\":[\"utf\",\"Ghost\"]}");
        Assert.Contains("namemesh  \"GHOST:\"", run.Show());
        run.Do("click sh_btn");
        Assert.Equal(Color.white, Object.FindObjectOfType<Chat>().controls.sh_btnbg.color); // the button's background, let go: as it starts
        Assert.Equal(6, run.Show().Split('\n').Count(l => l.Trim() == "Word  ChatWord"));
        Assert.Contains("mesh  \"HELLO!\"", run.Show()); // the words, translated at login from the list loaded at the start
        Assert.DoesNotContain("GAMECHAT_", run.Show());
        run.Do("click Word");
        run.WaitFor(() => Sent(run, "gamechat") != null, 30); // the request crosses the socket
        Assert.Equal(1, Sent(run, "gamechat").Params.GetInt("wordid"));

        // IR vision: the special device's button switches it on; its effect shows and its working time is reported
        Assert.Matches("hideButton  SpecialButton\n +mask\n +counter\n +visionCountMesh  \"20\"\n", run.Show()); // its counter: the IR's seconds left
        Assert.Contains("TPARSwitch  GameTPARSwitch\n  PumpkinBonus", run.Show()); // the smart rifle's switch: nothing of it with the plain M21
        run.Do("click hideButton");
        run.Player.Wait(4);
        Assert.Contains("noiseEffect  GameSpecialDeviceEffect", run.Show());
        run.WaitFor(() => Sent(run, "ir_work_time") != null, 30);

        // two kills in a row: the second turns in once the first has had its second, and stays its own time
        run.Do("push kill {\"shooter\":[\"utf\",\"bot1\"],\"target\":[\"utf\",\"bot2\"],\"rp\":[\"int\",12],\"shooter_kills\":[\"int\",1],\"target_deaths\":[\"int\",1]}");
        run.Do("push kill {\"shooter\":[\"utf\",\"bot2\"],\"target\":[\"utf\",\"bot1\"],\"rp\":[\"int\",12],\"shooter_kills\":[\"int\",1],\"target_deaths\":[\"int\",2]}");
        // 1.6 s is past the first kill's one second, so the feed now shows the second kill's
        // shooter.
        run.Player.Wait(1.6f);
        Assert.Contains("shooterText  \"GHOST\"", run.Show());
    }

    [Fact]
    public void APlayerOnTheMapBeforeTheStatisticsNameHimIsPassedOverAndThePlayersAfterHimAppear()
    {
        using var run = Start();
        ToBattle(run, "Map01");
        AddPlayer(run, Me, "Hawkeye");
        AddPlayer(run, "bot1", "Viper");
        run.Do("push onmapplayers {\"players\":[\"arr\",[{\"name\":\"bot2\",\"spawnid\":2,\"camouflage\":[\"double\",0.0],\"lookAt\":\"\",\"health\":[\"double\",100.0]},{\"name\":\"bot1\",\"spawnid\":1,\"camouflage\":[\"double\",0.0],\"lookAt\":\"\",\"health\":[\"double\",100.0]}]]}");
        var spawnPoints = Object.FindObjectOfType<Game>().spawnPoints;
        // bot2 is listed first but not in the statistics: it is skipped, and bot1 after it is
        // still placed.
        Assert.Null(spawnPoints.GetEnemyViaName("bot2"));
        Assert.NotNull(spawnPoints.GetEnemyViaName("bot1"));
    }

    [Fact]
    public void ABoosterTapAsksTheServerToUseItAndWithNoneLeftOffersToBuyOneForCrystals()
    {
        using var run = MenusTests.StartWith(a => a.PutInt("battles_counter", 15)); // a new player's: a booster's first tap says what it does
        // Set before the battle, so the bullet tap goes straight to the offer and not to the
        // words.
        PlayerPrefs.SetInt("BOOSTER_BULLET", 1); // the bullet booster's words seen already
        ToBattle(run, "Map01");
        Players(run);
        var health = Object.FindObjectOfType<GameHealthEnergy>();
        run.Do("click health");
        Assert.Contains("header  \"Health booster\"", run.Show());
        run.Do("click okbutton");
        run.Do("push takeDamage {\"shooter\":[\"utf\",\"bot2\"],\"target\":[\"utf\",\"" + Me + "\"],\"health\":[\"double\",40.0],\"s_h\":[\"double\",100.0]}");
        run.Player.Wait(2);
        // 40 of 100 is 0.40 of the bar.
        Assert.InRange(health.normalbar.Value, 0.39f, 0.41f);

        // the player has one health booster: a tap sends its use; a second tap while the server answers sends nothing more
        run.Do("click health");
        run.Do("click health");
        run.WaitFor(() => Sent(run, "use_booster") != null, 30);
        Assert.Single(run.Player.Services.Game.Sent, r => r.Cmd == "use_booster");
        // type 0 is the health booster.
        Assert.Equal("use_booster {\"type\":[\"int\",0],\"permanent\":[\"int\",0]} room=game1", Sent(run, "use_booster").ToString());
        // the server switches it on: none left, and the player is healed
        run.Do("push booster_on {\"name\":[\"utf\",\"" + Me + "\"],\"type\":[\"int\",0],\"amount\":[\"int\",0]}");
        run.Player.Wait(2);
        Assert.True(SAUser.GetBoosterState(SniperArena.BoosterTypes.health));
        Assert.InRange(health.normalbar.Value, 0.99f, 1f);
        var boosters = Object.FindObjectsOfType<GameBoosters>().ToDictionary(b => b.name);
        Assert.Equal("0", boosters["health"].GetComponent<GameBooster>().valueMesh.text);

        // no bullet booster left: the tap offers one for its price in crystals instead of asking the server to use it
        Assert.DoesNotContain("costMesh  \"8\"", run.Show()); // the offer's price, shown with it
        Assert.False(boosters["location"].GetComponent<GameBooster>().timeState.activeInHierarchy); // the location booster's time, shown while it works
        run.Do("click bullet");
        var screen = run.Show();
        Assert.Contains("costMesh  \"8\"", screen);
        Assert.True(boosters["bullet"].confirm.activeSelf);
        Assert.False(boosters["location"].confirm.activeSelf);
        // Still one use_booster: the bullet tap asked the server nothing.
        Assert.Single(run.Player.Services.Game.Sent, r => r.Cmd == "use_booster");
        Assert.True(boosters["bullet"].buybutton.Click());
        run.WaitFor(() => Sent(run, "buy_booster_in_battle") != null, 30);
        Assert.Equal("buy_booster_in_battle {\"group\":[\"int\",3],\"id\":[\"int\",4]} room=game1", Sent(run, "buy_booster_in_battle").ToString());
        Assert.Equal(32, Money.Cry);
        Assert.False(boosters["bullet"].confirm.activeSelf);
    }

    [Fact]
    public void MapBonusesAppearWhereTheServerPutsThemAShotOneIsCheckedAndWhoeverTakesThePumpkinWearsIt()
    {
        using var run = Start();
        ToBattle(run, "Map01");
        Players(run);
        static string Spawn(int type, int place) => "push bonusspawn {\"bonustype\":[\"int\"," + type + "],\"spawnid\":[\"int\"," + place + "],\"reward\":[\"int\",300]}";
        static string Taken(string shooter, int type, int place) => "push bonushit {\"shooter\":[\"utf\",\"" + shooter + "\"],\"bonustype\":[\"int\"," + type + "],\"reward\":[\"int\",300],\"spawnid\":[\"int\"," + place + "]}";
        run.Do(Spawn(1, 1)); // dollars, 22 degrees to the left
        run.Do(Spawn(9, 2)); // the pumpkin, further left
        run.Do(Spawn(3, 7)); // a place this map does not have: nothing appears
        Assert.Equal(new[] { "BonusPoint1/Bonus_Dollars01(Clone)", "BonusPoint2/Bonus_Pumpkin(Clone)" },
            Object.FindObjectsOfType<MapBonus>().Select(b => b.transform.parent.name + "/" + b.name).OrderBy(n => n));

        // the player shoots the dollars: the shot names the bonus's place, and once the bullet is there the hit is checked
        run.Player.Wait(2);
        // At the login's sensitivity of 1, 150 pixels is the same 22 degrees the earlier test
        // reached with 71 pixels at 2.125.
        run.Do("drag -150 0");
        run.Do("click shootButton");
        run.Player.Wait(1);
        Assert.Equal("Bonus 1", Sent(run, "playerfire").Params.GetUtfString("playertarget") + " " + Sent(run, "playerfire").Params.GetUtfString("playerpart"));
        run.WaitFor(() => Sent(run, "bonuscheckhit") != null, 30);
        // A bonus hit goes out as bonuscheckhit, never as checkhit.
        Assert.Equal("bonuscheckhit {\"spawnid\":[\"int\",1],\"shooter\":[\"utf\",\"" + Me + "\"]} room=game1", Sent(run, "bonuscheckhit").ToString());
        Assert.Null(Sent(run, "checkhit"));
        run.Do(Taken(Me, 1, 1));
        var log = run.Show();
        Assert.Contains("valueText  \"300\"", log);
        Assert.Contains("actionText  \"picked up\"", log);
        Assert.DoesNotContain(" timer  ", log); // the pumpkin's time: shown only with its button, while the player wears one
        // Only the pumpkin is left on the map.
        Assert.Single(Object.FindObjectsOfType<MapBonus>());

        // Ghost takes the pumpkin: it leaves its place and Ghost wears it instead of a head
        var ghost = Object.FindObjectsOfType<GameEnemy>().First(e => e.nameEnemy == "bot2");
        run.Do(Taken("bot2", 9, 2));
        run.Player.Wait(1);
        Assert.Empty(Object.FindObjectsOfType<MapBonus>());
        Assert.False(ghost.GetComponentsInChildren<SkinnedMeshRenderer>().Single(r => r.tag == "EnemyMeshHead").enabled);
        Assert.NotNull(ghost.GetComponentInChildren<PumpkinHead>());

        // a pumpkin of the player's own: the IR vision goes off and the pumpkin's time runs on the HUD
        run.Do("click hideButton");
        run.Player.Wait(2);
        run.Do(Taken(Me, 9, 2));
        run.Player.Wait(2);
        var hud = run.Show();
        Assert.DoesNotContain("noiseEffect  GameSpecialDeviceEffect", hud);
        Assert.Matches("timer  \"00:2[78]\"", hud); // 30 s less the 2 or 3 whole seconds begun since the hit

        // the deer further left falls when shot, and the shot names no one
        run.Do("drag -150 0");
        run.Do("click shootButton");
        run.Player.Wait(2);
        // Only the deer among the scene's roots counts, not one that belongs to no scene.
        Assert.False(Engine.Roots.Single(r => r.name == "SantaDeer" && Engine.InScene(r)).activeSelf);
        Assert.Equal("", Sent(run, "playerfire").Params.GetUtfString("playertarget"));
    }

    [Fact]
    public void TheSmartRifleFiresByItselfAtAnEnemyLockedInTheScopeAndTheSmartHelmetSwitchesIROnAtTheStart()
    {
        using var run = Start();
        run.Do("click ArmoryButton"); // the smart rifle (a smart type) bought in the armory, delivered and installed as the server answers
        run.Player.Wait(5);
        run.Do("click M21Smart");
        run.Player.Wait(4);
        run.Do("click upgrade");
        run.WaitFor(() => Sent(run, "buyweapon") != null, 10);
        run.Do("push weaponbuyed {\"weapontype\":13}");
        run.Do("push weapondelivered {\"weapontype\":13,\"camo_type\":0,\"camo_leftuses\":0,\"handling_type\":0,\"handling_leftuses\":0}");
        run.Do("click install");
        run.Do("push weaponinstalled {\"weapontype\":13}");
        run.Do("click backBtn");
        run.Player.Wait(2);

        // the helmet's smart part installed: its settings on the helmet's upgrade screen switch the IR vision on at each start and set the scope's zoom
        run.Do("push helmetpartinstalled {\"helmettype\":[\"int\",0],\"helmetparttype\":[\"int\",4],\"helmetpartstage\":[\"int\",1]}");
        run.Do("click LeftBtn");
        run.Player.Wait(2);
        run.Do("click UpgradeButton");
        run.Player.Wait(4);
        run.Do("click SmartHelmetButton");
        // At stage 1 the second stage's setting has no button.
        Assert.Equal("nothing to click there", run.Do("click auto_location")); // the part's second stage
        run.Do("click auto_ir");
        // Each zoomUp adds one, from x1 to x3, which is sent as scope_zoom 3.
        run.Do("click zoomUp");
        run.Do("click zoomUp");
        Assert.Contains("zoomVal  \"x3\"", run.Show());
        run.Do("click save");
        run.WaitFor(() => Sent(run, "smart_helmet_setup") != null, 10);
        Assert.Equal("smart_helmet_setup {\"adrenaline\":[\"int\",0],\"scope_zoom\":[\"int\",3],\"sh_settings\":[\"int\",1]}", Sent(run, "smart_helmet_setup").ToString());
        run.Do("click backBtn");
        run.Player.Wait(1);

        ToBattle(run, "Map01"); // with its own game bundle (gameweapons/m21smart): no fall back to the first scene
        Players(run);
        run.Player.Wait(2);
        Assert.Contains("noiseEffect  GameSpecialDeviceEffect", run.Show());
        Assert.Contains("TPARSwitch  GameTPARSwitch\n    onState", run.Show()); // the smart rifle's switch

        // switched on: out of the scope nothing is locked; in it, the enemy straight ahead is, and the rifle fires at it
        run.Do("click TPARSwitch");
        Assert.True(SAUser.tpar_switch);
        // No shot while out of the scope, even with the switch on.
        Assert.Null(Sent(run, "playerfire"));
        run.Do("click scopeButton");
        run.WaitFor(() => Sent(run, "playerfire") != null, 5);
        Assert.Contains("zoomValueMesh  \"X03\"", run.Show()); // the helmet's zoom
        Assert.Equal("bot1", Sent(run, "playerfire").Params.GetUtfString("playertarget"));

        // switched off, it waits for the trigger
        run.Do("click TPARSwitch");
        // The count is taken after switching off, so 5 s with no new playerfire shows the rifle
        // waiting.
        var shots = run.Player.Services.Game.Sent.Count(r => r.Cmd == "playerfire");
        run.Player.Wait(5);
        Assert.Equal(shots, run.Player.Services.Game.Sent.Count(r => r.Cmd == "playerfire"));
    }

    [Fact]
    public void TheRoundsEndTableTakesAReplayVoteOrWithTooLittleEnergyOpensTheEnergyDialogAndTheResultsOpenInTheMenu()
    {
        using var run = Start();
        ToBattle(run, "Map01");
        Players(run);
        Assert.DoesNotContain("replayButton", run.Show()); // the replay block waits for the round's end
        foreach (var part in new[] { "votetimerMesh", "menuButton", "facebookButton", "energyMeshes", "statisticmask" }) Assert.DoesNotContain(part, run.Show());
        run.Do("push statisticupdate {\"playersstatistic\":[\"arr\",[{\"playername\":\"" + Me + "\",\"rankpointscurrent\":12,\"kills\":1,\"deaths\":0},{\"playername\":\"bot2\",\"rankpointscurrent\":20,\"kills\":2,\"deaths\":0}]]}");

        // the round ends, Ghost ahead: the final table with its title, the vote timer and the replay's caption, no winner's block
        run.Do("push gameplayend {}");
        run.Player.Wait(2);
        // After the 2 s wait the countdown shows 08 or 09.
        Assert.Matches("votetimerMesh  \"0[89]\"", run.Show()); // the first round's vote counts down from its time
        run.Do("push voteTimerTick {\"timer\":[\"int\",8]}");
        var table = run.Show();
        Assert.Equal("012 01 00", Row(table, "HAWKEYE"));
        Assert.Contains("votetimerMesh  \"08\"", table);
        Assert.Contains("titleMesh  \"Free for all\"", table);
        Assert.DoesNotContain("youwinmeshes", table);
        Assert.Contains("replayText  \"Replay\"", table);
        // Splitting gives two parts only when the quest text appears exactly once.
        Assert.Equal(2, table.Split("Kill 10 enemies").Length); // the day's quest, once
        Assert.Contains("replayEnergy  \"3\" StaminaValueToTextMesh", table); // what a replay of Map01 takes
        Assert.DoesNotContain("acceptIcon", table);
        Assert.Matches("menuButton\\s+caption  \"Menu\"", table);
        Assert.Matches("facebookButton\\s+caption  \"Share\"", table);
        Assert.DoesNotContain("energyMeshes", table); // shown by the player's own vote

        // with too little energy the vote offers the energy dialog instead; waiting closes it
        run.Do("push stamina {\"value\":[\"float\",0.0],\"lastusingtime\":[\"int\"," + Util.GetUTCUnixTimeSecsLikeInt() + "],\"facebooktime\":[\"int\",0]}");
        run.Do("click replayButton");
        Assert.Contains("donateValueText  \"5\"", run.Show());
        Assert.Null(Sent(run, "voteforreplay"));
        run.Do("click waitBtn");
        run.Do("push stamina {\"value\":[\"float\",5.0],\"lastusingtime\":[\"int\"," + Util.GetUTCUnixTimeSecsLikeInt() + "],\"facebooktime\":[\"int\",0]}");
        Assert.DoesNotContain("EnergyDialog", run.Show());

        // the player votes for a replay, once: a second tap on the switched-off button costs nothing more
        var stamina = Stamina.Value;
        run.Do("click replayButton");
        run.Do("click replayButton");
        Assert.Single(run.Player.Services.Game.Sent, r => r.Cmd == "voteforreplay");
        // The second tap took nothing more: exactly one replay cost.
        Assert.Equal(stamina - ServerData.GetStaminaCost("Map01"), Stamina.Value);
        run.Do("push votedforreplay {\"player\":[\"utf\",\"" + Me + "\"],\"cost\":[\"int\",1]}");
        Assert.Contains("energyMeshes", run.Show()); // the player's own vote shows its energy
        run.Do("push votedforreplay {\"player\":[\"utf\",\"bot2\"],\"cost\":[\"int\",1]}");
        // One accept icon for each of the two votes.
        Assert.Equal(2, run.Show().Split('\n').Count(l => l.Trim() == "acceptIcon"));

        // the round is played again and ends; then the server sends the results and ends the game; the menu opens on the results screen
        run.Do("push restartgame {}");
        AddPlayer(run, Me, "Hawkeye");
        // In this round only the player is in the statistics, with 30 rank points, so the player
        // is ahead and the table shows Victory.
        run.Do("push statisticupdate {\"playersstatistic\":[\"arr\",[{\"playername\":\"" + Me + "\",\"rankpointscurrent\":30,\"kills\":3,\"deaths\":0}]]}");
        run.Do("push gameplayend {}");
        run.Player.Wait(2);
        Assert.Matches("youwinmeshes\\s+caption  \"Victory\"", run.Show()); // the player won this one
        run.Do("push gamebattleresults {\"iswin\":[\"bool\",true],\"dollars\":[\"int\",350],\"crystals\":[\"int\",2],\"rankpoints\":[\"int\",12],\"experience\":[\"int\",40],\"stamina\":[\"int\",1],\"shoots\":[\"int\",3],\"kills\":[\"int\",1],\"accuary\":[\"double\",66.7],\"headshoots\":[\"int\",1],\"deaths\":[\"int\",0],\"stamina_val\":[\"double\",4.0],\"lastusingtime\":[\"int\",0],\"popups\":[\"arr\",[]],\"boosters\":[\"int[]\",[0,0,0]]}");
        run.Do("push gameend {}");
        run.WaitFor(() => Engine.SceneName == "Menu");
        run.Player.Wait(3);
        var results = run.Show();
        foreach (var value in new[] { "dollars  \"350\"", "cry  \"2\"", "rankpoints  \"12\"", "xp  \"40\"", "shoots  \"3\"", "kills  \"1\"", "accuary  \"66\"", "headshoots  \"1\"", "deaths  \"0\"" })
            Assert.Contains(value + " GUINumberAnimator", results);
        Assert.DoesNotContain("MainMenuElements", results);
        Assert.DoesNotContain("OnState", results); // no award earned
        Assert.Matches("menuButton\\s+caption  \"Menu\"", results);
        Assert.Equal(MenuBattleResults.States.idle, Object.FindObjectOfType<MenuBattleResults>().state);
        // No scope control is left once the game scene has gone.
        Assert.Null(Object.FindObjectOfType<GameScopeControl>()); // the battle's player ended with its scene
        run.Do("click menuButton");
        run.Player.Wait(3);
        Assert.Contains("MainMenuElements", run.Show()); // Menu leads back to the main menu
    }

    [Fact]
    public void ATeamBattlesTableShowsLeadingOverTheLeadingTeamAndVictoryOverTheWinners()
    {
        using var run = Start();
        ToBattle(run, "Map01", SniperArena.BattleMode.OpenTeamVsOpenTeam);
        AddPlayer(run, Me, "Hawkeye", team: 1);
        AddPlayer(run, "bot1", "Viper", team: 2);
        run.Do("push statisticupdate {\"playersstatistic\":[\"arr\",[{\"playername\":\"" + Me + "\",\"rankpointscurrent\":24,\"kills\":2,\"deaths\":0}]]}");
        run.Do("click showButton");
        Assert.Single(Regex.Matches(run.Show(), "title  \"Leading\"")); // in the blue team's block only
        Assert.Equal("Blue team", Object.FindObjectsOfType<BS_HeaderTeam>().Single(h => h.youwinmeshes.activeSelf).teamName.text);
        run.Do("click showButton");
        run.Do("push gameplayend {}");
        run.Player.Wait(2);
        // After the round's end only the leading team's block reads Victory.
        Assert.Single(Regex.Matches(run.Show(), "title  \"Victory\""));
    }
}
