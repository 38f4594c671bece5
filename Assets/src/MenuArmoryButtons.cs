/*
 * Shows one of the armory's state buttons for the item selected in menuArmory and hides the rest.
 * Before showing the button, it fills it from the weapon's or helmet's purchasing options. The
 * upgrade button gets the cost, the delivery button the cost and arrival time, and the required
 * buttons the rank and cup icons or the missing part. CreateDialog makes a message dialog with a
 * header and text.
 */
using UnityEngine;

// The armory's state buttons: one shown at a time, filled for the item in menuArmory
public class MenuArmoryButtons : MonoBehaviour
{
    public MenuArmory menuArmory;
    public MenuArmoryButton upgrade;
    public MenuArmoryButton delivery;
    public MenuArmoryButton install;
    public MenuArmoryButton installed;
    public MenuArmoryButton required;
    public MenuArmoryButton requiredCup;
    public MenuArmoryButton requiredCupRank;
    public MenuArmoryButton requiredMaxPart;

    public MessageGirl01Dialog CreateDialog(string header, string message)
    {
        MessageGirl01Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl01Dialog>();
        dialog.SetHeader(header);
        dialog.SetMessage(message);
        return dialog;
    }

    public void ShowButton(MenuArmoryButton btn, long rankpoints, int cup = 0)
    {
        bool isWeapon = menuArmory.item == SniperArena.Items.weapon;
        // The helmet is used whenever the selected item is not the weapon.
        PurchasingOptions po = isWeapon ? menuArmory.GetCurrentWeapon().purchasingOptions : menuArmory.GetCurrentHelmet().purchasingOptions;
        if (btn == upgrade)
            btn.SetCost(po.cost);
        if (btn == delivery)
        {
            btn.SetCost(po.DeliveryCost);
            // Arrival is the purchase time plus the delivery time.
            btn.deliveryTime = po.purchaseTimeUTC + po.deliveryTime;
        }
        if (btn == required || btn == requiredCupRank)
            btn.SetRequiredIcon(rankpoints);
        if (btn == requiredCup || btn == requiredCupRank)
            btn.SetRequiredCupIcon(cup);
        if (btn == requiredMaxPart && isWeapon)
            btn.SetRequiredMaxPart(menuArmory.GetCurrentWeapon());
        // Null slots are skipped, so a screen may leave some of these buttons unset.
        foreach (MenuArmoryButton b in new MenuArmoryButton[] { upgrade, delivery, install, installed, required, requiredCup, requiredCupRank, requiredMaxPart })
        {
            if (b != null && b != btn)
                b.gameObject.SetActive(false);
        }
        btn.gameObject.SetActive(true);
    }
}
