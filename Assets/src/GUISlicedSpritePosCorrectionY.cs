/*
 * Every frame copies the sprite's world x and local y into this object's local position, keeping
 * its own z.
 */
using UnityEngine;

public class GUISlicedSpritePosCorrectionY : MonoBehaviour {

	public tk2dSlicedSprite sprite;

	private void Start () {
		RecalculatePosition();
	}

	private void Update () {
		RecalculatePosition();
	}

	private void RecalculatePosition()
	{
		transform.localPosition = new Vector3(sprite.transform.position.x, sprite.transform.localPosition.y, transform.localPosition.z);
	}

}
