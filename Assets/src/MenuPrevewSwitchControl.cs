/*
 * When the sibling preview menu switches instantly to an object, reads that object's ItemTypes
 * item and stores it as the globally selected item.
 */
using UnityEngine;

public class MenuPrevewSwitchControl : MonoBehaviour {

	private PreviewMenuElements menu;
	void Start () {
		menu = this.GetComponent<PreviewMenuElements>();
		menu.OnSwitchInstant += OnSwitchInstant;
	}

	private void OnSwitchInstant( GameObject obj ) {
		SniperArena.currentItem = obj.GetComponent<ItemTypes>().item;
		if(SniperArena.APP_DEBUGMODE) Debug.Log( SniperArena.currentItem );
	}
}
