using UnityEngine;

// A small count badge on a button
public class ValueBlock : MonoBehaviour
{
	public tk2dTextMesh text;
	public GameObject block;

	public string value
	{
		get { return text.text; }
		set { text.text = value; }
	}

	public void SetVisible(bool visible)
	{
		// Toggles the whole badge object, not just its text.
		block.SetActive(visible);
	}
}
