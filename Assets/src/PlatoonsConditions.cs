using System;
using System.Linq;
using Sfs2X.Entities.Data;

// What a platoon of a type costs and asks of its members: a rank, one of some weapons, some cups
public class PlatoonsConditions
{
    public int cost;
    public int cost_battle;
    public long rankpoints;
    public int[] weapons;
    public int[] cups;

    public PlatoonsConditions(ISFSObject o)
    {
        cost = o.GetInt("cost");
        cost_battle = o.GetInt("cost_battle");
        rankpoints = o.GetLong("rankpoints");
        // Missing arrays become empty: no weapons means any weapon will do, no cups means none are
        // needed.
        weapons = o.GetIntArray("weapons") ?? new int[0];
        cups = o.GetIntArray("cups") ?? new int[0];
    }

    // player_cups[c - 1]: how many of cup c the player has
    public bool IsRequirementsMet(long player_rankpoints, int[] player_weapons, int[] player_cups)
    {
        // Rank at least rankpoints, any one of the listed weapons, and every listed cup. Cup ids
        // are 1-based, and an id past the end of player_cups counts as not owned; e.g. cups {2}
        // with player_cups {0, 3} is met.
        return player_rankpoints >= rankpoints
            && (weapons.Length == 0 || weapons.Any(w => Array.IndexOf(player_weapons, w) >= 0))
            && cups.All(c => player_cups != null && c <= player_cups.Length && player_cups[c - 1] > 0);
    }

    // Met: true. Else tells what is asked and gives false.
    public bool Dialog(string help, long player_rankpoints, int[] player_weapons, int[] player_cups)
    {
        if (IsRequirementsMet(player_rankpoints, player_weapons, player_cups))
            return true;
        string text = help;
        // Each line lists everything that is asked, not only what is missing.
        if (rankpoints > 0)
            text += "\n" + Localization.GetTranslationForWord(Localization.GetWord(Title.GetName(rankpoints)));
        if (weapons.Length > 0)
            text += "\n" + string.Join(", ", weapons.Select(w => Weapons.GetWeaponViaType(w).DefaultName).ToArray());
        if (cups.Length > 0)
            text += "\n" + string.Join(", ", cups.Select(c => Localization.GetTranslationForWordIndex(ProfileStatisticMenu.CupName[c])).ToArray());
        var dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
        dialog.SetMessage(text);
        dialog.Show();
        return false;
    }
}
