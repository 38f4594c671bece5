using UnityEngine;

// The carousel's switch buttons, shown while a block is in focus
public class PreviewMenuSwitch : MonoBehaviour
{
	public void On()
	{
		foreach (Transform child in transform) child.gameObject.SetActive(true);
	}

	public void Off()
	{
		foreach (Transform child in transform) child.gameObject.SetActive(false);
	}
}
