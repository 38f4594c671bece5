// The menu screen to open when the Menu scene loads (set after a battle).
public static class ForcedNavigator
{
    public enum ForcedScreens
    {
        None,
        MenuBattleResults
    }

    /// <summary>
    /// Static, so the value lasts across the scene load.
    /// </summary>
    public static ForcedScreens showscreen = ForcedScreens.None;
}
