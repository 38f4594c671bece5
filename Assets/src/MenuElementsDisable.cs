/*
 * Hides a menu's background and element objects at startup and lets callers show or hide them,
 * using MenuElements when present, otherwise MenuPoseControl's element list.
 */
using UnityEngine;

public class MenuElementsDisable : MonoBehaviour {
	
	MenuElements menuElements;
	
	void Start(){
		Enable(false);
	}
	
	public void Enable(bool val){
		
		// The component is looked up on every call, so Enable works even when called before Start.
		menuElements = GetComponent<MenuElements>();
		
		if( menuElements ) {
		
			if( menuElements.background ){
		    	menuElements.background.gameObject.SetActive(val);
		  	} 
		
			foreach( Transform g in menuElements.elements) {
		    	g.gameObject.SetActive(val);
			}
		
		} else {
			
			MenuPoseControl poseControl =  GetComponent<MenuPoseControl>();
			foreach( Transform g in poseControl.elements) {
		    	g.gameObject.SetActive(val);
			}
			
			
		}
	
	}
}
