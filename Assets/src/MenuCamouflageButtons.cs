/*
 * MenuCamouflageButtons is the parent type that camouflage buttons look up; MenuCamouflages holds
 * the item, selected tuning, weapon and helmet they read, with ApplyStats and LockBottomButtons
 * left to subclasses.
 */
using UnityEngine;

public class MenuCamouflageButtons : MenuStateButtons
{
}
public abstract class MenuCamouflages : MonoBehaviour
{
	public SniperArena.Items item;
	public MenuStateButtons buttons;
	protected Tunings.Tuning selectedcamo;
	
	protected Weapon activeWeapon;
	protected Helmet activeHelmet;
	
	public BottomScroll bottomNavigator;
	public abstract void ApplyStats();
	public abstract void LockBottomButtons();
	
	public Weapon GetCurrentWeapon()
	{
		return activeWeapon;
	}
	
	public Helmet GetCurrentHelmet()
	{
		return activeHelmet;
	}
	public Tunings.Tuning GetTuning()
	{
		return selectedcamo;
	}
	
}
