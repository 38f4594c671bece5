/*
 * Handles a bullet reaching its target: it spawns blood for hits on enemy body parts and hands the
 * bullet back to its shooter script for removal.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameBullet : MonoBehaviour {

	public GameObject target;
	public GameShoot parentScript;
	public GameObject bloodPrefab;

	static Dictionary<string, int> ark;	

	public void OnTarget(GameObject hit_point = null)
	{
		if(target != null) {
			bool is_human = false;
			switch(target.tag) {
			case "EnemyHead":
				is_human = true;
				break;
			case "EnemyBody":
				is_human = true;
				break;
			case "EnemyArms":
				is_human = true;
				break;
			case "EnemyLegs":
				is_human = true;
				break;
			default:
				is_human = false;
				break;
			}
			// Objects whose name contains "HitTransform" also count as human hits, even without an
			// enemy tag.
			if (!is_human && target.name.Contains("HitTransform")) {
				is_human = true;
			}
			if (is_human) {
				if(hit_point != null) {
					Instantiate(bloodPrefab, hit_point.transform.position, hit_point.transform.rotation);
				} else {
					Instantiate(bloodPrefab, transform.position, transform.rotation);
				}
			}
		}
		// Runs even when target is null, so each bullet with a parent script is handed back.
		if(parentScript != null) {
			parentScript.DestroyBullet(gameObject);
		}
	}
}
