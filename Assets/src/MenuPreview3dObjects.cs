/*
 * Lists 3D preview objects with show and hide scales. Start resets every entry to a show scale of
 * one and a hide scale of zero, replacing inspector values.
 */
using UnityEngine;

public class MenuPreview3dObjects : MonoBehaviour {

	[System.Serializable]

	public class PreviewElement3D {
		public Transform obj;
		public Vector3 showScale;
		public Vector3 hideScale;
	}
	
	public PreviewElement3D[] elements;
	
	void Start () {
		foreach( PreviewElement3D element in elements ){
			element.showScale = 	Vector3.one;
			element.hideScale =		Vector3.zero;
		}
	}
}
