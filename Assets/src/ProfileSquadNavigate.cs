/*
 * Opens the squad menu for the player's own squad on click. When that menu is already the previous
 * history entry, it goes back instead of pushing it again.
 */
using UnityEngine;

public class ProfileSquadNavigate : MonoBehaviour {

	tk2dUIItem button;
	
	void Start () 	
	{
		button = GetComponent<tk2dUIItem>();
		button.OnClick += HandleOnClick;
	}

	private void HandleOnClick()
	{		
		MenuSquad.squadID = PlayerProfile.Instance.squad_id;
		MenuNavigator navigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
		MenuElements squadmenu = GameObject.Find("SquadMenu").GetComponent<MenuElements>();

		if (navigator.pose-1 >= 0)
		{
			if (navigator.history[navigator.pose-1] == squadmenu)
				navigator.OnBackBtn();
			else
				navigator.SetNextmenu(squadmenu);
		}
		else
			navigator.SetNextmenu(squadmenu);
	}
	
	private void OnDestroy()
	{

	}
}
