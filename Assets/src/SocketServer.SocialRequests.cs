/*
 * Builds and sends SmartFoxServer extension requests for shop, profile, achievements, platoons,
 * squads, friends, boosters, chat, war, rewards and tutorial progress. Public methods that send
 * anything first check _isLogged, pack their arguments into an SFSObject under fixed keys, and
 * name the command with RequestToString on an ExtensionRequests value. Zone-level commands go
 * through smartFox with no room. Battle commands attach smartFox.LastJoinedRoom, return quietly
 * when it is null, and are sent through gameFox when SniperArena.MULTI_SERVER is set, otherwise
 * through smartFox. Several methods also change client state (SAUser lists,
 * PlayerProfile.need_refresh, SniperArena fields, ChatRoom) right after sending, without waiting
 * for any server reply.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Logging;
using Sfs2X.Util;

using Facebook.Unity;



public partial class SocketServer : MonoBehaviour
{
	/// <summary>
	/// Sends a spawn id and a shooter name as a room-scoped request. The debug log runs before the
	/// room check, so it is printed even when no room is joined and nothing is sent.
	/// </summary>
	public void BonusCheckHit(int spawnid, string shooter) {
		if (_isLogged) {
			if (SniperArena.SOCKET_DEBUGMODE) {
				Debug.Log ("Check bonus hit request");
			}

			ISFSObject data = new SFSObject ();
			// The room always comes from smartFox, even when gameFox sends the request. So the
			// lobby connection's last joined room decides both whether anything is sent and which
			// room the request names.
			Room room = smartFox.LastJoinedRoom;
			if (room == null) return;

            data.PutInt("spawnid", spawnid);
            data.PutUtfString("shooter", shooter);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.bonuscheckhit), data, room);
            (SniperArena.MULTI_SERVER ? gameFox : smartFox).Send(request);
		}
	}

	/// <summary>
	/// Zone-level purchase with no room attached. The item's group enum is cast to int, so the
	/// server receives its numeric value plus the item id.
	/// </summary>
	public void BuyShopItem(ShopItem item) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("group", (int)item.group);
			data.PutInt ("id", item.id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.buy_shop_item), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Sends the same group/id payload as BuyShopItem, but as a room-scoped command with a
	/// different name. It does nothing outside a room.
	/// </summary>
	public void BuyBoosterInBattle(ShopItem item) {
		if (_isLogged) {
			Room room = smartFox.LastJoinedRoom;
			if (room == null) return;

			ISFSObject data = new SFSObject ();
			data.PutInt ("group", (int)item.group);
			data.PutInt ("id", item.id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.buy_booster_in_battle), data, room);
			(SniperArena.MULTI_SERVER ? gameFox : smartFox).Send (request);
		}
	}

	/// <summary>
	/// Asks for the profile of any user id, which may be another player's.
	/// </summary>
	public void GetPlayerProfile(int user_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("user_id", user_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.get_player_profile), data);
			smartFox.Send (request);

			// The flag is cleared as soon as the request is sent, not when the profile arrives.
			// PlatoonChangeData, SquadLeave and SquadChangeData set it back to true, so it marks
			// that a new profile fetch is due.
			PlayerProfile.need_refresh = false;
		}
	}

	/// <summary>
	/// Requests the achievements list for the given user id as a separate command from the profile
	/// itself.
	/// </summary>
	public void GetPlayerProfileAchievements(int user_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("user_id", user_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.get_player_profile_achievements), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Claims the reward for a single achievement, identified only by id.
	/// </summary>
	public void GetAchievementReward(int id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("id", id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.get_achievement_reward), data);
			smartFox.Send (request);
		}
	}
		
	/// <summary>
	/// The name is sent as a UTF string and the type as an int, with no checks on the client side.
	/// </summary>
	public void PlatoonCreate(string name, int type) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutUtfString ("name", name);
			data.PutInt ("type", type);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.platoon_create), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Fetches data for one platoon, identified by platoon_id.
	/// </summary>
	public void PlatoonGetData(int platoon_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("platoon_id", platoon_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.platoon_get_data), data);
			smartFox.Send (request);
		}
	}
		
	public void PlatoonInvite(int user_id, int platoon_id) {
		if (_isLogged) {
			// The target user and platoon are kept in fields before sending, so they always hold
			// the most recent invite attempt. Each call overwrites the previous values, whatever
			// the server later answers.
			platoon_invite_user_id = user_id;
			platoon_invite_platoon_id = platoon_id;

			ISFSObject data = new SFSObject ();
			data.PutInt ("user_id", user_id);
			data.PutInt ("platoon_id", platoon_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.platoon_invite), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Asks to leave the given platoon. Unlike SquadLeave, it does not set
	/// PlayerProfile.need_refresh.
	/// </summary>
	public void PlatoonLeave(int platoon_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("platoon_id", platoon_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.platoon_leave), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Sends only the platoon and user ids. Unlike SquadChangeMemberStatus, no status value goes
	/// with the request.
	/// </summary>
	public void PlatoonChangeMemberStatus(int platoon_id, int user_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("platoon_id", platoon_id);
			data.PutInt ("user_id", user_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.platoon_change_member_status), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Accept and reject of a platoon invite both send only the platoon id and change no local
	/// state.
	/// </summary>
	public void PlatoonAcceptInvite(int platoon_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("platoon_id", platoon_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.platoon_accept_invite), data);
			smartFox.Send (request);
		}
	}

	public void PlatoonRejectInvite(int platoon_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("platoon_id", platoon_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.platoon_reject_invite), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Removes a member, using the same payload shape as PlatoonChangeMemberStatus.
	/// </summary>
	public void PlatoonDismissMember(int platoon_id, int user_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("platoon_id", platoon_id);
			data.PutInt ("user_id", user_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.platoon_dismiss_member), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Sends an empty payload, so the server answers based on the logged-in user alone.
	/// </summary>
	public void PlatoonGetRegistration() {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.platoon_get_registration), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Registers with a type and a prime_time value, both passed through as plain ints.
	/// </summary>
	public void PlatoonRegister(int type, int prime_time) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("type", type);
			data.PutInt ("prime_time", prime_time);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.platoon_register), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Asks for a battle of the given platoon type.
	/// </summary>
	public void PlatoonGetBattle(int type) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("type", type);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.platoon_get_battle), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Sends the type together with the target room id, then records the type locally.
	/// </summary>
	public void PlatoonEnterBattle(int type, int room_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("type", type);
			data.PutInt ("room_id", room_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.platoon_enter_battle), data);
			smartFox.Send (request);

			// current_platoon_type is set right after the send, whether or not entering the battle
			// succeeds.
			SniperArena.current_platoon_type = type;
		}
	}

	public void PlatoonGetRating(int type) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("type", type);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.platoon_get_ratings), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Renames a platoon, then marks the profile for refresh so it picks up the new name.
	/// </summary>
	public void PlatoonChangeData(int platoon_id, string name) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("platoon_id", platoon_id);
			data.PutUtfString ("name", name);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.platoon_change_data), data);
			smartFox.Send (request);

			PlayerProfile.need_refresh = true;
		}
	}

	/// <summary>
	/// Fetches data for one squad, identified by squad_id.
	/// </summary>
	public void SquadGetData(int squad_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("squad_id", squad_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_get_data), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Creates a squad with a name and an int status. The status key here is separate from the one
	/// used in SquadChangeData.
	/// </summary>
	public void SquadCreate(string name, int status) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutUtfString ("name", name);
			data.PutInt ("status", status);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_create), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// The paid flag defaults to false and is sent as a bool under "paid". The same rule holds for
	/// SquadRequestJoin and SquadAcceptInvite.
	/// </summary>
	public void SquadJoinPublic(int squad_id, bool paid = false) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("squad_id", squad_id);
			data.PutBool ("paid", paid);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_join_public), data);
			smartFox.Send (request);
		}
	}

	public void SquadRequestJoin(int squad_id, bool paid = false) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("squad_id", squad_id);
			data.PutBool ("paid", paid);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_request_join), data);
			smartFox.Send (request);

			// Every call adds a new SquadRequest record for the local user and this squad. Calling
			// twice for the same squad leaves two entries in my_requests.
			SAUser.my_requests.Add(new SquadRequest(SAUser.USER_DB_ID, squad_id));
		}
	}

	public void SquadInvite(int squad_id, int user_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("squad_id", squad_id);
			data.PutInt ("user_id", user_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_invite), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Accepts a squad invite, with an optional paid flag.
	/// </summary>
	public void SquadAcceptInvite(int squad_id, bool paid = false) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("squad_id", squad_id);
			data.PutBool ("paid", paid);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_accept_invite), data);
			smartFox.Send (request);

			// Once an accept is sent, both the invite list and the user's own pending join
			// requests are emptied locally. None of them is kept on the client any longer.
			SAUser.squad_invites.Clear ();
			SAUser.my_requests.Clear ();
		}
	}

	/// <summary>
	/// Rejecting an invite changes no local list, so the rejected invite stays in
	/// SAUser.squad_invites.
	/// </summary>
	public void SquadRejectInvite(int squad_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("squad_id", squad_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_reject_invite), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// The parameter is sent under the key "status", not "status_delta", so the server reads it by
	/// that name.
	/// </summary>
	public void SquadChangeMemberStatus(int squad_id, int user_id, int status_delta) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("squad_id", squad_id);
			data.PutInt ("user_id", user_id);
			data.PutInt ("status", status_delta);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_change_member_status), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Dismisses a member with the same squad/user payload as the status change.
	/// </summary>
	public void SquadDismissMember(int squad_id, int user_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("squad_id", squad_id);
			data.PutInt ("user_id", user_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_dismiss_member), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Marks the profile for refresh right after the leave request is sent.
	/// </summary>
	public void SquadLeave(int squad_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("squad_id", squad_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_leave), data);
			smartFox.Send (request);

			PlayerProfile.need_refresh = true;
		}
	}

	/// <summary>
	/// Sends name, desc, status and emblem together, so the caller must pass every current value,
	/// even ones it does not mean to change.
	/// </summary>
	public void SquadChangeData(int squad_id, string name, string desc, int status, int emblem_id, int t_min_status = -1) {
		if (_isLogged) {
			ISFSObject data = new SFSObject();
			data.PutInt ("squad_id", squad_id);
			data.PutUtfString ("name", name);
			data.PutUtfString ("desc", desc);
			data.PutInt ("status", status);
			data.PutInt ("emblem_id", emblem_id);

			// t_min_status is optional. Any negative value, including the default -1, leaves the
			// key out entirely. For example, -1 gives five keys and 3 gives six keys, with
			// t_min_status=3.
			if (t_min_status >= 0) data.PutInt ("t_min_status", t_min_status);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_change_data), data);
			smartFox.Send (request);

			PlayerProfile.need_refresh = true;
		}
	}

	/// <summary>
	/// The search pattern goes under "name", and can_join is sent as a bool alongside it.
	/// </summary>
	public void SquadSearch(string pattern, bool can_join) {
		if (_isLogged) {
			ISFSObject data = new SFSObject();
			data.PutUtfString ("name", pattern);
			data.PutBool ("can_join", can_join);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_search), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Sends only the squad id, so the server decides what expanding the squad means.
	/// </summary>
	public void SquadExpand(int squad_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("squad_id", squad_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_expand), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Accepts another user's request to join the squad.
	/// </summary>
	public void SquadAcceptRequest(int squad_id, int user_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("squad_id", squad_id);
			data.PutInt ("user_id", user_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_accept_request), data);
			smartFox.Send (request);

			// After accepting, the request from this user is removed locally by user id.
			// SquadRejectRequest does no local removal.
			SAUser.RemoveSquadRequest (user_id);
		}
	}

	public void SquadRejectRequest(int squad_id, int user_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("squad_id", squad_id);
			data.PutInt ("user_id", user_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_reject_request), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Fetches the pending join requests for the given squad.
	/// </summary>
	public void SquadGetRequests(int squad_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("squad_id", squad_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_get_requests), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// The four alliance commands below share the same single-key payload, the other squad's id.
	/// None of them changes local state.
	/// </summary>
	public void SquadGetDiplomacy(int squad_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("squad_id", squad_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_get_diplomacy), data);
			smartFox.Send (request);
		}
	}

	public void SquadAllianceAccept(int squad_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("squad_id", squad_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_alliance_accept), data);
			smartFox.Send (request);
		}
	}

	public void SquadAllianceReject(int squad_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("squad_id", squad_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_alliance_reject), data);
			smartFox.Send (request);
		}
	}

	public void SquadAllianceInvite(int squad_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("squad_id", squad_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_alliance_invite), data);
			smartFox.Send (request);
		}
	}

	public void SquadAllianceBreak(int squad_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("squad_id", squad_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.squad_alliance_break), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// The local tutorial stage is updated before anything is sent. It stays updated even when only
	/// the first request can go out.
	/// </summary>
	public void SwitchTutorialStage(int stage) {
		if (_isLogged) {
			SAUser.tutorial_stage = stage;

			ISFSObject data = new SFSObject ();
			data.PutInt ("stage", stage);

			// This zone-level request is always sent while logged in, whether or not a room is
			// joined.
			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.tutorial_stage), data);
			smartFox.Send (request);

			// The second, room-scoped request is sent only when a room is joined. Outside a room
			// the method returns after the first send.
			Room room = smartFox.LastJoinedRoom;
			if (room == null) return;

			// A new payload object is built for the second request instead of reusing the first
			// one.
			data = new SFSObject ();
			data.PutInt ("stage", stage);

			request = new ExtensionRequest(RequestToString(ExtensionRequests.tutorial_stage_game), data, room);
			(SniperArena.MULTI_SERVER ? gameFox : smartFox).Send (request);
		}
	}

	/// <summary>
	/// Sends an empty payload, so the server applies the reset to the logged-in user.
	/// </summary>
	public void ResetProgress() {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.reset_progress), data);
			smartFox.Send (request);
		}
	}

    /// <summary>
    /// Friend add, remove and search each send a single int "id" and change no local state.
    /// </summary>
    public void FriendAdd(int id) {
        if (_isLogged)
        {
            ISFSObject data = new SFSObject();
            data.PutInt("id", id);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.friend_add), data);
            smartFox.Send(request);
        }
    }

    public void FriendRemove(int id)
    {
        if (_isLogged)
        {
            ISFSObject data = new SFSObject();
            data.PutInt("id", id);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.friend_remove), data);
            smartFox.Send(request);
        }
    }

    public void FriendSearch(int id)
    {
        if (_isLogged)
        {
            ISFSObject data = new SFSObject();
            data.PutInt("id", id);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.friend_search), data);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// permanent is encoded as the int 1 or 0, not as a bool like the squad paid flags. It is a
    /// room-scoped command.
    /// </summary>
    public void UseBooster(int type, bool permanent) {
		if (_isLogged) {
			Room room = smartFox.LastJoinedRoom;
			if (room == null) return;

			ISFSObject data = new SFSObject (); 
			data.PutInt ("type", type);
			data.PutInt ("permanent", permanent ? 1 : 0);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.use_booster), data, room);
			(SniperArena.MULTI_SERVER ? gameFox : smartFox).Send (request);
		}
	}

	/// <summary>
	/// Turns off a booster by type, in the last joined room only.
	/// </summary>
	public void OffBooster(int type) {
		if (_isLogged) {
			Room room = smartFox.LastJoinedRoom;
			if (room == null) return;

			ISFSObject data = new SFSObject (); 
			data.PutInt ("type", type);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.off_booster), data, room);
			(SniperArena.MULTI_SERVER ? gameFox : smartFox).Send (request);
		}
	}

    /// <summary>
    /// Reports a time value to the current room. It does nothing when no room is joined.
    /// </summary>
    public void SendIRWorkTime(int t) {
        if (_isLogged)
        {
            Room room = smartFox.LastJoinedRoom;
            if (room == null) return;

            ISFSObject data = new SFSObject();
            data.PutInt("time", t);

            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.ir_work_time), data, room);
            (SniperArena.MULTI_SERVER ? gameFox : smartFox).Send(request);
        }
    }

    /// <summary>
    /// Sends both the recipient id and name together with the dollar and crystal amounts. Any
    /// limits on the amounts are not checked here.
    /// </summary>
    public void TransferGift(int to_id, string to_name, int dollars, int crystals) {
		if (_isLogged) {
			ISFSObject data = new SFSObject (); 
			data.PutInt ("to_id", to_id);
			data.PutInt ("dollars", dollars);
			data.PutInt ("crystals", crystals);
			data.PutUtfString ("to_name", to_name);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.transfer_gift), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// CheckRewards and CheckAdBonus send empty payloads and only trigger a check on the server.
	/// </summary>
	public void CheckRewards() {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.check_rewards), data);
			smartFox.Send (request);
		}
	}

	public void CheckAdBonus() {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.check_ad_bonus), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Leaves any current chat room first. ChatLeave checks login itself, so calling it before the
	/// _isLogged test is harmless.
	/// </summary>
	public void ChatEnter(int room) {
		ChatLeave ();

		if (_isLogged) {
			// The room is switched first, and the payload then reads the value back from ChatRoom.
			// The server therefore gets whatever ChatRoom recorded rather than the raw argument.
			ChatRoom.SwitchRoom (room);

			ISFSObject data = new SFSObject ();
			data.PutInt ("room_type", ChatRoom.GetCurrentRoom ());

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.chat_enter), data);
			smartFox.Send (request);
		}
	}

	public void ChatLeave() {
		// A room value below zero means no chat room. Because the room is set to -1 after leaving,
		// a second call sends nothing.
		if (_isLogged && ChatRoom.GetCurrentRoom () >= 0) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("room_type", ChatRoom.GetCurrentRoom ());

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.chat_leave), data);
			smartFox.Send (request);

			ChatRoom.SwitchRoom (-1);
		}
	}

	/// <summary>
	/// room_type is whatever ChatRoom holds at the moment. That is -1 if no chat room has been
	/// entered or after ChatLeave.
	/// </summary>
	public void ChatSendMsg(string text) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutUtfString ("message", text);
			data.PutInt ("room_type", ChatRoom.GetCurrentRoom ());

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.chat_send_msg), data);
			smartFox.Send (request);
		}
	}

	/*
	 * War requests
	 */

	public void WarGetBids() {
		// Requests the current territory bids with an empty payload.
		if (_isLogged) {
			ISFSObject data = new SFSObject ();

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.war_get_bids), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Places a bid value on one territory.
	/// </summary>
	public void WarBidUp(int territory_id, int value) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("value", value);
			data.PutInt ("territory_id", territory_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.war_bid_up), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// Fetches the nodes of a territory within a given instance.
	/// </summary>
	public void WarGetNodes(int territory_id, int instance_id) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("territory_id", territory_id);
			data.PutInt ("instance_id", instance_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.war_get_nodes), data);
			smartFox.Send (request);
		}
	}

	/// <summary>
	/// instance_id defaults to 0 when the caller leaves it out, and is always sent.
	/// </summary>
	public void WarAttackNode(int territory_id, int node_id, int instance_id = 0) {
		if (_isLogged) {
			ISFSObject data = new SFSObject ();
			data.PutInt ("node_id", node_id);
			data.PutInt ("territory_id", territory_id);
			data.PutInt ("instance_id", instance_id);

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.war_attack_node), data);
			smartFox.Send (request);

			// The territory and a Final war state are recorded right after sending, before any
			// reply confirms the attack.
			SniperArena.current_territory_id = territory_id;
			SniperArena.last_squad_war_state = SniperArena.SquadWarState.Final;
		}
	}

	/*
	 * Video ads request
	 */

	public void GetVideoReward() {
		// Claims a video reward with an empty payload, so the server decides what is granted.
		if (_isLogged) {
			ISFSObject data = new SFSObject ();

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.get_video_reward), data);
			smartFox.Send (request);
		}
	}

	/*
	 * Ratin' app request
	 */

	public void RatedApp() {
		// Tells the server the app was rated, with an empty payload.
		if (_isLogged) {
			ISFSObject data = new SFSObject ();

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.rated_app), data);
			smartFox.Send (request);
		}
	}

	/*
	 * Tournament_get_info
	 */

	public void TournamentGetInfo() {
		// Requests tournament info with an empty payload.
		if (_isLogged) {
			ISFSObject data = new SFSObject ();

			ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.tournament_get_info), data);
			smartFox.Send (request);
		}
	}
}
