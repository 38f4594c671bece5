/*
 * Makes a short-lived physics object: it is pushed left and up with a random spin, then destroyed
 * one second later.
 */
using System.Collections;
using UnityEngine;

public class CaseController : MonoBehaviour
{
	private void Start()
	{
		base.GetComponent<Rigidbody>().AddForce(new Vector3(-80f, 40f, 0f));
		// Each torque axis is a random integer from -50 to 49.
		base.GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-50, 50), Random.Range(-50, 50), Random.Range(-50, 50)));
		base.StartCoroutine("Lifetime");
	}

	private IEnumerator Lifetime()
	{
		yield return new WaitForSeconds(1f);
		Object.Destroy(base.gameObject);
	}
}
