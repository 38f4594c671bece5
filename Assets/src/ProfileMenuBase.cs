/*
 * Runs the profile screen's tabs. On enable it picks the starting section, sets the tab bar to it
 * and asks Android billing for the inventory. A tab click raises the tab mask, and once the mask
 * covers the view, the matching section object is shown and the others hidden.
 */
using UnityEngine;

public class ProfileMenuBase : MonoBehaviour {

    public GameObject cartButton;
	
	public MenuTabsControl tabs;
	
	public ProfileMenuElement profileMenuElement;

	/// <summary>
	/// Values are cast directly to and from tab indexes, so the order must match the tab bar; def
	/// means no section has been chosen yet.
	/// </summary>
	public enum Sections
	{
		rifles,
		helmets,
		statistics,
		battles,
		socials,
		squadInvite,
        def
	}

	[System.Serializable]
	public class Section
	{
		public Sections type;
		public GameObject obj;
	}

	public Sections currentSection = Sections.def;
	public Section[] sections;
	public GameObject squadInviteBtn;

    public tk2dUIItem[] buttons1;
    public tk2dUIItem[] buttons2;
	
    void OnEnable()
    {
		MenuBackButton.OnClick += OnBackButton;

        if (cartButton != null && cartButton.activeSelf)
        {
            cartButton.SetActive(false);
        }

        // With no section chosen, another player's profile opens on statistics and the player's
        // own profile opens on ProfileTab.tabWhenProfileOpen.
        if (currentSection == Sections.def)
        {
            if (ProfileMenuElement.player != SAUser.USER_DB_ID)
                currentSection = Sections.statistics;
            else
				currentSection = ProfileTab.tabWhenProfileOpen;
        }
		
		// A section saved in the navigator arguments overrides both, so returning through history
		// reopens the last tab.
		if (GetComponentInParent<MenuElements>().args.ContainsKey ("currentSection"))
			currentSection = (Sections)System.Convert.ToInt32(GetComponentInParent<MenuElements>().args["currentSection"]);
		
		tabs.SetTabPermament((int)currentSection);

        // Obtain the latest data
        if (SAAndroidBilling.Instance != null) {
            SAAndroidBilling.Instance.RequestInventory();
        }
	}

	void OnBackButton()
	{
    }

    void OnDisable()
    {
		MenuBackButton.OnClick -= OnBackButton;
		
		// Reset so that the next opening picks its section again.
		currentSection = Sections.def;
    }
	
	void Start()
	{
		tabs.OnSelect += OnTabSelect;
		tabs.OnMaskCover += OnMaskCover;
	}

	void OnTabSelect(int index)
	{
		ShowSection((Sections)index);
	}
	
	/// <summary>
	/// The section itself is switched later, in OnMaskCover, once the mask covers the view.
	/// </summary>
	void ShowSection(Sections section)
	{
		tabs.ShowMask();
	}
	
	void OnMaskCover(int index)
	{
		currentSection = (Sections)index;
		ShowCurrentSection();
	}
	
	public void ShowCurrentSection()
	{
		if (currentSection == Sections.def) currentSection = ProfileTab.tabWhenProfileOpen;
		
		foreach (Section s in sections)
		{
			if (s.type == currentSection)
			{
				s.obj.gameObject.SetActive(true);
			}
			else
				s.obj.gameObject.SetActive(false);
		}
		
		MenuElements me = GetComponentInParent<MenuElements>();
		// Writes the shown section back into the menu's history arguments, which is the value
		// OnEnable reads.
		me.args["currentSection"] = (int)currentSection;
		MenuNavigator.Instance().UpdateHistoryArgs(me, me.args);
	}

	public void HideAllSections()
	{
		foreach (Section s in sections)
		{
			s.obj.gameObject.SetActive(false);
		}
	}

}
