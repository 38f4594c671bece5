using UnityEngine;

// Tints the button's sprites grey while it can't be pressed. Its callers set grayed = enabled
// (DailyRewardItem.setEnabled, MercFishingMenu.setEnabled): true is the pressable, bright button.
public class GrayButton : MonoBehaviour
{
	public Color grayColor = Color.gray;
	private bool pressable;

	public bool grayed
	{
		get { return pressable; }
		set
		{
			pressable = value;
			// Every child sprite is retinted on each set, so sprites added later keep their colour
			// until the next set.
			foreach (tk2dBaseSprite sprite in GetComponentsInChildren<tk2dBaseSprite>())
				sprite.color = value ? Color.white : grayColor;
		}
	}
}
