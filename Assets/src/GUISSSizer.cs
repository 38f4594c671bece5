/*
 * Widens this object's sliced sprite once at start to fit its label's text, then resizes the
 * parent's box collider to match the new size.
 */
using UnityEngine;


public class GUISSSizer : MonoBehaviour {

	public tk2dTextMesh textMesh;

	private tk2dSlicedSprite sprite;

	public float spacing = 50f;

	void Start () {

		sprite = GetComponent<tk2dSlicedSprite>();

		// The width is the label's estimated text width plus spacing, and the height keeps its
		// current value.
		sprite.dimensions = new Vector2(textMesh.GetEstimatedMeshBoundsForString(textMesh.text).size.x+spacing, sprite.dimensions.y);

		transform.parent.GetComponent<BoxCollider>().size = new Vector3(sprite.dimensions.x, sprite.dimensions.y,transform.parent.GetComponent<BoxCollider>().size.z);

	}

}
