/*
 * Loads a hidden SmartWeaponMenu under this object on start, which OnShow reveals. The button is
 * visible only while the active weapon has the smart part installed; this is checked on enable and
 * again on server install events.
 */
using UnityEngine;

public class SmartWeaponButtonController : MonoBehaviour {
	public GameObject button;
	Component go;
	
	void  Start()
	{
		go = GameNetworkIndicator.LoadPrefab<Component>("SmartWeaponMenu");
		go.transform.parent =  base.transform;
		go.transform.localPosition = new Vector3( 0f,  0f,  -70f);
		go.gameObject.SetActive(false);
	}
	public void  OnShow()
	{
		go.gameObject.SetActive(true);
	}
	
   void  OnWeaponPartInstalled( int  weapontype ,   int  weaponpartint ,   int  stage)
	{
		Weapon weapon = Weapons.GetWeaponViaType(weapontype);
		WeaponPart.WeaponPartType weaponpart = (WeaponPart.WeaponPartType)(weaponpartint);
		
		// This only shows the button, never hides it; events for other weapons or other parts are
		// ignored.
		if (Weapons.GetActiveWeapon().type == weapon.type && weaponpart == WeaponPart.WeaponPartType.smart){
			button.SetActive(true);
		}
	}
	
	void OnEnable() {
        bool hasPart = false;
        Weapon weapon = Weapons.GetActiveWeapon();
        weapon.CheckInstall(delegate(WeaponPart arg1, WeaponPartStage arg2) {
            if (arg1.part == WeaponPart.WeaponPartType.smart)
            {
                hasPart = true;
            }
        });
        button.SetActive(hasPart);

		// Subscribed here and removed in OnDisable, so a disabled controller receives no install
		// events.
		SocketServer.Instance.OnWeaponPartInstalled += OnWeaponPartInstalled;
		
	}
	
	void OnDisable() {
		SocketServer.Instance.OnWeaponPartInstalled -= OnWeaponPartInstalled;
	}
}
