/*
 * Drives an on-screen toggle for the shared SAUser.tpar_switch flag. Start uses the active weapon
 * to decide what the button does. With a smart weapon, clicks flip the flag. If the sight stage is
 * below 5 and ServerData.SCOPE_RED_AIM is set, the button is shown but clicks only open an info
 * dialog. Otherwise the button is hidden and its collider is disabled. Start then clears the flag,
 * and Update tints the on-state sprites orange while the flag is set and white while it is not.
 */
using UnityEngine;

public class GameTPARSwitch : MonoBehaviour {
  public GameObject onState;
  public GameObject offState;
  public GameObject timeState;
  public GameObject background;
  public tk2dTextMesh costMesh;
  public tk2dTextMesh valueMesh;
  public tk2dTextMesh timeValueMesh;
  public int cost;

  public tk2dSprite scope;

  protected SniperArena.BoosterTypes type;
  protected bool booster_on;

  void Start () {
    Weapon weapon = Weapons.GetActiveWeapon();
    WeaponPartStage sight = weapon.GetActiveStage(WeaponPart.WeaponPartType.sight);
    // A missing sight counts as not red-aim, so with no sight the middle branch can still be taken
    // when the server flag is on.
    bool red_aim_sight = sight != null && sight.stage >= 5;
    bool allow_red_aim = !red_aim_sight && ServerData.SCOPE_RED_AIM;
    if (weapon.IsSmart) {
      offState.SetActive(false);
      onState.SetActive(true);
      if (background != null) background.SetActive(true);
      GetComponent<Collider>().enabled = true;
      GetComponent<tk2dUIItem>().OnClick += OnClick;
    } else if (allow_red_aim) {
      offState.SetActive(false);
      onState.SetActive(true);
      if (background != null) background.SetActive(true);
      GetComponent<Collider>().enabled = true;
      GetComponent<tk2dUIItem>().OnClick += () => {
        MessageGirl01Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl01Dialog>("MessageGirl04Dialog");
        dialog.SetHeader(Localization.GetTranslationForWordIndex("RED_AIM_HEADER"));
        dialog.SetMessage(Localization.GetTranslationForWordIndex("RED_AIM_TEXT"));
        dialog.okbutton.OnClick += () => {
          dialog.Close();
        };
        dialog.Show();
      };
    } else {
      offState.SetActive(false);
      onState.SetActive(false);
      if (background != null) background.SetActive(false);
      GetComponent<Collider>().enabled = false;
    }
   
    GameBooster.Colors colors = GameBooster.GetColors();
    // The flag is cleared before the auto-shot check, so the OnClick call below always turns it on
    // from a known false state.
    SAUser.tpar_switch = false;
    SetColor(colors.white);

    // When the smart weapon can be used and auto_shot is set, the toggle starts switched on. This
    // check also runs when the else branch above has hidden the button.
    if (SmartWeapon.CanUse(Weapons.GetActiveWeapon(), 1) && SmartWeapon.settings.auto_shot) {
      OnClick();
    }

  }

  void SetColor (Color c) {
    foreach (var item in onState.GetComponentsInChildren<tk2dSprite>()) {
      item.color = c;
    }
  }

  void Update () {
    GameBooster.Colors colors = GameBooster.GetColors();
    // The flag is a shared static, so the tint is recomputed every frame to follow it, whatever
    // sets it.
    if (SAUser.tpar_switch) {
      SetColor(colors.orange);
    } else {
      SetColor(colors.white);
    }
  }

  void OnClick () {
    SAUser.tpar_switch = !SAUser.tpar_switch;
  }

  void OnDestroy () {
  }
}
