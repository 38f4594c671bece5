using UnityEngine;

// The achievements screen: tabs for the achievements and VIP sections.
public class AchivementsMenuBase : MonoBehaviour
{
	public enum Sections
	{
		achivements,
		vip
	}

	[System.Serializable]
	public class Section
	{
		public Sections type;
		public GameObject obj;
	}

	public MenuTabsControl tabs;
	public Section[] sections;
	public Sections currentSection;

	// The section wakes with the screen, while the navigator's history still ends with the screen it was opened from:
	// MenuAchivements reads from there whose achievements it lists.
	void OnEnable()
	{
		// Every opening starts on the tab set by whoever opened the screen, not on the last one
		// viewed.
		currentSection = AchivementsTab.tabWhenAchivementsOpen;
		tabs.SetTabPermament((int)currentSection);
		ShowSection();
	}

	void Start()
	{
		tabs.OnSelect += OnTabSelect;
		tabs.OnMaskCover += OnMaskCover;
	}

	/// <summary>
	/// A tap only starts the mask. The section switches in OnMaskCover, once the mask covers it.
	/// </summary>
	void OnTabSelect(int index)
	{
		tabs.ShowMask();
	}

	void OnMaskCover(int index)
	{
		currentSection = (Sections)index;
		ShowSection();
	}

	void ShowSection()
	{
		foreach (Section s in sections)
			s.obj.SetActive(s.type == currentSection);
	}
}
