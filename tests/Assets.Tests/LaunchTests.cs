using System.Linq;
using UnityEngine;
using Xunit;

public class LaunchTests
{
    // A word as the code shows it, in the current language: the game's word list is loaded at the start, before login.
    static string Word(string index)
    {
        var word = Localization.GetTranslationForWordIndex(index);
        Assert.NotEqual(index, word);
        return word;
    }
    static WarningDialog Dialog() { return DialogCamera.Instance?.centerPosition.GetComponentInChildren<WarningDialog>(); }

    [Fact]
    public void TheWarningDialogRetriesUntilTheServerIsThereAndLetsItIn()
    {
        using var run = new Run(toMenu: false);
        run.Do("server off");
        run.WaitFor(() => run.Show().Contains("message  \"" + Word("CONNECTION_PROBLEM_MESSAGE") + "\""));
        Assert.Contains("header  \"" + Word("CONNECTION_PROBLEM_HEADER") + "\"", run.Show());
        Assert.Contains("button\n        buttonLabel  \"" + Word("CONNECTION_LOST_BTN") + "\"", run.Show()); // hidden with its button while reconnecting
        Assert.DoesNotContain("spiner", run.Show()); // shown only while reconnecting
        Assert.Contains("loadingLabel  \"" + Word("LOADING") + "\"", run.Show());

        var first = Dialog();
        run.Do("click button"); // too early: nobody is there yet
        run.WaitFor(() => Dialog() != null && Dialog() != first);
        Assert.Contains("message  \"" + Word("CONNECTION_PROBLEM_MESSAGE") + "\"", run.Show());

        run.Do("server on");
        run.Do("server error 7");
        run.Do("click button");
        run.WaitFor(() => run.Show().Contains("message  \"" + Word("SERVER_FULL_MESSAGE") + "\""));
        Assert.Contains("header  \"" + Word("LOGIN_PROBLEM_HEADER") + "\"", run.Show());

        run.Do("server error 0");
        run.Do("click button");
        run.WaitFor(() => run.Show().Contains("nickMesh  \"HAWKEYE\"")); // the menu has started
        Assert.Equal("Menu", Engine.SceneName);
        Assert.Null(Dialog());
    }

    [Theory]
    [InlineData(7, "LOGIN_PROBLEM_HEADER", "SERVER_FULL_MESSAGE", "CONNECTION_LOST_BTN")]
    [InlineData(10, "CONNECTION_CLIENT_UPDATE_HEADER", "CONNECTION_CLIENT_UPDATE_MESSAGE", "CONNECTION_CLIENT_UPDATE_BTN")]
    [InlineData(3, "LOGIN_PROBLEM_HEADER", "LOGIN_PROBLEM_MESSAGE", "CONNECTION_LOST_BTN")]
    public void ALoginErrorIsToldByItsCode(int code, string header, string message, string button)
    {
        using var run = new Run(toMenu: false);
        run.Do("server error " + code);
        run.WaitFor(() => run.Show().Contains("message  \"" + Word(message) + "\""));
        var screen = run.Show();
        Assert.Contains("header  \"" + Word(header) + "\"", screen);
        Assert.Contains("buttonLabel  \"" + Word(button) + "\"", screen);
    }

    [Fact]
    public void BeforeLoginTheWarningIsInTheLanguageSavedLastTime()
    {
        using var run = new Run(toMenu: false, beforeStart: p =>
        {
            PlayerPrefs.Reload();
            PlayerPrefs.SetString("language_str", "ru");
            PlayerPrefs.Save();
        });
        run.Do("server off");
        run.WaitFor(() => run.Show().Contains("header  \"Проблема соединения\""));
    }

    [Fact]
    public void AnUpdateNeededButtonOpensTheStoreInsteadOfRetrying()
    {
        using var run = new Run(toMenu: false);
        run.Do("server error 10");
        run.WaitFor(() => run.Show().Contains("message  \"" + Word("CONNECTION_CLIENT_UPDATE_MESSAGE") + "\""));
        int logins = run.Player.Services.Game.Requests.Count(r => r.Kind == "login");
        run.Do("click button");
        run.Player.Wait(2);
        Assert.Equal(SniperArena.PLAYMARKETLINK, Application.OpenedUrls.Last());
        Assert.Equal(logins, run.Player.Services.Game.Requests.Count(r => r.Kind == "login"));
        Assert.Equal("Prepare", Engine.SceneName);
    }

    [Fact]
    public void ALostConnectionIsToldInThePlayersLanguageAndTheButtonReconnects()
    {
        using var run = new Run();
        run.Player.Wait(10); // the menu's own check of the connection is past
        run.Do("server off");
        run.WaitFor(() => Dialog() != null);
        Assert.Contains("header  \"Connection lost\"", run.Show());
        run.Do("server on");
        run.Do("click button");
        run.WaitFor(() => Dialog() == null && Engine.SceneName == "Menu");
        Assert.Contains(run.Player.Services.Game.Requests, r => r.Kind == "login");
    }

    [Fact]
    public void PickingTheSecondLanguageRelabelsTheMenuAndSavesIt()
    {
        using var run = new Run();
        run.Do("click OptionsBtn");
        run.Player.Wait(1);
        Assert.Contains("currentName  \"English\"", run.Show());
        Assert.Equal("nothing to click there", run.Do("click Русский")); // the list is closed
        run.Do("click LanguageDrop");
        Assert.Contains("LanguageElement \"Русский\"", run.Show());
        run.Do("click Русский");

        var screen = run.Show();
        Assert.Contains("currentName  \"Русский\"", screen);
        Assert.Contains("LanguageCaption  \"Язык\"", screen);
        Assert.Contains("titleMesh  \"МЛАДШИЙ СЕРЖАНТ\"", screen);
        Assert.Contains("sent savelanguage {\"language\":[\"int\",2]}", run.Sent());
        Assert.Equal("ru", PlayerPrefs.GetString("language_str"));
    }

    [Fact]
    public void TheLoginsLanguageIsTheLanguagesPlaceInTheList()
    {
        using var run = new Run(toMenu: false);
        run.Player.Services.Game.Account.PutInt("language", 1);
        run.WaitFor(() => Engine.SceneName == "Menu");
        run.Player.Wait(0.5f);
        Assert.Equal("ru", Localization.GetCurrentLanguage());
        Assert.Contains("titleMesh  \"МЛАДШИЙ СЕРЖАНТ\"", run.Show());
        Assert.Contains("header  \"Дрон\" PreviewMenuHeader", run.Show());
    }
}
