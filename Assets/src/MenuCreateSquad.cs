/*
 * Squad dialog with create, find and info actions. Each action hides the dialog before moving on.
 * The back button is hidden while the dialog opens and reappears in SetShowed.
 */
using UnityEngine;

public class MenuCreateSquad : DialogBasic
{

    public tk2dUIItem CreateSquadButton;
    public tk2dUIItem FindSquadButton;
    public tk2dUIItem infoSquadButton;
    
    [SerializeField]
    private tk2dUIItem m_BackButton;
    
    [SerializeField]
    private tk2dCameraAnchor m_Anchor;


    private void Awake()
    {
        
    }

    // Use this for initialization
    public override void Start ()
    {
        base.Start();
        m_Anchor.AnchorCamera = dialogCamera.GetComponent<Camera>();
        
        // Create and find react on press (OnDown), while info and back react on click.
        CreateSquadButton.OnDown += CreateSquad;
        FindSquadButton.OnDown += FindSquad;

        infoSquadButton.OnClick += ShowInfoSquad;

        m_BackButton.OnClick += () => 
        {
            Hide();
            m_BackButton.gameObject.SetActive(false);
        };
    }
    
    public override void Show()
    {
        m_BackButton.gameObject.SetActive(false);
        base.Show();
    }
    
    public override void SetShowed()
    {
        m_BackButton.gameObject.SetActive(true);
        base.SetShowed();
    }

    private void OnEnable()
    {
    }

    public void Init()
    {
        
    }
    
    void CreateSquad()
    {
        Hide();
        // A zero squadID with the settings section opens the squad menu for creating a new squad.
        MenuSquad.squadID = 0;
        MenuSquad.section = MenuSquad.Sections.settings;
        var menuNavigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
        var nextMenu = GameObject.Find("SquadMenu").GetComponent<MenuElements>();
        menuNavigator.SetNextmenu(nextMenu);
    }

    void ShowInfoSquad()
    {
        Hide();
        // Reuses the existing info button by simulating its click instead of navigating directly.
        var info_btn = GameObject.Find("SquadInfoMenuRequest").GetComponent<tk2dUIItem>();
        info_btn.SimulateClick();
		
    }

    void FindSquad()
    {
        Hide();
        var menuNavigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
        var nextMenu = GameObject.Find("RatingsMenu").GetComponent<MenuElements>();
        menuNavigator.SetNextmenu(nextMenu);
        // Sets the squad flags on the rating menus and selects the squad tab before they are
        // shown.
        MenuRating.setSquad = true;
        MenuRating.rating_tab = (int) MenuRatingPersonal.Type.squad;
        MenuRatingPersonalControl.setSquad = true;
        MenuRatingPersonal.setSquad = true;
    }
}
