/*
 * Holds the values that GUISelector passes to its OnSelect handler when this element is chosen.
 */
using UnityEngine;

public class GUISelectorElement : MonoBehaviour {

	public int intValue;
	public float floatValue;
	public string stringValue;
	public GameObject gameObjectValue;
	public UnityEngine.Object objectValue;
}
