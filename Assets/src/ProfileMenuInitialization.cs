/*
 * Binds the click handler while enabled and removes it on disable; a click picks a user id and
 * asks the MenuNavigator to move to the ProfileMenu with it as the "user_id" argument.
 */
using System.Collections.Generic;
using UnityEngine;

// A main-menu rating row (or the player's own badge): a click opens that player's profile, unless cantClick.
public class ProfileMenuInitialization : MonoBehaviour
{
    public tk2dUIItem button;
    public MenuMainRatingsBase menumainratings;
    public int menumainratingsElement;
    public bool cantClick;

    private void OnEnable()
    {
        button.OnClick += OpenProfile;
    }

    private void OnDisable()
    {
        button.OnClick -= OpenProfile;
    }

    private void OpenProfile()
    {
        if (cantClick)
        {
            return;
        }
        // Without a ratings link the player's own id is used; otherwise the element index picks a
        // row of the previous week's rating.
        long user_id = menumainratings != null ? menumainratings.prevweekrating.rating[menumainratingsElement].userdbid : SAUser.USER_DB_ID;
        MenuNavigator menu = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
        MenuElements next = GameObject.Find("ProfileMenu").GetComponent<MenuElements>();
        menu.SetNextmenu(next, new Dictionary<string, object> { { "user_id", user_id } });
    }
}
