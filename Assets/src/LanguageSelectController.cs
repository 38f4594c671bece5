/*
 * Fills a selector popup with one cell per entry in Localization.languages and switches the game
 * language when a cell is picked.
 */
using UnityEngine;

public class LanguageSelectController : GUISelectorBase<Localization.Language>
{
	protected override void OnStart()
	{
		setCurrent(Localization.GetCurrentLanguage());
	}

	protected override int OnCount()
	{
		return Localization.languages.Count;
	}

	/// <summary>
	/// Each cell is a new LanguageElement instance showing the language name and the flag sprite
	/// that ServerData.flagInfo gives for flag_id. Its OnSelect leads to OnSelectItem.
	/// </summary>
	protected override GameObject OnCell(int i)
	{
		var prefab = Resources.Load<GameObject>("Prefabs/GUI/LanguageElement");

		var lang = Localization.languages[i];

		var element = Instantiate(prefab) as GameObject;
		var name = element.GetComponentInChildren<tk2dTextMesh>();
		name.text = lang.name;

		var country = element.GetComponentInChildren<tk2dSprite>();
		country.SetSprite(ServerData.flagInfo[lang.flag_id].name);

		var ctrl = element.GetComponent<LanguageElement>() as LanguageElement;
		ctrl.language = lang;

		ctrl.OnSelect += OnSelectItem;

		return element;
	}

	/// <summary>
	/// The language is applied locally, saved to the server by numeric ID and to PlayerPrefs as
	/// language_str. Refresh then makes subscribed labels redraw.
	/// </summary>
	void OnSelectItem(Localization.Language lang)
	{
		//close popup
		Close();

		//set
		Localization.SetCurrentLanguage(lang.str_id);
		SocketServerLink.Instance.SaveLanguage (Localization.FindLanguageID(lang.str_id));
		setCurrent (lang.str_id);
		
		//Tell listeners we changed languages
		Localization.Refresh();

		PlayerPrefs.SetString("language_str", lang.str_id);
		
		MenuRankpoints menuRankpoints = FindObjectOfType(typeof(MenuRankpoints)) as MenuRankpoints;
		if (menuRankpoints != null)
			menuRankpoints.CalculateRankproints();
	}

	/// <summary>
	/// Expects val to match a str_id in Localization.languages.
	/// </summary>
	void setCurrent(string val)
	{
		var lang = Localization.languages.Find(r => val == r.str_id);

		var name = current.GetComponentInChildren<tk2dTextMesh>();
		name.text = lang.name;

		var country = current.GetComponentInChildren<tk2dSprite>();
		country.SetSprite(ServerData.flagInfo[lang.flag_id].name);
	}
}
