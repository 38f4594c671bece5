/*
 * Shows the translation of wordIndex in the attached tk2dTextMesh, and redraws it on each
 * Localization refresh or setWordIndex call.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dTextMesh))]
public class LocalizationTextMesh : MonoBehaviour
{
	protected tk2dTextMesh textMesh;
	
	public string wordIndex = string.Empty;
	public string languageOverride = string.Empty;
	
	void Start () 
	{
		SetWord();
		Localization.OnRefresh += this.OnRefresh;
	}
	
	protected virtual void SetWord () 
	{
		textMesh = GetComponent<tk2dTextMesh>();

		var translation = string.Empty;
		// A two-character languageOverride fixes this label to that language. Any other length
		// uses the current language.
		if (languageOverride.Length == 2) {
			translation = Localization.GetTranslationForWordWithLang(Localization.GetWord(wordIndex), languageOverride);
		} else {
			translation = Localization.GetTranslationForWordIndex(wordIndex);
		}
		
		// maxChars is raised to the translation length so the whole string fits, and Commit
		// applies the change.
		textMesh.maxChars = translation.Length;
		textMesh.text = translation;
		textMesh.Commit();
	}
	
	public void OnRefresh()
	{
		SetWord();
	}
	
	public void setWordIndex(string index)
	{
		wordIndex = index;
		SetWord();
	}
	
	void OnDestroy()
	{
		Localization.OnRefresh -= this.OnRefresh;
	}
}
