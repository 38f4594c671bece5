/*
 * One platoon-size row of a profile's invite list. Init decides whether the invite button shows
 * and what it says; Awake wires the profile and invite clicks. Inviting first passes the
 * requirement dialog and then sends an invite into the user's platoon of this size. The profile
 * button opens PlatoonMenu with args that MenuPlatoons reads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class PlatoonInviteShortRow : MonoBehaviour
{
    tk2dCamera guicamera;
    public tk2dSlicedSprite border;
    public GameObject[] element;
    public float Multiplier;
    public tk2dSprite Emblem;
	public tk2dTextMesh Type;
    public tk2dTextMesh Name;
    public tk2dSprite userBadge;
    public tk2dSprite userFlag;
    public tk2dSprite userAvatar;
    public tk2dTextMesh userName;
    public tk2dUIItem ProfileButton;
    public GameObject inviteButton;
    public int platoon_id;
    public int type;
    public int user_id;
    void OnEnable()
    {

    }

    public void Init()
    {
        if (inviteButton != null) {
            var my_member = SAUser.MemberOfPlatoonType(type);
            // Base rule: the row is not the user's own, the profile owner has no platoon of this
            // size, and the user has one.
            bool active = user_id != SAUser.USER_DB_ID
                && platoon_id == Platoon.default_id
                && my_member!=null;
			// Hidden once an invite to the user's platoon is already recorded.
			if (my_member!=null && PlayerProfile.Instance.IsInvitedToPlatoon(my_member.id))
                active = false;
            // The user's own member entry in that platoon must have status 4 for the button to
            // show.
            if (my_member != null && my_member.FindMember(SAUser.USER_DB_ID).status != 4) {
                active = false;
            }
            // Hidden when the platoon's member count equals its size.
            if (my_member!=null && my_member.members.Length == my_member.type)
                active = false;

            if (active) {
                tk2dTextMesh tmin = inviteButton.GetComponentInChildren<tk2dTextMesh>();
                var conditions = PlatoonTournament.GetPlatoonsConditions(type);

                // Unmet requirements still show the button, with a different label dimmed to alpha
                // 77 of 255.
                if (!conditions.IsRequirementsMet(PlayerProfile.Instance.rankpoints,
                    PlayerProfile.Instance.weapons.Select(wp => wp.type).ToArray(),
                    PlayerProfile.Instance.cups)) {
                    tmin.text = Localization.GetTranslationForWordIndex("PLAYER_DONOT_MEET_PLATOON_REQUIREMENTS");
                    tmin.color = new Color32(255, 255, 255, 77);
                }
                else {
                    tmin.text = Localization.GetTranslationForWordIndex("PLATOON_INVITE_BUTTON");
                    tmin.color = new Color32(255, 255, 255, 255);
                }
            }
            inviteButton.SetActive(active);

        }
    }

    void Awake()
    {
		// user profile button
        ProfileButton.OnClick += OnProfileButton;

		// platoon invite user button
        if (inviteButton != null) {
            inviteButton.GetComponent<tk2dUIItem>().OnClick += OnInviteButton;
        }
        
    }

    void OnInviteButton() {

        var conditions = PlatoonTournament.GetPlatoonsConditions(type);

        // Stops here when Dialog returns false.
        if (!conditions.Dialog(Localization.GetTranslationForWordIndex("REQUIRED_PLATOON_HELP_INVITE"),
            PlayerProfile.Instance.rankpoints,
            PlayerProfile.Instance.weapons.Select(wp => wp.type).ToArray(),
            PlayerProfile.Instance.cups)) 
            return;

        Platoon my = SAUser.MemberOfPlatoonType(type);
        if (my != null)
        {
			// Invites the row's user_id into the user's own platoon of this size.
			SocketServer.Instance.PlatoonInvite(user_id, my.id);
		}
    }

    void OnProfileButton() {
		MenuNavigator _nav = (MenuNavigator)FindObjectOfType(typeof(MenuNavigator));
		MenuElements menu = GameObject.Find("PlatoonMenu").GetComponent<MenuElements>();
		// These keys match what MenuPlatoons.OnEnable reads to pick a section.
		Dictionary<string, object> args = new Dictionary<string, object>() {
            {"platoon_id", platoon_id},
            {"type", type},
            {"user_id", user_id}
        };

		_nav.SetNextmenu(menu, args);
	}

    void OnDestroy()
    {
        
    }
}
