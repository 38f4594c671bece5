/*
 * At start, sets each listed sliced sprite and this object's box collider to the same width,
 * derived from the GUI camera's screen extents.
 */
using UnityEngine;

public class ShopMenuButton : MonoBehaviour {
	public tk2dSlicedSprite[] slicedSprites;
	private tk2dCamera guicamera;
	
	void Start () {
		guicamera = tk2dCamera.Instance;
		
		// Twice xMax, minus four 24-unit gaps and 108 more, split three ways: an xMax of 512 gives
		// (1024-204)/3 ≈ 273.3.
		float width = (guicamera.ScreenExtents.xMax*2f - 24f*4f - 108f) / 3f;
		
		
		foreach (tk2dSlicedSprite sprite in this.slicedSprites){
			sprite.dimensions = new Vector2(width, sprite.dimensions.y);
		}
		gameObject.GetComponent<BoxCollider>().size = 
			new Vector3(width,
			            gameObject.GetComponent<BoxCollider>().size.y,
			            gameObject.GetComponent<BoxCollider>().size.z);
	}
}
