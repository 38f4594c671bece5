/*
 * Each frame, moves every listed transform by the distance this object moved since the previous
 * frame, so they follow it without being parented to it.
 */
using UnityEngine;

public class MenuPoseControl : MonoBehaviour {
	public Transform[] elements;
	private Vector3 oldPos;
	void Update () {
		if( this.transform.position != oldPos ){
			foreach( Transform elem in elements){
				elem.position = new Vector3( elem.position.x+this.transform.position.x-oldPos.x, elem.position.y+this.transform.position.y-oldPos.y, elem.position.z+this.transform.position.z-oldPos.z );
			}
		}
		// oldPos starts at zero, so on the first Update the elements shift by this object's whole
		// starting position.
		oldPos = this.transform.position;
	}
}
