/*
 * Sets this transform's local scale from the first preset whose weaponType matches. With no match,
 * the scale stays unchanged.
 */
using UnityEngine;


public class MenuPreviewWeaponSizeCorrection : MonoBehaviour {

	[System.Serializable]
	
	public class Preset {
		public int weaponType;
		public Vector3 localScale;
	}
	
	public Preset[] presets;
	
	void OnEnable(){
	}
	
	public void CorrectScale( int weaponType ) {
		foreach( Preset preset in presets ){
			if( preset.weaponType == weaponType){			
				transform.localScale = preset.localScale;
				break;
			}
		}
	}
}
