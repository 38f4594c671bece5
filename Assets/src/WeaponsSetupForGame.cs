/*
 * Copies the active weapon's and helmet's attributes into the scope, shot and damage components on
 * this GameObject, and passes the weapon type to the child WeaponAnimationControl. Start publishes
 * the instance through a static field before the first Reset, so WeaponAnimationControl.LoadWeapon
 * can call Reset again when the weapon changes.
 */
using UnityEngine;

[RequireComponent(typeof(GameShoot))]
[RequireComponent(typeof(GameDamage))]
[RequireComponent(typeof(GameScopeControl))]
public class WeaponsSetupForGame : MonoBehaviour
{
    public double seekpower = 0.0;
    /// <summary>
    /// Holds the most recently started instance; it stays null until Start runs.
    /// </summary>
    public static WeaponsSetupForGame Instance;

	// Use this for initialization
	void Start () {
        Instance = this;
        Reset();
	}
	
    public void Reset()
    {

        Helmet helmet = Helmets.GetActiveHelmet();
        seekpower = helmet.attributes.seekpowerTech;

        GameScopeControl scopeControl = GetComponent<GameScopeControl>();
        GameShoot shootControl = GetComponent<GameShoot>();
        GameDamage damageControl = GetComponent<GameDamage>();
        Weapon weapon        = Weapons.GetActiveWeapon();


        // Most values are clamped at zero from below. The FOV minimum is kept at 1 or more, and
        // text zoom runs from 1 to the weapon's zoom attribute.
        scopeControl.zoomFOVLimits.min = (float)weapon.attributes.zoomFovMin < 1 ? 1 : (float)weapon.attributes.zoomFovMin;
        scopeControl.zoomFOVLimits.max = (float)weapon.attributes.zoomFovMax;
        scopeControl.zoomTextLimits.min = 1;  
        scopeControl.zoomTextLimits.max = (float)weapon.attributes.zoom;
        scopeControl.noiseParams.radius.x = (float)weapon.attributes.zoomNoiseRadiusX < 0 ? 0 : (float)weapon.attributes.zoomNoiseRadiusX;
        scopeControl.noiseParams.radius.y = (float)weapon.attributes.zoomNoiseRadiusY < 0 ? 0 : (float)weapon.attributes.zoomNoiseRadiusY;
        scopeControl.noiseParams.speed = (float)weapon.attributes.zoomNoiseSpeed < 0 ? 0 : (float)weapon.attributes.zoomNoiseSpeed;
        scopeControl.noiseParams.rotateSpeed = (float)weapon.attributes.zoomNoiseRotateSpeed < 0 ? 0 : (float)weapon.attributes.zoomNoiseRotateSpeed;
        // The default zoom comes from the helmet settings when the helmet allows scope_zoom,
        // otherwise it is 1; weapon type 7 overrides both with ServerData.NEWBIE_PSG_ZOOM.
        scopeControl.defalutZoomValue = SmartHelmet.CanUse(helmet, SmartHelmet.Property.scope_zoom) ? SmartHelmet.settings.scope_zoom : 1;
        if (weapon.type == 7) 
        {
            scopeControl.defalutZoomValue = ServerData.NEWBIE_PSG_ZOOM;
        }
		scopeControl.FOVSpeed =  weapon.attributes.FOVSpeed;
        Debug.Log ("FOVSpeed: " + weapon.attributes.FOVSpeed);
        shootControl.shootEffect.stun = (float)weapon.attributes.shootStun < 0 ? 0 : (float)weapon.attributes.shootStun;
        shootControl.shootEffect.power = (float)weapon.attributes.shootPower < 0 ? 0 : (float)weapon.attributes.shootPower;
        shootControl.shootEffect.fovOutSpeed = (float)weapon.attributes.shootPowerOutSpeed < 0 ? 0 : (float)weapon.attributes.shootPowerOutSpeed;
        shootControl.shootEffect.fovInSpeed = (float)weapon.attributes.shootPowerInSpeed < 0 ? 0 : (float)weapon.attributes.shootPowerInSpeed;
        shootControl.shootEffect.stunOutSpeed = (float)weapon.attributes.shootStunOutSpeed < 0 ? 0 : (float)weapon.attributes.shootStunOutSpeed;
        shootControl.shootEffect.stunInSpeed = (float)weapon.attributes.shootStunInSpeed < 0 ? 0 : (float)weapon.attributes.shootStunInSpeed;
        shootControl.bulletSpeed = (float)weapon.attributes.bulletSpeed < 0 ? 0 : (float)weapon.attributes.bulletSpeed;
        // The amount is floored before the zero clamp. Example: 5.9 gives 5, and -0.5 floors to
        // -1, which becomes 0.
        shootControl.bulletCage = ((int)Mathf.Floor((float)weapon.attributes.amount)) < 0 ? 0 : ((int)Mathf.Floor((float)weapon.attributes.amount));
        shootControl.damage = (double)weapon.attributes.damage < 0 ? 0 : (double)weapon.attributes.damage;
        shootControl.fireSpeed = (float)weapon.attributes.fireSpeed < 0 ? 0 : (float)weapon.attributes.fireSpeed;
        shootControl.reloadSpeed = (float)weapon.attributes.reloadSpeed < 0 ? 0 : (float)weapon.attributes.reloadSpeed;
        shootControl.zoomInSpeed = (float)weapon.attributes.zoomInSpeed < 0 ? 0 : (float)weapon.attributes.zoomInSpeed;
        damageControl.armor = (float)weapon.attributes.armor < 0 ? 0 : (float)weapon.attributes.armor;
        WeaponAnimationControl weaponAnimation = GetComponentInChildren<WeaponAnimationControl>();
        // WeaponAnimationControl reads rifleSetup in its Start to choose its name, controller and
        // skeleton.
        weaponAnimation.rifleSetup = weapon.type;
        
    }
}
