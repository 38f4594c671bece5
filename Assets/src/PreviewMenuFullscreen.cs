using UnityEngine;

// What a preview block shows only while it is the focused one
public class PreviewMenuFullscreen : MonoBehaviour
{
	/// <summary>
	/// None of these may be null: On and Off switch every item in array order and would stop at the
	/// first missing one.
	/// </summary>
	public GameObject[] items;

	public void On()
	{
		foreach (GameObject item in items) item.SetActive(true);
	}

	public void Off()
	{
		foreach (GameObject item in items) item.SetActive(false);
	}
}
