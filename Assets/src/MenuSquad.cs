/*
 * Runs the squad screen, whose tabbed sections show one squad. The static squadID chooses the
 * squad being viewed. The static section field is a pending request, which OnEnable consumes,
 * resets to squad and uses to fetch that squad's data. ShowCurrentSection picks the tab set:
 * buttons2 with the request and settings buttons when the viewer's own squad is open, buttons1 for
 * any other squad. The tabs are hidden when there is no squad at all. As in the shop, a tab click
 * shows the mask, and the section switches on mask cover.
 */
using Facebook.Unity;
using System;
using UnityEngine;

public class MenuSquad : MonoBehaviour
{
    public MenuTabsControl tabs;

	public GameObject squadRequestBtn;
	public GameObject settingsBtn;

	public tk2dUIItem[] buttons1;
	public tk2dUIItem[] buttons2;

	[Serializable]
	public class Section
	{
		public Sections type;
		public GameObject obj;
	}

	public enum Sections
	{
		squad,
		tournament,
		diplomacy,
		joinsquad,
		settings,
		battles,
		territory
	}

	public Section[] sections;
	/// <summary>
	/// This is the section actually displayed. The section field below only carries a request
	/// between openings.
	/// </summary>
	public static Sections currentSection = Sections.squad;

	public static int squadID;
	public static int prev_squadID;

	public static Sections section;

	private void OnDisable()
	{
		foreach (Section section in sections)
		{
			section.obj.gameObject.SetActive(false);
		}
	}

	private void OnEnable()
	{
		// The value squad means no request, so any other value is taken as the section to open.
		if (section != Sections.squad)
		{
			currentSection = section;
			section = Sections.squad;

			// Clearing the cached squad forces the players view to wait for the fresh server data.
			MenuSquadPlayers.squad = null;
			if (squadID > 0)
				SocketServerLink.Instance.SquadGetData(squadID);
		}
		else
			currentSection = Sections.squad;

		ShowCurrentSection();

		if (squadID > 0)
		{
			// Takes the first matching component, including inactive ones, so the players and
			// battles views target the same squad.
			GetComponentsInChildren<MenuSquadPlayers>(true)[0].squadID = squadID;
			GetComponentsInChildren<MenuSquadBattles>(true)[0].squadID = squadID;
		}

		// Highlights the tab whose SquadMenuTab section matches currentSection. This happens only
		// when there is a squad to show.
		if (SAUser.squad != null || squadID != 0)
			for (int q = 0; q < tabs.buttons.Length; q++)
			{
				if (tabs.buttons[q].GetComponent<SquadMenuTab>().section == currentSection)
					tabs.SetTabPermament(q);
			}
	}

	private void Start()
	{
		tabs.OnSelect += OnTabSelect;
		tabs.OnMaskCover += OnMaskCover;
	}

	private void OnTabSelect(int index)
	{
		tabs.ShowMask();
	}

	private void OnMaskCover(int index)
	{
		currentSection = tabs.buttons[index].GetComponent<SquadMenuTab>().section;
		ShowCurrentSection();
	}

	public void ShowCurrentSection()
	{
		tabs.gameObject.SetActive(true);
		if (SAUser.squad == null && squadID == 0)
			tabs.gameObject.SetActive(false);
		else
			if (SAUser.squad_id == squadID && SAUser.squad_id > 0)
			{
				// Init runs only when the tab set actually changes, not on every call.
				if (tabs.buttons != buttons2)
				{
					tabs.buttons = buttons2;
					squadRequestBtn.SetActive(true);
					settingsBtn.SetActive(true);
					tabs.Init();
				}
			}
			else if (tabs.buttons != buttons1)
			{
				tabs.buttons = buttons1;
				squadRequestBtn.SetActive(false);
				settingsBtn.SetActive(false);
				tabs.Init();
			}

		foreach (Section section in sections)
		{
			if (section.type == currentSection)
				section.obj.gameObject.SetActive(true);
			else
				section.obj.gameObject.SetActive(false);
		}
	}
}
