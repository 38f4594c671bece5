/*
 * Every ticktime seconds, shows loadinggameobgect while the active weapon has no cached model and
 * hides it once a model exists.
 */
using UnityEngine;

public class MenuWeaponLoadingGameObjectControl : MonoBehaviour {
    public float oldtime;
    public GameObject loadinggameobgect;
    public float ticktime = 0.5f;

  void Update () {
      if (Mathf.Abs(Time.time - oldtime) >= ticktime)
        {
            Weapon weapon = Weapons.GetActiveWeapon();
            if (weapon.bundleOptions.model != null)
            {
                loadinggameobgect.SetActive(false);
            }
            else
            {
                loadinggameobgect.SetActive(true);
            }
            oldtime = Time.time;
        }
  }
}
