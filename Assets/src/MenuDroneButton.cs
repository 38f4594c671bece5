using UnityEngine;

public class MenuDroneButton : MonoBehaviour {
	
	/// <summary>
	/// Type is only stored here, and this class has no logic of its own.
	/// </summary>
	public int type;
	// Use this for initialization
	void Start () {
	
	}
}
