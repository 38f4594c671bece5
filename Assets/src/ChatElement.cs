/*
 * One row in the message list: it holds the sender's icons, name, text and time, and a profile
 * button that opens ProfileMenu for user_id.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatElement : MonoBehaviour
{
	public tk2dSprite rankicon;

	public tk2dSprite flagicon;

	public tk2dSprite avatar;

	public tk2dTextMesh name;

	public tk2dTextMesh message;

	public tk2dTextMesh time_message;

	public Button ProfileButton;

	public int user_id;

	private void OnEnable()
	{
		// Enabling any row re-arms the shared canPress flag.
		ChatMenuElements.canPress = true;
		if (ProfileButton != null)
		{
			// Removing before adding keeps exactly one subscription across repeated enables.
			ProfileButton.OnPressed -= OnProfileButton;
			ProfileButton.OnPressed += OnProfileButton;
		}
	}

	private void OnProfileButton()
	{
		// The first row pressed clears the shared flag, so further profile presses are ignored
		// until a row is enabled again.
		if (ChatMenuElements.canPress)
		{
			MenuNavigator menuNavigator = Object.FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
			MenuElements component = GameObject.Find("ProfileMenu").GetComponent<MenuElements>();
			menuNavigator.SetNextmenu(component, new Dictionary<string, object> { { "user_id", user_id } });
			ChatMenuElements.canPress = false;
		}
	}

	private void OnDestroy()
	{
		if (ProfileButton != null)
		{
			ProfileButton.OnPressed -= OnProfileButton;
		}
	}
}
