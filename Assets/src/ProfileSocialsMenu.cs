/*
 * Switches the profile's social panels by tab, where the tab index equals the Sections value.
 * Selecting a tab only shows the tab mask, and the matching Section object is activated once the
 * mask reports covering through OnMaskCover.
 */
using UnityEngine;

public class ProfileSocialsMenu : MonoBehaviour {
	
	public MenuTabsControl tabs;
	public Sections currentSection;
	public Section[] sections;
	
	[System.Serializable]
	public class Section {
		public Sections type;
		public GameObject obj;
	}
	
	public enum Sections {
		squad=0,
		platoon=1
	}
	
	void OnEnable () {
		tabs.SetTabPermament((int)currentSection);
		ShowCurrentSection();
	}
	
	void OnDisable () {
	}
	
	// Use this for initialization
	void Start () {
		tabs.OnSelect+=OnTabSelect;
		tabs.OnMaskCover+=OnMaskCover;
	}
	
	void OnTabSelect (int index) {
		ShowSection((Sections)index);
	}
	
	void ShowSection (Sections section) {
		tabs.ShowMask();	
	}
	
	void OnMaskCover (int index) {
		currentSection = (Sections)index;
		ShowCurrentSection();
	}
	
	public void ShowCurrentSection () {
		foreach(Section sec in sections) {
			// The section whose type matches is activated and every other one is deactivated.
			if(sec.type == currentSection) {
				sec.obj.gameObject.SetActive(true);
			} else {
				sec.obj.gameObject.SetActive(false);
			}
		}
	}
	
	public void HideAllSections() {
		foreach(Section sec in sections) {
			sec.obj.gameObject.SetActive(false);
		}
	}
}
