 
/// <summary>
/// Empty subclass of MenuStateButtons that the service buttons find on their parent.
/// </summary>
public class MenuWeaponServiceButtons : MenuStateButtons 
{ 
	 
 
}  
