using System;
using UnityEngine;

// The menu's back button: tells the open screens it was pressed.
public class MenuBackButton : MonoBehaviour
{
	/// <summary>
	/// Static, so every subscriber on any screen gets every press. A subscriber stays referenced
	/// until it removes its handler.
	/// </summary>
	public static event Action OnClick;

	void Start()
	{
		GetComponent<tk2dUIItem>().OnClick += Click;
	}

	void Click()
	{
		// Null while no screen is listening.
		if (OnClick != null)
			OnClick();
	}
}
