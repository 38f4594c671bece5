/*
 * Localized label whose translation is a format string filled with m_args. Setting args or calling
 * SetWordIndex redraws it at once.
 */
using UnityEngine;

public class LocalizationTextMeshWithArgs : LocalizationTextMesh
{
	private object[] m_args;
	
	public object[] args
	{
		set
		{
			m_args = value;
			OnRefresh();
		}
	}
	
	public void SetWordIndex (string index, object[] args)
	{
		this.wordIndex = index;
		this.m_args = args;
		this.SetWord();
	}
	
	protected override void SetWord()
	{
		textMesh = GetComponent<tk2dTextMesh>();
		var word = Localization.GetWord(wordIndex);
		var translation = Localization.GetTranslationForWord(word);
		
		// For example, a translation "{0} kills" with args {5} shows "5 kills". languageOverride
		// is not used here.
		translation = (m_args != null) ? string.Format(translation, m_args) : translation;
		textMesh.maxChars = translation.Length;
		textMesh.text = translation;
		textMesh.Commit();
	}
}
