/*
 * Component with empty Start and Update methods, so attaching it adds no behaviour.
 */
using UnityEngine;

public class SoundsObj : MonoBehaviour {

	void Start () {
	    
	}
	
	void Update () {
	    
	}
}
