// The options screen's language selector (LanguageSelectController) and its localised caption, and its chat region
// selector (GUISelectorWithScroll), in the options screen's "Options" object (Scenes.Menus.cs); the player's ID
// (DbIdPrinter) and the look sensitivity slider (SensitivityController, kept by AimUpdater); the screen's Facebook, credits and patch
// notes buttons, as the scene wires them; and the credits screen (CreditsMenu).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    static IEnumerable<Entry> OptionsScreens => new[]
    {
        new Entry("LanguageSelect", typeof(LanguageSelectController)) { parent = "Options", setup = go =>
        {
            var selector = go.GetComponent<LanguageSelectController>();
            selector.dropButton.name = "LanguageDrop"; // the current language, tapped to open the list
            selector.scroll.gameObject.AddComponent<ScrollAnimation>();
            Child(selector.background.transform, "frame", typeof(tk2dSlicedSprite)); // sized with the background
            Child(selector.current.transform, "currentName", typeof(tk2dTextMesh));
            Child(selector.current.transform, "currentFlag", typeof(tk2dSprite));
            FacebookButton(go.transform.parent.GetComponent<OptionsMenu>().fbbutton);
        } },
        new Entry("LanguageCaption", typeof(tk2dTextMesh), typeof(LocalizationTextMesh)) { parent = "LanguageSelect", setup = go =>
            go.GetComponent<LocalizationTextMesh>().wordIndex = "OPTIONS_LANGUAGE" },
        new Entry("ChatRegionSelect", typeof(GUISelectorWithScroll)) { parent = "Options", setup = go =>
        {
            var selector = go.GetComponent<GUISelectorWithScroll>();
            selector.dropButton.name = "ChatRegionDrop"; // the current region, tapped to open the list
            selector.scroll.gameObject.AddComponent<ScrollAnimation>();
            Child(selector.background.transform, "frame", typeof(tk2dSlicedSprite));
            selector.current.AddComponent<tk2dTextMesh>();
        } },
        new Entry("PlayerId", typeof(tk2dTextMesh), typeof(DbIdPrinter)) { parent = "Options", setup = go => OptionsInfoButtons(go.transform.parent.GetComponent<OptionsMenu>()) },
        new Entry("Sensitivity", typeof(SensitivityController), typeof(AimUpdater)) { parent = "Options", setup = go =>
        {
            var bar = go.GetComponent<SensitivityController>().bar;
            bar.name = "SensitivityBar"; // its thumb is dragged along the bar
            bar.scrollBarLength = 400;
        } },
    }
    .Concat(Screen("CreditsMenu", false, new Entry("Credits", typeof(CreditsMenu)) { setup = MenusCreditsRow }));

    /// <summary>The credits button opens the credits screen; the info button the patch notes, a screen made from its prefab
    /// (a MenuElements with its InfoMenu: the header and the list are the elements the navigator shows), over the options' background.</summary>
    static void OptionsInfoButtons(OptionsMenu options)
    {
        options.creditsbutton.gameObject.AddComponent<MenuNavigateRequest>().menuName = "CreditsMenu";
        var notes = options.infobutton.gameObject.AddComponent<WhatsNewMenuNavigateRequest>();
        notes.menu = Engine.Prefab("InfoMenu");
        var screen = notes.menu.AddComponent<MenuElements>();
        var info = notes.menu.AddComponent<InfoMenu>();
        Fill(info, new List<Component>(), 1);
        var content = Engine.Prefab("Content");
        content.transform.SetParent(info.scrollablearea.transform, false);
        info.scrollablearea.contentContainer = content;
        var row = Engine.Prefab("note");
        row.transform.SetParent(content.transform, false);
        Fill(row.AddComponent<CreditsElement>(), new List<Component>(), 2);
        screen.elements = new[] { info.header.transform, info.scrollablearea.transform };
        foreach (var e in screen.elements) e.gameObject.SetActive(false); // shown as the screen opens
        notes.background = options.transform.parent.GetComponent<MenuElements>().background;
        notes.headerIndex = "PATCH_NOTES_HEADER";
    }

    /// <summary>The options screen's Facebook button signs in: its click message goes to SAFacebook.LogIn.</summary>
    static void FacebookButton(tk2dUIItem button)
    {
        button.name = "FacebookLogin";
        button.sendMessageTarget = SAFacebook.Instance.gameObject;
        button.SendMessageOnClickMethodName = "LogIn";
    }
}
