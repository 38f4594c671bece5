// The smart kit's buttons in the upgrade screen: the state of the upgraded item set in menuArmory
public class MenuArmoryButtons2 : MenuArmoryButtons
{
    public void PrepareWeapon()
    {
        Weapon w = menuArmory.GetCurrentWeapon();
        Prepare(w.purchasingOptions, w.rankpoints_required, w.cup_required);
    }

    public void PrepareHelmet()
    {
        Helmet h = menuArmory.GetCurrentHelmet();
        Prepare(h.purchasingOptions, h.rankpoints_required, h.cup_required);
    }

    /// <summary>
    /// Chooses by order. An item that is owned and delivered shows installed or install, depending
    /// on whether it is active. Owned only shows delivery. Too few rank points shows required, with
    /// the cup if one is missing. A missing cup alone shows requiredCup, and anything else shows
    /// upgrade.
    /// </summary>
    private void Prepare(PurchasingOptions po, long rankpoints, int cup)
    {
        // A cup is needed only when one is set and the player has none of it.
        bool needCup = cup > 0 && SAUser.cups[cup] == 0;
        if (po.owned && po.delivered)
            ShowButton(po.active ? installed : install, 0);
        else if (po.owned)
            ShowButton(delivery, 0);
        else if (Rankpoints.Value < rankpoints)
            ShowButton(needCup ? requiredCupRank : required, rankpoints, cup);
        else if (needCup)
            ShowButton(requiredCup, 0, cup);
        else
            ShowButton(upgrade, 0);
    }
}
