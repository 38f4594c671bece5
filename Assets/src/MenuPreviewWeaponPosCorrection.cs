/*
 * Sets this transform's local position from the first preset whose weaponType matches. With no
 * match, the position stays unchanged.
 */
using UnityEngine;

public class MenuPreviewWeaponPosCorrection : MonoBehaviour {

	
	[System.Serializable]
	
	public class Preset {
		public int weaponType;
		public Vector3 position;
	}
	
	public Preset[] presets;
	
	void OnEnable(){
	}
	
	public void CorrectPose( int weaponType ) {
		foreach( Preset preset in presets ){
			if( preset.weaponType == weaponType){			
				transform.localPosition = preset.position;
				break;
			}
		}
	}
}
