/*
 * Hides the loader once the bar reads exactly 1, and pins this object to its parent's origin every
 * frame.
 */
using UnityEngine;

public class MenuLoader : MonoBehaviour 
{
	public GameObject loader;
	public tk2dUIProgressBar progressbar;
	
	void Update () 
	{
		if(progressbar.Value==1) {
			loader.SetActive(false);
		}
		transform.localRotation=Quaternion.identity;
		transform.localPosition=Vector3.zero;
	}
}
