// Whether something bought still waits for its delivery (one delivery at a time)
public static class Checkers
{
    public static bool IsWeaponsInDelivery()
    {
        // A weapon counts as waiting when it is owned but not yet delivered.
        return Weapons.weapons.Exists(w => w.purchasingOptions.owned && !w.purchasingOptions.delivered);
    }

    public static bool IsWeaponPartsInDelivery()
    {
        // A part counts when GetStageInPartForDelivery returns a stage; one such part on any
        // weapon makes this true.
        return Weapons.weapons.Exists(w => w.parts.Exists(p => p.GetStageInPartForDelivery() != null));
    }

    public static bool IsHelmetsIndelivery()
    {
        return Helmets.helmets.Exists(h => h.purchasingOptions.owned && !h.purchasingOptions.delivered);
    }

    public static bool IsHelmetPartsIndelivery()
    {
        return Helmets.helmets.Exists(h => h.parts.Exists(p => p.GetStageInPartForDelivery() != null));
    }
}
