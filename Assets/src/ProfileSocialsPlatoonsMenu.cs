/*
 * Builds a scrolling list of the player's platoon history each time the menu is enabled. Reset
 * removes old rows, and On starts GetItems, which waits a quarter second behind the inprocess
 * flag. It then calls OnGetItems, which fills one row per entry with a translated platoon label
 * and a join-to-leave date range, shows the content and sizes the scroll area.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProfileSocialsPlatoonsMenu : MonoBehaviour {
	public GameObject loadinggo;
	public GameObject contentgo;
	public GameObject squadprefab;
	public tk2dUIScrollableArea scroll;
	private bool inprocess = false;
	
	private long updateTime;
	
	void OnEnable () {
		Reset();
		On();
	}
	
	public void On() {
		StartCoroutine(GetItems());
		updateTime = Int64.MaxValue;
	}
	
	public void Reset() {
		List<GameObject> childs = new List<GameObject>();
		foreach(Transform child in scroll.contentContainer.transform)
			childs.Add(child.gameObject);
		childs.ForEach(child => Destroy(child));
		loadinggo.SetActive(true);
		contentgo.SetActive(false);
	}

	
	void OnDisable () {
		StopCoroutine("GetItems");
		inprocess = false;
	}
	
	IEnumerator GetItems () {
		if(!inprocess) {
			inprocess = true;

			loadinggo.SetActive(true);
			contentgo.SetActive(false);
			yield return new WaitForSeconds(0.25f);
			OnGetItems();
		}
	}

	void OnGetItems () {
		int i = 0;
		foreach(PlayerProfile.PlatoonHistory sh in PlayerProfile.Instance.platoon_history) {
			GameObject ele = (GameObject)Instantiate(squadprefab);
			ele.transform.parent = scroll.contentContainer.transform;
			// Rows are 113.4 units apart going down, so the fourth row (i = 3) is at y = -340.2.
			ele.transform.localPosition = new Vector3(0f, i * 113.4f * -1f, 0f);
			ProfileSocialsSquadsElement pse = ele.GetComponent<ProfileSocialsSquadsElement>();
			string date = string.Empty;

			DateTime dtl = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
			// join holds Unix seconds; the UTC instant is converted to the device's local time
			// before formatting.
			dtl = dtl.AddSeconds(sh.join).ToLocalTime();

			// Formatted as "dd MMM yyyy" in the culture of the current language, uppercased, then
			// followed by a dash separator.
			date = String.Format(System.Globalization.CultureInfo.CreateSpecificCulture(Localization.currentLanguage.ToString()), "{0:dd MMM yyyy}", dtl).ToUpper() + " - ";
			// A leave of zero or less means the platoon is still current, so the range ends in an
			// ellipsis instead of a date.
			if(sh.leave > 0) {
				DateTime dte = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
				dte = dte.AddSeconds(sh.leave).ToLocalTime();
				date += String.Format(System.Globalization.CultureInfo.CreateSpecificCulture(Localization.currentLanguage.ToString()), "{0:dd MMM yyyy}", dte).ToUpper();
			} else {
				date += "...        ";
			}
			// The label key repeats the type around an X, so type 4 looks up PROFILE_PLATOON_4X4.
			pse.Init((Localization.GetTranslationForWordIndex("PROFILE_PLATOON_" + sh.type + "X" + sh.type) + " " + sh.name.ToString()), date);
			i++;
		}
		loadinggo.SetActive(false);
		contentgo.SetActive(true);
	
		if(i>0) {
			// Unlike the friends list, no padding is added to the measured length.
			scroll.ContentLength = scroll.MeasureContentLength();
			scroll.Value = 1f;
			scroll.contentContainer.transform.localPosition = new Vector3(0f, 0f, 32f);
		}
		
		if(updateTime != Int64.MaxValue) StartCoroutine("Refresh");
		
		inprocess = false;
	}
	
	IEnumerator Refresh() {
		yield return new WaitForSeconds(1);
		if(Util.GetUTCUnixTimeSecsLikeInt() < updateTime) StartCoroutine("Refresh"); else {
			Reset();
			On();
		}
	}
}
