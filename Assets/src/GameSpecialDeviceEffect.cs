/*
 * Draws the vision mode's full-screen noise overlay, which GameSpecialDevice shows with On and
 * hides with Off. Start pins the background lines just outside the GUI camera's visible extents,
 * and Update scrolls the background up and down. GameSpecialDevice reads speedtime and may lower
 * it to time its scan waits.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameSpecialDeviceEffect : MonoBehaviour {

	public Transform upperBgLine, lowerBgLine, background, upperLine, lowerLine;
	public GameObject lines;
	
	tk2dCamera guicamera;
	
	bool isDownMove = true;
	bool isStart = false;
	public float backgroundspeed = 5f;
	public float speedtime = 1f;
	
	// Use this for initialization
	void Start () {
		// A tk2dCamera is expected on the root of this object's hierarchy.
		guicamera = transform.parent.root.GetComponent<tk2dCamera>();
		
		SetupBgLines();
		isStart = true;
	}
	
	public void On() {
		gameObject.SetActive(true);
	}
	
	public void AnimateLines() {
	}
	
	IEnumerator LinesAnimation() {
		lines.SetActive(true);
		
		upperLine.localPosition = new Vector3(upperLine.localPosition.x, guicamera.ScreenExtents.yMax + 50f, upperLine.localPosition.z);
		lowerLine.localPosition = new Vector3(lowerLine.localPosition.x, guicamera.ScreenExtents.yMin - 50f, lowerLine.localPosition.z);
		
		float t = 0f;
		while (t<speedtime) {
			upperLine.localPosition = new Vector3(upperLine.localPosition.x, Mathf.Lerp(guicamera.ScreenExtents.yMax + 50f, guicamera.ScreenExtents.yMin - 50f, t/speedtime), upperLine.localPosition.z);
			lowerLine.localPosition = new Vector3(lowerLine.localPosition.x, Mathf.Lerp(guicamera.ScreenExtents.yMin - 50f, guicamera.ScreenExtents.yMax + 50f, t/speedtime), lowerLine.localPosition.z);
			yield return 0;
			t+=Time.deltaTime;
		}

		lines.SetActive(false);
	}
	
	public void Off() {
		try {
			// guicamera is null until Start runs, so Off may be called on an effect that has never
			// started.
			if (guicamera != null) {
				upperLine.localPosition = new Vector3(upperLine.localPosition.x, guicamera.ScreenExtents.yMax + 5f, upperLine.localPosition.z);
				lowerLine.localPosition = new Vector3(lowerLine.localPosition.x, guicamera.ScreenExtents.yMin - 5f, lowerLine.localPosition.z);
			}
			gameObject.SetActive(false);
		} catch (Exception) {
			LogCallback.Instance.Trace("Off isStart " + isStart, string.Empty);
		}
	}
	
	void SetupBgLines() {
		upperBgLine.localPosition = new Vector3(upperBgLine.localPosition.x, guicamera.ScreenExtents.yMax + 5f, upperBgLine.localPosition.z);
		lowerBgLine.localPosition = new Vector3(lowerBgLine.localPosition.x, guicamera.ScreenExtents.yMin - 5f, lowerBgLine.localPosition.z);
	}
	
	// Update is called once per frame
	void Update () {
		// The step is per frame, not scaled by time: at speed 5 the background needs 90 frames to
		// travel from 0 to -450, then it reverses.
		background.localPosition = new Vector3(background.localPosition.x, background.localPosition.y - (isDownMove ? backgroundspeed : -backgroundspeed), background.localPosition.z);
		if (isDownMove)
		if (background.localPosition.y <= -450f) {
			isDownMove = false;
		}
		if (!isDownMove)
		if (background.localPosition.y >= 0f) {
			isDownMove = true;
		}
	}
}
