/*
 * Shows one shop section at a time, switched through a MenuTabsControl. On enable it takes any
 * pending request left in ShopTab.tabWhenShopOpen, clears it back to unknown, selects that tab and
 * asks Android billing for inventory. A tab click only shows the tab mask. The visible section
 * changes when the mask reports it has covered the view, and ShowCurrentSection then turns on the
 * one matching Section object.
 */
using System;
using Facebook.Unity;
using UnityEngine;

public class MenuShopBase : MonoBehaviour
{
	public GameObject cartButton;
	public MenuTabsControl tabs;
	/// <summary>
	/// This initializer reads ShopTab.tabWhenShopOpen once, when the component is created, not each
	/// time the shop opens.
	/// </summary>
	public Sections currentSection = ShopTab.tabWhenShopOpen;
	public Section[] sections;

	private void OnEnable()
	{
		if (cartButton != null && cartButton.activeSelf)
			cartButton.SetActive(false);

		if (ShopTab.tabWhenShopOpen != Sections.unknown)
		{
			currentSection = ShopTab.tabWhenShopOpen;
			// Resetting to unknown means a later reopen without a new request keeps the last
			// section shown.
			ShopTab.tabWhenShopOpen = Sections.unknown;
		}

		SetTab(currentSection);

		if (SAAndroidBilling.Instance != null)
			SAAndroidBilling.Instance.RequestInventory();
	}

	private void Start()
	{
		tabs.OnSelect += OnTabSelect;
		tabs.OnMaskCover += OnMaskCover;
	}

	public void SetTab(Sections section)
	{
		tabs.SetTabPermament((int)section);
		currentSection = section;
		ShowCurrentSection();
	}

	private void OnTabSelect(int index)
	{
		// The tab index is cast straight to Sections, so the tab buttons must be in the same order
		// as the enum values.
		ShowSection((Sections)index);
	}

	private void ShowSection(Sections section)
	{
		tabs.ShowMask();

		// The app event is sent only on the first shop visit ever, because the flag persists in
		// PlayerPrefs.
		if (PlayerPrefs.GetInt("shop_visited") == 0)
		{
			PlayerPrefs.SetInt("shop_visited", 1);

			if (FB.IsInitialized)
				FB.LogAppEvent("fb_mobile_add_to_cart");
		}
	}

	private void OnMaskCover(int index)
	{
		currentSection = (Sections)index;
		ShowCurrentSection();
	}

	private void ShowCurrentSection()
	{
		foreach (Section section in sections)
		{
			if (section.type == currentSection)
			{
				section.obj.gameObject.SetActive(true);
			}
			else
				section.obj.gameObject.SetActive(false);
		}
	}

	private void HideAllSections()
	{
		foreach (Section section in sections)
		{
			section.obj.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		// Runs every frame and capitalizes the first letter of the section name, so diamons is
		// logged as "Shop Diamons".
		GA.LogScreen("Shop " + currentSection.ToString().Substring(0, 1).ToUpper() + currentSection.ToString().Substring(1));
	}

	public enum Sections
	{
		cash,
		diamons,
		boosters,
		avatars,
		emblems,
		flags,
		starter,
		unknown,
		box
	}

	/// <summary>
	/// Pairs a section value with the object shown for it; ShowCurrentSection and HideAllSections
	/// toggle obj.
	/// </summary>
	[Serializable]
	public class Section
	{
		public Sections type;
		public GameObject obj;
	}
}
