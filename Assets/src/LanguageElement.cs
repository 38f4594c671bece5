/*
 * Relays presses of the assigned button to OnSelect with this element's language, subscribing in
 * Start and unsubscribing in OnDestroy so a destroyed element stops reacting.
 */
using UnityEngine;
using System;

public class LanguageElement : MonoBehaviour {
	
	#region InspectorConstants
	
	public Button button;
	public Localization.Language language;
	
	#endregion
	
	public Action<Localization.Language> OnSelect;
	
	#region Unity methods
	
	private void Start()
	{
		if(this.button!=null)
		{
			this.button.OnPressed += this.OnButton;
		}
	}

	private void OnButton()
	{
		if(OnSelect != null)
		{
			OnSelect(this.language);
		}
	}

	private void OnDestroy()
	{
		if(this.button!=null)
		{
			this.button.OnPressed -= this.OnButton;
		}
	}
	
	#endregion
}
