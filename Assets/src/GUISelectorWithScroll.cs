/*
 * A chat-region drop-down with one cell per entry in ServerData.chat_regions, each labelled by a
 * localization key built from the region name. Choosing a cell closes the list, sends the region
 * id to the socket server, updates the header label and resets the chat room.
 */
using UnityEngine;
using System;

public class GUISelectorWithScroll : GUISelectorBase<ChatRegion> {

	public LanguageSelectController language_selector;
	
	protected override void OnStart ()
	{
		// The header is looked up by id, so running it before the sort does not affect which
		// region is found.
		setCurrent(SAUser.chat_region);
        ServerData.chat_regions.Sort();
	}
	
	protected override int OnCount ()
	{
		return ServerData.chat_regions.Count;
	}
	
	/// <summary>
	/// Opening this drop-down closes the language selector first.
	/// </summary>
	public override void OnDrop()
	{
		language_selector.Close();
		base.OnDrop();
	}
	
	protected override GameObject OnCell (int i)
	{

        // The prefab is loaded again for every cell on every rebuild.
        GameObject baseprefab = Resources.Load<GameObject>("Prefabs/GUI/ChatRegionElement");
		
		var chat_region = ServerData.chat_regions[i];
		
		var go = (GameObject)MonoBehaviour.Instantiate(baseprefab);
		
		tk2dTextMesh mesh = go.GetComponentInChildren<tk2dTextMesh>();
		
		LocalizationTextMesh localizator = mesh.gameObject.AddComponent<LocalizationTextMesh>();
		localizator.setWordIndex("CHAT_REGION_"+chat_region.name);

		ChatRegionElement element = go.GetComponent<ChatRegionElement>();
		element.chatRegion = chat_region;
		element.OnSelect += OnSelectItem;

		return go;
	}

	void OnSelectItem (ChatRegion chatRegion)
	{
		Close();

		SocketServer.Instance.SaveChatRegion(chatRegion.id);

		setCurrent(chatRegion.id);
		ChatRoom.ResetRoom();
	}

	private string GetLocalizedString(string chat_region)
	{

		string wordIndex = "CHAT_REGION_"+chat_region;
		var localizated_str = Localization.GetTranslationForWordIndex(wordIndex);
		
		return string.IsNullOrEmpty(localizated_str)?chat_region:localizated_str;

	}

	private void setCurrent(int val)
	{
		// The id must match a region in the list; otherwise Find yields null.
		ChatRegion chatRegion = ServerData.chat_regions.Find(r => val == r.id);

		// Adds the localization component to the header if it is missing, then points it at the
		// region's key.
		LocalizationTextMesh mesh = current.GetComponent<LocalizationTextMesh>();

		if(mesh == null)
		{
			mesh = current.gameObject.AddComponent<LocalizationTextMesh>();
		}

		mesh.setWordIndex("CHAT_REGION_"+chatRegion.name);
	}
}
