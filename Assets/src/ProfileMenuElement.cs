using System;
using UnityEngine;

// The profile screen's header. player: whose profile is shown (the screen's "user_id" argument, else the player's own).
public class ProfileMenuElement : MonoBehaviour
{
	public static long player;

	public tk2dSprite avatarIcon;
	public tk2dSprite flagIcon;
	public tk2dSprite rankIcon;
	public new tk2dTextMesh name;
	public FriendInviteButton friendInvite;
	public FriendDeleteButton friendDelete;
	public MercHireButton mercHire;
	public TransferGift gift; // a gift goes to the profile's player (PlayerProfile), never to oneself
	public ProfileMenuBase profileMenu; // the sections, and the squad invite button

	void OnEnable()
	{
		MenuElements menu = GetComponentInParent<MenuElements>();
		// The "user_id" argument is converted to long. Without it, the own profile is shown.
		player = menu.args.ContainsKey("user_id") ? Convert.ToInt64(menu.args["user_id"]) : SAUser.USER_DB_ID;
		// Subscribe before sending the request, so its answer is not missed.
		SocketServerLink.Instance.OnPlayerProfileReceived += OnPlayerProfileReceived;
		SocketServer.Instance.OnFriendAddOk += Init;
		SocketServer.Instance.OnFriendRemoveOk += Init;
		// If PlayerProfile already holds this player, no request is sent.
		if (PlayerProfile.Instance.user_id != player)
			SocketServerLink.Instance.GetPlayerProfile((int)player);
		Init();
	}

	void OnDisable()
	{
		SocketServerLink.Instance.OnPlayerProfileReceived -= OnPlayerProfileReceived;
		SocketServer.Instance.OnFriendAddOk -= Init;
		SocketServer.Instance.OnFriendRemoveOk -= Init;
	}

	// The profile came: the header and the open section show it.
	void OnPlayerProfileReceived()
	{
		Init();
		profileMenu.HideAllSections();
		profileMenu.ShowCurrentSection();
	}

	// Shows the player's own values, or another player's once get_player_profile has answered, with the buttons
	// that profile offers: add or remove a friend, invite into the player's squad, hire an active mercenary, make a gift.
	public void Init()
	{
		// True only once PlayerProfile holds that other player. While the answer is pending, every
		// button stays hidden.
		bool other = player != SAUser.USER_DB_ID && PlayerProfile.Instance.user_id == player;
		bool friend = Array.IndexOf(SAUser.friends, (int)player) >= 0;
		friendInvite.gameObject.SetActive(other && !friend);
		friendDelete.gameObject.SetActive(other && friend);
		// Shown only when the viewer has a squad and the viewed player is not in it.
		profileMenu.squadInviteBtn.SetActive(other && SAUser.squad_id != 0 && PlayerProfile.Instance.squad_id != SAUser.squad_id);
		mercHire.gameObject.SetActive(other && PlayerProfile.Instance.is_merc_active);
		gift.gameObject.SetActive(other);
		if (player == SAUser.USER_DB_ID)
			Show(SAUser.avatar_id, SAUser.goose, SAUser.flag_id, Rankpoints.Value, SAUser.GetFullName());
		else if (PlayerProfile.Instance.user_id == player)
			Show(PlayerProfile.Instance.avatar_id, PlayerProfile.Instance.goose, PlayerProfile.Instance.flag_id, PlayerProfile.Instance.rankpoints, PlayerProfile.Instance.name);
		ProfileStatisticMenu statistics = profileMenu.GetComponentInChildren<ProfileStatisticMenu>(); // the open statistics redrawn: the shame cup goes with its removal
		if (statistics != null)
		{
			statistics.gameObject.SetActive(false);
			statistics.gameObject.SetActive(true);
		}
	}

	void Show(int avatar, int goose, int flag, long rankpoints, string nickname)
	{
		// Any goose replaces the avatar with the "Goose" sprite.
		avatarIcon.SetSprite(goose > 0 ? "Goose" : Shop.avatars[avatar].name);
		flagIcon.SetSprite(ServerData.flagInfo[flag].name);
		rankIcon.SetSprite(Title.GetImageName(rankpoints));
		name.text = nickname;
		name.Commit();
	}
}
