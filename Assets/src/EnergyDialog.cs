using UnityEngine;

// Out of energy: wait, pay crystals or post on Facebook (MenuStamina and GameStatisticBattle handle the buttons).
public class EnergyDialog : DialogBasic
{
    public tk2dUIItem waitBtn;
    public tk2dUIItem closeBtn;
    public tk2dUIItem donateBtn;
    public tk2dUIItem facebookBtn;
    public tk2dTextMesh donateValueText;

    /// <summary>
    /// Only plays the sound; energy is not changed here.
    /// </summary>
    public void SuccessRestored()
    {
        Sounds.gameMenu.PlaySound("bonus_energy");
    }
}
