/*
 * Checks the program's start scene by scene and what the main menu then shows, by reading the text
 * dump of the screen from Show and the messages the program sent. Run(toMenu: false) returns right
 * after launch, so the Setplatform scene can be timed; the other tests wait for the menu. Click
 * finds its target by object name, by a row number after the name, or by the text a row shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SetplatformHandsOverToPrepareAfterTwoSeconds()
    {
        // Without toMenu the run does not wait for the menu, so the first scene is still on.
        using var run = new Run(toMenu: false);
        Assert.Equal("Setplatform", Engine.SceneName);
        Assert.NotNull(Object.FindObjectOfType<ToolkitPlatform>());
        Assert.Equal("2x", tk2dSystem.CurrentPlatform);
        // 1.9 s keeps Setplatform; 0.2 s more, 2.1 s in all, passes the two-second switch to
        // Prepare.
        run.Player.Wait(1.9f);
        Assert.Equal("Setplatform", Engine.SceneName);
        run.Player.Wait(0.2f);
        Assert.Equal("Prepare", Engine.SceneName);
        // The platform setter is gone along with its scene.
        Assert.Null(Object.FindObjectOfType<ToolkitPlatform>());
    }

    [Fact]
    public void LaunchLogsInAndTheMainMenuShowsTheAccount()
    {
        using var run = new Run();
        var screen = run.Show();
        // The dump puts a mesh's text in quotes after its object's name.
        Assert.Contains("nickMesh  \"HAWKEYE\"", screen);
        Assert.Contains("levelMesh  \"5\"", screen);
        Assert.Contains("Dollars  \"12 500\"", screen);
        Assert.Contains("Crystals  \"40\"", screen);
        Assert.Contains("cell7", screen);
        // (off) marks an object that is inactive.
        Assert.Contains("cell8  (off)", screen);
        Assert.Contains("header  \"Weapon\" PreviewMenuHeader", screen); // the preview blocks' headers
        Assert.Contains("header  \"Helmet\" PreviewMenuHeader", screen);
        Assert.Contains("header  \"Drone\" PreviewMenuHeader", screen);
        Assert.Matches("SquadButton  SquadMenuInitialization\n *caption  \"Squad\"", screen); // the main menu's buttons' captions, no blank left over
        Assert.Matches("TutorialControllermenu  TutorialControllermenu\n\\S", screen); // the finished tutorial shows nothing of its own
        Assert.DoesNotContain("Entering the menu...", screen); // Prepare's progress text, bar and loading bundles went with its scene
        Assert.DoesNotContain("menuSoundLoading", screen);
        Assert.Contains(run.Sent(), s => s.StartsWith("sent check_rewards"));
    }

    [Fact]
    public void ClickReachesEachRowOfAListByItsPlaceOrByTheTextItShows()
    {
        using var run = new Run();
        run.Do("click ShopButton");
        run.Do("click AvatarsTab");
        run.Player.Wait(1);
        // Clears what was sent so far, so only the buys below are counted.
        run.Sent();
        run.Do("click shopprefab(Clone) 2");
        run.Do("click 2 500"); // the second row's price: its row's buy button
        // Both clicks, by row number and by the price text, send the same buy for item 2.
        Assert.Equal(2, run.Sent().Count(s => s == "sent buy_shop_item {\"group\":[\"int\",0],\"id\":[\"int\",2]}"));
        // The list has no third row, so the click finds nothing.
        Assert.Equal("nothing to click there", run.Do("click shopprefab(Clone) 3"));

        run.Do("click backBtn");
        run.Do("click BattleButton");
        run.Do("click Village"); // the second card's name: its play button
        run.WaitFor(() => Engine.SceneName == "Matchmaking");
        // The Village card loads Map03.
        Assert.Equal("Map03", SniperArena.gametoload);
    }
}
