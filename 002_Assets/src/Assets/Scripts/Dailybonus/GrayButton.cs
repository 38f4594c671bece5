using UnityEngine;

// Tints the button's sprites grey while grayed.
public class GrayButton : MonoBehaviour
{
	public Color grayColor = Color.gray;
	private bool isGrayed;

	public bool grayed
	{
		get { return isGrayed; }
		set
		{
			isGrayed = value;
			foreach (tk2dBaseSprite sprite in GetComponentsInChildren<tk2dBaseSprite>())
				sprite.color = value ? grayColor : Color.white;
		}
	}
}
