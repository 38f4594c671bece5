using UnityEngine;

/// <summary>
/// Simply allows to edit and animate sprites and text meshes even without playing a scene.
/// It simply has to be attached to any game object containing a sprite or text mesh.
/// </summary>
[ExecuteInEditMode]
public class tk2dAnimationAdapter : MonoBehaviour {
	tk2dBaseSprite sprite;
	tk2dTextMesh textMesh;
	
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	
	public Color textColor = Color.white;
	public Vector3 textScale = Vector3.one;
		
	/// <summary>
	/// Copies the current sprite and text values into the fields, so the first LateUpdate keeps
	/// them.
	/// </summary>
	void Start () {
		sprite = GetComponent<tk2dBaseSprite>();
		textMesh = GetComponent<tk2dTextMesh>();
		
		if (sprite != null) {
			color = sprite.color;
			scale = sprite.scale;
		}
		if (textMesh != null) {
			textColor = textMesh.color;
			textScale = textMesh.scale;
		}
	}
	
	void LateUpdate () {
		DoUpdate();
	}
	
	/// <summary>
	/// Rebuilds only when a value differs, since Build and Commit regenerate the mesh.
	/// </summary>
	void DoUpdate() {
		if (sprite != null) {
			if (sprite.color != color || sprite.scale != scale) {
				sprite.color = color;
				sprite.scale = scale;
				sprite.Build();
			}
		}
		
		if (textMesh != null) {
			if (textMesh.color != textColor || textMesh.scale != textScale) {
				textMesh.color = textColor;
				textMesh.scale = textScale;
				textMesh.Commit();
			}
		}
	}
}
