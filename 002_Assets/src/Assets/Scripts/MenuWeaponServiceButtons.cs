 
public class MenuWeaponServiceButtons : MenuStateButtons 
{ 
	 
 
}  
