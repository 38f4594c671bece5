/*
 * Moves a menu section's listed elements and background along with its root. Each frame it adds
 * the root's movement since the last frame to them. With zero set, the root is pinned to the
 * origin and only the background is shifted.
 */
using System.Collections.Generic;
using UnityEngine;

/*
	DESCRIPTION:
	
	This script should be attached to a parent-element of a menu-section. 
	It contains reference to all the child-elements of the section, only this section.
*/		
public class MenuElements : MonoBehaviour
{
	private Vector3 oldPos;
	
	public Transform background;
	public Transform bottomMenu;
	public Transform[] elements;
	public bool zero;
	public int historyIndex = 0;
	public Dictionary<string,object> args = new Dictionary<string, object>();
	
	void Start () 
	{
		if(zero)
		{
			// oldPos is still zero in Start, so a root at (3,0,0) moves the background 3 left and
			// the root goes to the origin.
			if(background)
				background.transform.position = new Vector3(background.transform.position.x - transform.position.x - oldPos.x, 
			                                            background.transform.position.y - transform.position.y - oldPos.y,
			                                            background.transform.position.z - transform.position.z - oldPos.z);
			transform.position = Vector3.zero;
		}
	}
	
	void Update()
	{
		if(transform.position != oldPos)
		{
			if(!zero)
			{
				// Moving the root from (0,0,0) to (2,1,0) shifts every element and the background
				// by (2,1,0).
				foreach(Transform trn in elements)
					trn.position = new Vector3(trn.position.x + transform.position.x - oldPos.x, 
				                           trn.position.y + transform.position.y - oldPos.y,
				                           trn.position.z + transform.position.z - oldPos.z);
				if(background)
					background.transform.position = new Vector3(background.transform.position.x + transform.position.x - oldPos.x, 
				                                            background.transform.position.y + transform.position.y - oldPos.y,
				                                            background.transform.position.z + transform.position.z - oldPos.z);
			}
			else
			{
				// The root is reset first, so the background moves by minus the previous root
				// position.
				transform.position = Vector3.zero;
				if(background)
					background.transform.position = new Vector3(background.transform.position.x - transform.position.x - oldPos.x, 
				                                            background.transform.position.y - transform.position.y - oldPos.y,
				                                            background.transform.position.z - transform.position.z - oldPos.z);
			}
		}
		// Stored every frame so the next frame compares against the latest position.
		oldPos = transform.position;
	}
}
