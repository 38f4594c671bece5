/*
 * Sets a text input's placeholder to the translation of emptyWordIndex, and sets it again whenever
 * Localization raises OnRefresh.
 */
using UnityEngine;
public class LocalizationTextInput : MonoBehaviour
{
	private tk2dUITextInput input;
	
	public string emptyWordIndex = string.Empty;
	
	void Awake()
	{
		SetWord();
		Localization.OnRefresh += this.OnRefresh;
	}
	
	void SetWord()
	{
		// The input is looked up once and reused on later refreshes.
		if(input == null)
		{
			input = GetComponent<tk2dUITextInput>();
		}
		
		string str = Localization.GetTranslationForWord(Localization.GetWord(emptyWordIndex));
		if(input != null)
		{
			input.emptyDisplayText = str;
		}
	}
	
	void OnRefresh()
	{
		SetWord();
	}
	
	void OnDestroy()
	{
		Localization.OnRefresh -= this.OnRefresh;
	}
}
