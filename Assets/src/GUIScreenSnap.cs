/*
 * When side is left, sets local x each frame to the negated right screen extent plus offset; the
 * other sides leave the position unchanged.
 */
using UnityEngine;

public class GUIScreenSnap : MonoBehaviour {

	public enum Sides {left,top,right,down};

	public Sides side;

	public float offset = 0;

	// Update is called once per frame
	void Update () {
	
		if(side == Sides.left)
		{
			transform.localPosition = new Vector3(tk2dCamera.Instance.ScreenExtents.xMax*-1+offset, transform.localPosition.y, transform.localPosition.z);

		}

	}
}
