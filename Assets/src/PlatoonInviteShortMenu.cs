/*
 * Builds five invite rows, one for each platoon size from 2 to 6. Each row compares the viewed
 * profile's platoons (PlayerProfile.Instance) with the signed-in user's platoons (SAUser).
 * OnEnable subscribes to the invite-ok event, clears the rows and starts GetItems, which waits
 * 0.25 s and then builds them; inprocess stops overlapping builds. A successful invite records the
 * platoon id and rebuilds at once. The one-second Refresh loop runs only when updateTime is below
 * long.MaxValue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using System;

public class PlatoonInviteShortMenu : MonoBehaviour {
	public GameObject loadinggo;
	public GameObject contentgo;
	public GameObject squadsInvitePrefab;
	public tk2dUIScrollableArea scroll;
	public tk2dSlicedSprite border;
	/// <summary>
	/// Set while a build is pending and cleared when OnGetItems finishes or the menu is disabled.
	/// </summary>
	bool inprocess = false;
	long updateTime;

    void OnEnable () {
		SocketServer.Instance.OnPlatoonInviteOk += OnPlatoonInviteOk;
		Reset();
		On();
	}

	public void On() {
		StartCoroutine(GetItems());
		// Set to MaxValue so the build that follows does not start the Refresh loop.
		updateTime = long.MaxValue;
	}

	public void Reset() {
		List<GameObject> list = new List<GameObject>();
		foreach (Transform child in scroll.contentContainer.transform) {
			list.Add(child.gameObject);
		}
		list.ForEach(child => Destroy(child));
		loadinggo.SetActive(true);
		contentgo.SetActive(false);
	}

	void OnDisable() {
		SocketServer.Instance.OnPlatoonInviteOk -= OnPlatoonInviteOk;
		StopCoroutine("GetItems");
		// Cleared so the next OnEnable can start a build again.
		inprocess = false;
	}

	void OnPlatoonInviteOk() {
		// Records the invited platoon and rebuilds without the delay, so the row now shows the
		// already-invited text.
		PlayerProfile.Instance.platoon_invites.Add(SocketServer.platoon_invite_platoon_id);
		Reset();
		OnGetItems();
	}

	IEnumerator GetItems() {
        // A second call while a build is pending does nothing.
        if (inprocess) {
			yield break;
		}
		inprocess = true;

		loadinggo.SetActive(true);
		contentgo.SetActive(false);

		yield return new WaitForSeconds(0.25F);

		OnGetItems();
	}

    void OnGetItems()
    {
        float _removeFromLeft = 96;

        int i = 0;
        tk2dCamera _guicamera = GameObject.FindGameObjectWithTag("GuiCamera").GetComponent<tk2dCamera>();
        float _xscale = (_guicamera.ScreenExtents.xMax * 2.0f - _removeFromLeft) / 1900.0f;

        for (i = 0; i < 5; i++)
        {
            GameObject go = Instantiate(squadsInvitePrefab) as GameObject;
            go.transform.parent = scroll.contentContainer.transform;
            // Rows stack downward, 113.4 units apart; the fifth row sits at -453.6.
            go.transform.localPosition = new Vector3(0, i * 113.4F * -1.0f, 0);

            PlatoonInviteShortRow eisr = go.GetComponent<PlatoonInviteShortRow>();
            eisr.border = border;
            
            // Row index 0..4 maps to platoon sizes 2..6.
            int type = i+2;
            Platoon platoon = PlayerProfile.Instance.MemberOfPlatoonType(type);
            eisr.user_id = PlayerProfile.Instance.user_id;
            eisr.platoon_id = platoon != null ? platoon.id : 0;
            eisr.type = type;
            eisr.Type.text = Localization.GetTranslationForWordIndex("PROFILE_PLATOON_" + type + "X" + type);
            Platoon squad = SAUser.MemberOfPlatoonType(type);
            // Label priority: the viewed profile's platoon name; "not in platoon" on the user's
            // own profile; "can't invite" when the user has no platoon of this size; "full" when
            // its member count equals its size; otherwise blank.
            if (platoon != null)
                eisr.Name.text = platoon.name;
            else if (eisr.user_id == SAUser.USER_DB_ID) {
                eisr.Name.text = Localization.GetTranslationForWordIndex("PLAYER_NOT_IN_PLATOON");
            }
			else if (SAUser.MemberOfPlatoonType(type)==null) {
                eisr.Name.text = Localization.GetTranslationForWordIndex("PLAYER_CANT_INVITE_INTO_PLATOON");
            }
            else if (squad!=null && squad.members.Length == squad.type)
            {
                eisr.Name.text = Localization.GetTranslationForWordIndex("PLAYER_PLATOON_FULL");
            }
            else
            {
                eisr.Name.text = "";
            }
            // Overrides any label chosen above once the profile has an invite to the user's
            // platoon of this size.
            if (squad != null && PlayerProfile.Instance.IsInvitedToPlatoon(squad.id))
            {
                eisr.Name.text = Localization.GetTranslationForWordIndex("PLATOON_ALREADY_INVITED");
            }
            eisr.Init();
        }
        
        loadinggo.SetActive(false);
        contentgo.SetActive(true);

        // After the loop i is 5, so this block runs on every build.
        if (i > 0)
        {
            scroll.ContentLength = scroll.MeasureContentLength();
            scroll.Value = 1.0f;
            scroll.contentContainer.transform.localPosition = new Vector3(0, 0, 32);
        }
        if (updateTime != long.MaxValue)
            StartCoroutine("Refresh");
        inprocess = false;
    }

    void Update ()
    {
        
	}

	IEnumerator Refresh() {
		yield return new WaitForSeconds(1.0F);
		// Polls once a second until the unix time reaches updateTime, then clears and reloads.
		if (Util.GetUTCUnixTimeSecsLikeInt() < updateTime)
			StartCoroutine("Refresh");
		else {
			Reset();
			On();
		}
	}
}
