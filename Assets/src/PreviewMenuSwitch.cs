using UnityEngine;

// The carousel's switch buttons (LeftBtn, RightBtn), shown while a block is in focus
public class PreviewMenuSwitch : MonoBehaviour
{
	void Start()
	{
		PreviewMenuElements menu = GetComponentInParent<PreviewMenuElements>();
		// Every child needs a tk2dUIItem. Any child not named LeftBtn moves the menu the other
		// way.
		foreach (Transform child in transform)
		{
			bool left = child.name == "LeftBtn"; // the left block comes into focus, as MapSelectMenuSwitchControl moves its menu
			child.GetComponent<tk2dUIItem>().OnClick += () => menu.Move(left);
		}
	}

	public void On()
	{
		foreach (Transform child in transform) child.gameObject.SetActive(true);
	}

	public void Off()
	{
		foreach (Transform child in transform) child.gameObject.SetActive(false);
	}
}
