/*
 * Component that holds a language string set on each instance and has no behaviour of its own.
 */
using UnityEngine;


public class Languages : MonoBehaviour {
	
	public string language;
	
	
}
