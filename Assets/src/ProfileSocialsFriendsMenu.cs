/*
 * Fills a scroll list with one row per invited squad member each time the menu is enabled.
 * OnEnable clears the old rows and shows the loading object, then On starts GetItems. GetItems
 * waits a quarter second under the inprocess guard, and OnGetItems then creates a row for each
 * member, swaps loading for content and sizes the scroll area.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProfileSocialsFriendsMenu : MonoBehaviour {
	public SocialsStatiscticsMenu socialsStatiscticsMenu;
	public GameObject loadinggo;
	public GameObject contentgo;
	public GameObject friendprefab;
	public tk2dUIScrollableArea scroll;
	/// <summary>
	/// Set while a load is pending, so a second GetItems does nothing; cleared after rows are built
	/// or on disable.
	/// </summary>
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
		foreach(SquadMember sm in PlayerProfile.Instance.invited_members) {
			GameObject ele = (GameObject)Instantiate(friendprefab);
			ele.transform.parent = scroll.contentContainer.transform;
			// Rows stack downward 113.4 units apart, so the third row (i = 2) sits at y = -226.8.
			ele.transform.localPosition = new Vector3(0f, i * 113.4f * -1f, 0f);
			ProfileSocialsFriendsElement pse = ele.GetComponent<ProfileSocialsFriendsElement>();
			pse.Init(sm.name);
			i++;
		}
		loadinggo.SetActive(false);
		contentgo.SetActive(true);
	
		if(i>0) {
			// Adds 283.5, which is 2.5 rows of 113.4, past the measured content.
			scroll.ContentLength = scroll.MeasureContentLength() + 283.5f;
			scroll.Value = 1f;
			scroll.contentContainer.transform.localPosition = new Vector3(0f, 0f, 32f);
		}
		
		if(updateTime != Int64.MaxValue) StartCoroutine("Refresh");
		
		inprocess = false;
	}

	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Polls once a second until the UTC Unix time reaches updateTime, then clears and reloads the
	/// list.
	/// </summary>
	IEnumerator Refresh() {
		yield return new WaitForSeconds(1);
		if(Util.GetUTCUnixTimeSecsLikeInt() < updateTime) StartCoroutine("Refresh"); else {
			Reset();
			On();
		}
	}
}
