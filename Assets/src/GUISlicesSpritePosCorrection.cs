/*
 * Every frame sets local x to the sprite's width plus offset, or minus offset when inverted,
 * without using the sprite's position.
 */
using UnityEngine;

public class GUISlicesSpritePosCorrection : MonoBehaviour {

	public tk2dSlicedSprite sprite;
	public float offset = 0f;
	public bool inverted;

	void Start () {
		RecalculatePosition();
	}

	void Update () {
		RecalculatePosition();
	}

	private void RecalculatePosition()
	{
		transform.localPosition = new Vector3((!inverted)?sprite.dimensions.x + offset:sprite.dimensions.x - offset, transform.localPosition.y, transform.localPosition.z);
	}

}
