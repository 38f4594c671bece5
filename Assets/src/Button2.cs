/*
 * Lights the Highlight object while the tk2dUIItem on the same object is held down, and turns it
 * off again on release.
 */
using UnityEngine;

public class Button2 : MonoBehaviour
{
	public GameObject Highlight;

	private bool _pressed;

	private bool pressed
	{
		get
		{
			return this._pressed;
		}
		set
		{
			this._pressed = value;
			if (this.Highlight)
			{
				this.Highlight.SetActive(this._pressed);
			}
		}
	}

	private void Start()
	{
		base.GetComponent<tk2dUIItem>().OnDown += delegate
		{
			this.pressed = true;
		};
		base.GetComponent<tk2dUIItem>().OnUp += delegate
		{
			this.pressed = false;
		};
	}
}
