/*
 * At start, creates a menu instance under the scene's MenuNavigator. When the button is clicked,
 * asks the navigator to switch to that menu and plays a click sound.
 */
using UnityEngine;

public class WhatsNewMenuNavigateRequest : MonoBehaviour
{
    public GameObject menu;
    public Transform background;
    public string headerIndex;
    private MenuNavigator navigator;
    private MenuElements requestMenu;
    private tk2dUIItem button;

    /// <summary>
    /// Reuses the cached navigator, or throws when the scene has no MenuNavigator, so Start stops
    /// before creating the menu.
    /// </summary>
    private void findNavigator()
    {
        if (navigator == null)
        {
            navigator = MenuNavigator.FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
        }
        if (navigator == null)  
            throw new UnityException("MenuNavigator null");
    }

    // Use this for initialization
    void Start()
    {
        button = this.GetComponent<tk2dUIItem>();
        button.OnClick += OnClick;

        findNavigator();
        var newMenu = (GameObject)Instantiate(this.menu);
        newMenu.transform.parent = navigator.transform;        
        newMenu.transform.localPosition = Vector3.zero; 

        requestMenu = newMenu.GetComponentInChildren<MenuElements>();

        requestMenu.background = background;

        var header = requestMenu.GetComponentInChildren<InfoMenu>();
        header.headerIndex = headerIndex;
        header.LocalizationPrefix = WhatsNew.LocalizationPrefix;
    }

    void OnClick()
    {
        // Skips the request when this menu is already current; the sound plays either way.
        if (navigator.GetCurrentMenu() != requestMenu)
            navigator.SetNextmenu(requestMenu);
        Sounds.gameMenu.PlaySound("click_button");

    }
}
