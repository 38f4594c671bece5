/*
 * Turns this object on every frame to face the target Transform's position.
 */
using UnityEngine;

public class LookAt : MonoBehaviour {

    public Transform target;

	void Update () {
        transform.LookAt(target.position);
	}
}
