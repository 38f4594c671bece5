/*
 * Holds references to a rating button's label, value and fill sprites.
 */
using UnityEngine;

public class MenuRatingButtonLook : MonoBehaviour {
	
	public tk2dTextMesh label;
	public tk2dTextMesh value;
	public tk2dSlicedSprite fill;
	public tk2dSlicedSprite backFill;
	
	void Start () {
		
	}
}
