/*
 * Switches which chat section object is visible to match a tab strip. Enabling the menu picks up a
 * pending section left in ChatMenuTab's static fields, and SetTab then selects it directly. A tab
 * tapped later only calls tabs.ShowMask at first; the section swap waits for the OnMaskCover
 * callback. oldSection records the section shown before each change.
 */
using UnityEngine;
using System;

public class ChatMenuElements : MonoBehaviour
{
    public GameObject cartButton;
    public MenuTabsControl tabs;
    public bool platoon = false;

    public Sections currentSection = Sections.region;

    public static bool canPress;

    public static Sections oldSection;

    /// <summary>
    /// global is assigned region's value, so the two are the same value and squad follows as 1;
    /// unknown marks that no section is pending.
    /// </summary>
    public enum Sections { region, global = region, squad, alliance, platoons,
        platoon2x2,
	    platoon3x3,
	    platoon4x4,
	    platoon5x5,
	    platoon6x6,
        unknown
    };

	[System.Serializable]
	public class Section
	{
		public Sections type;
		public GameObject obj;
	}

    public Section[] sections;

    public void SetTab(Sections section)
    {
        // FindTab falls back to index 0 when no tab button carries this section.
        int ind = FindTab(section);
        tabs.SetTabPermament(ind);
        oldSection = currentSection;
        currentSection = section;
        ShowCurrentSection();
    }

    void OnEnable()
    {
		if (cartButton != null)
		if(cartButton.activeSelf)
			cartButton.SetActive(false);

        if (!platoon)
        {
            // The pending section is consumed by resetting it to unknown, so a later enable keeps
            // the section already shown.
            if (ChatMenuTab.tabWhenChatOpen != ChatMenuElements.Sections.unknown)
            {
                currentSection = ChatMenuTab.tabWhenChatOpen;
                ChatMenuTab.tabWhenChatOpen = ChatMenuElements.Sections.unknown;
            }
        } else
        {
            if (ChatMenuTab.platoonTabWhenChatOpen != ChatMenuElements.Sections.unknown)
            {
                currentSection = ChatMenuTab.platoonTabWhenChatOpen;
                ChatMenuTab.platoonTabWhenChatOpen = ChatMenuElements.Sections.unknown;
            }
        }
        SetTab(currentSection);

        if (SAAndroidBilling.Instance != null)
            SAAndroidBilling.Instance.RequestInventory();
    }

    void Start()
    {
        tabs.OnSelect += OnTabSelect;
        tabs.OnMaskCover += OnMaskCover;
    }

    Sections GetSection(int index)
    {
        // Assumes every tab button has a ChatMenuTab and that index lies within tabs.buttons.
        return tabs.buttons[index].GetComponent<ChatMenuTab>().section;
    }

    int FindTab(Sections sec)
    {
        for (int i = 0; i < tabs.buttons.Length; i++)
            if (tabs.buttons[i].GetComponent<ChatMenuTab>().section == sec)
                return i;
        return 0;
    }

    void OnTabSelect(int index)
    {
        Sections section = GetSection(index);        
        ShowSection(section);
    }
    
    void ShowSection(Sections section)
    {
        tabs.ShowMask();
        
    }

    void OnMaskCover(int index)
    {
        oldSection = currentSection;
        currentSection = GetSection(index);
        ShowCurrentSection();
    }

    void ShowCurrentSection()
    {
        // Each entry whose type equals currentSection is activated and every other is deactivated;
        // two entries with the same type would both show.
        foreach (var s in sections)
        {
            if (s.type == currentSection)
                s.obj.gameObject.SetActive(true);
            else
				s.obj.gameObject.SetActive(false);
        }
    }

	void HideAllSections()
	{
		foreach(var s in sections)
		{
			s.obj.gameObject.SetActive(false);
		}
	}

}
