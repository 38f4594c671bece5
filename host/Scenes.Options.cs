// The options screen's language selector (LanguageSelectController) and its localised caption, and its chat region
// selector (GUISelectorWithScroll), in the options screen's "Options" object (Scenes.Menus.cs); and the screen's
// Facebook button, as the scene wires it.
using System.Collections.Generic;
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
    };

    /// <summary>The options screen's Facebook button signs in: its click message goes to SAFacebook.LogIn.</summary>
    static void FacebookButton(tk2dUIItem button)
    {
        button.name = "FacebookLogin";
        button.sendMessageTarget = SAFacebook.Instance.gameObject;
        button.SendMessageOnClickMethodName = "LogIn";
    }
}
