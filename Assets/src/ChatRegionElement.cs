/*
 * Forwards its button press to OnSelect with the assigned chatRegion, subscribing in Start and
 * unsubscribing in OnDestroy.
 */
using System;
using UnityEngine;

public class ChatRegionElement : MonoBehaviour
{
	public Button button;

	public ChatRegion chatRegion;

	public Action<ChatRegion> OnSelect;

	void Start()
	{
		if (button != null)
		{
			button.OnPressed += OnButton;
		}
	}

	void OnButton()
	{
		if (OnSelect != null)
			OnSelect(chatRegion);
    }

	void OnDestroy()
	{
		if (button != null)
		{
			button.OnPressed -= OnButton;
		}
	}
}
