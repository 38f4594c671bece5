/*
 * Waits waitTime seconds after the object starts, then plays buttonSound through its own
 * AudioSource or, lacking one, at the world origin.
 */
using UnityEngine;
using System.Collections;

public class PlaySoundWaitTime : MonoBehaviour {
	public AudioClip buttonSound;
	public float waitTime;
	
	
	IEnumerator Start()
	{
		yield return new WaitForSeconds(waitTime);
		
		AudioSource source = GetComponent<AudioSource>();
		if (source!=null){
			source.clip = buttonSound;
			source.Play();
		}
		else{
			AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero);
		}
	}
	
}
