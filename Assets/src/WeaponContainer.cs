using UnityEngine;

/// <summary>
/// Marker component; its name without _Container selects the rifle part parented under it.
/// </summary>
public class WeaponContainer : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
