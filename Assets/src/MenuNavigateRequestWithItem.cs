/*
 * Button whose target menu depends on SniperArena.currentItem. The first ItemCondition with a
 * matching item is navigated to. The click sound and OnButtonClick follow even when no condition
 * matched.
 */
using UnityEngine;

public class MenuNavigateRequestWithItem : MonoBehaviour {
	public MenuNavigator navigator;
	public ItemCondition[] requests;
	
	private tk2dUIItem button;
	
	public System.Action	OnButtonClick;
	
	void Start () {
		button = gameObject.GetComponent<tk2dUIItem>();
		button.OnClick += OnClick;
	}
	
	private void OnClick()
	{
		foreach(ItemCondition ic in requests)
		{
			if(ic.item == SniperArena.currentItem)
			{
				if(navigator.GetCurrentMenu() != ic.menu)
				{
					navigator.SetNextmenu(ic.menu);
				}
				break;
			}
		}

		Sounds.gameMenu.PlaySound("click_button");
		
		if(OnButtonClick != null)
		{
			OnButtonClick();
		}
	}
	
	[System.Serializable]
	public class ItemCondition
	{
		public SniperArena.Items item;
		public MenuElements menu;
	}
}
