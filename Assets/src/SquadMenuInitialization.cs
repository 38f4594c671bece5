/*
 * Wires a button to one of two actions chosen in the inspector: opening the player's own squad, or
 * picking a squad from the previous week's ratings. With no squad, MySquad opens the create-squad
 * dialog instead of the squad menu.
 */
using UnityEngine;

public class SquadMenuInitialization : MonoBehaviour {   

    public tk2dUIItem button;
    public bool MySquadInitialization;
    public MenuMainRatingsSquad menumainratings;
    public int menumainratingsElement;
    public bool cantClick;

    private void OnEnable()
    {
        if (MySquadInitialization)
        {
            button.OnClick += MySquad;
        }
        if (menumainratings != null)
        {
            button.OnClick += MenuMainRatingsProfile;
        }
    }

    private void MenuMainRatingsProfile()
    {
        if(cantClick || menumainratings == null)
        {
            return;
        }

        // The previous-week rating entry at menumainratingsElement supplies userdbid, which is
        // cast to int and stored as the squad id.
        MenuSquad.squadID = (int)menumainratings.prevweekrating.rating[menumainratingsElement].userdbid;
    }

    private void MySquad()
    {
        if (SAUser.squad_id == 0)
        {
            MenuCreateSquad menu = DialogCamera.Instance.CreateDailog<MenuCreateSquad>();
            menu.Show();
        } else {
            MenuSquad.squadID = SAUser.squad_id;
            MenuNavigator menu = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
            MenuElements next = GameObject.Find("SquadMenu").GetComponent<MenuElements>();
            menu.SetNextmenu(next);
        }
        
    }

    private void OnDisable()
    {        
        if (MySquadInitialization)
        {
            button.OnClick -= MySquad;
        }
    }
   
}
