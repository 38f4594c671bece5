/*
 * Fills one list row for either a squad member or a pending join request, and handles the row's
 * buttons. Either Init overload copies the data into fields and calls UpdateVisuals, which writes
 * the text meshes and picks the badge, flag and avatar sprites. The profile button opens the
 * profile menu for the row's user. The accept and reject buttons send the answer to the server and
 * then disable themselves. Handlers are attached in Awake and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SquadRequestElement : MonoBehaviour
{
    public int Number;
    public int FlagID;
    private int AvatarID;
    private int goose;
    public string NickName;
    public long WeeklyPoints;
    public long Points;
    public long AllTimePoints;
    public GameObject Highlight;

    public tk2dSprite IconFlag;
    public tk2dSprite IconBadge;
    public tk2dSprite IconAvatar;

    public tk2dTextMesh NumberTextMesh;
    public tk2dTextMesh NameTextMesh;
    public tk2dTextMesh WeeklyPointsTextMesh;
    public tk2dTextMesh PointsTextMesh;

    public Button ProfileButton;

    public GameObject LoadingGO;
    public tk2dUIItem squadInviteButton;
    public tk2dUIItem squadRejectButton;

    private Action OnYesCommander;
    private Action OnNoCommander;

    /// <summary>
    /// Set by Init and used by the profile, accept and reject handlers.
    /// </summary>
    private int userID;

    private GameObject currentMenu;

    private readonly Color newColor = new Color(0.318f, 0.454f, 0.208f, 0.5f);
    private readonly Color newArrowColor = new Color(0.318f, 0.584f, 0.208f, 0.5f);
    private readonly Color currentPlayerColor = new Color(1.00f, 0.706f, 0.00f);
    /// <summary>
    /// When true, UpdateVisuals tints all row text with currentPlayerColor.
    /// </summary>
    private bool currentPlayer;

    private void Awake()
    {
        ProfileButton.OnPressed += OnProfileButton;

        squadInviteButton.OnClick += OnInvite;
        squadRejectButton.OnClick += OnReject;
    }

    private void OnDestroy()
    {
        ProfileButton.OnPressed -= OnProfileButton;

        squadInviteButton.OnClick -= OnInvite;
        squadRejectButton.OnClick -= OnReject;
    }

    public void Init(SquadMember member, int playerStatus, int number)
    {
        userID = member.user_id;

        Number = number;

        FlagID = member.flag_id;

        AvatarID = member.avatar_id;

        NickName = member.name;

        // Members show weekly and total squad points, while the badge uses all-time rank points.
        WeeklyPoints = member.week_rankpoints_squad;
        Points = member.rankpoints_squad;
        AllTimePoints = member.rankpoints;
        goose = member.goose;
        UpdateVisuals();
    }

    public void Init(SquadRequest member, int playerStatus, int number)
    {
        userID = member.user_id;

        Number = number;

        FlagID = member.flag_id;

        AvatarID = member.avatar_id;

        NickName = member.name;

        // Mercenaries get a coloured tag before the name, and inline styling must be on for the ^C
        // colour codes to render. tagLevel is 4 minus the league, so league 1 shows 3.
        if (member.is_merc)
        {
            var tagLevel = (4 - (int)member.merc_league);
            NameTextMesh.inlineStyling = true;
            NickName = "^CE13E2DFF[" + Localization.GetTranslationForWord(Localization.GetWord("MERC_TAG_2")) + tagLevel.ToString() + "] ^CffffffFF" + NickName;
        }

        // A request carries only one points value, so all three fields show it.
        WeeklyPoints = member.rankpoints;
        Points = member.rankpoints;
        AllTimePoints = member.rankpoints;
        goose = member.goose;
        UpdateVisuals();
    }

    private void UpdateVisuals()
    {
        NumberTextMesh.text = Number.ToString();
        PointsTextMesh.text = Points.ToString();
        WeeklyPointsTextMesh.text = WeeklyPoints.ToString();
        // The badge image name is derived from all-time points through Title.GetImageName.
        IconBadge.spriteId = IconBadge.GetSpriteIdByName(Title.GetImageName(AllTimePoints));
        IconFlag.spriteId = IconFlag.GetSpriteIdByName(ServerData.flagInfo[FlagID].name);
        // The avatar sprite is changed only when the avatar id is known or goose is set; goose
        // takes precedence and shows the "Goose" sprite.
        if (Shop.avatars.ContainsKey(AvatarID) || goose > 0) { IconAvatar.spriteId = IconAvatar.GetSpriteIdByName(goose > 0 ? "Goose" : Shop.avatars[AvatarID].name); }

        NameTextMesh.text = NickName;

        if (currentPlayer) 
        {
            NumberTextMesh.color = currentPlayerColor;
            NameTextMesh.color = currentPlayerColor;
            WeeklyPointsTextMesh.color = currentPlayerColor;
            PointsTextMesh.color = currentPlayerColor;
        }   
    }

    private void OnProfileButton()
    {
        var menuNavigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
        var profile = GameObject.Find("ProfileMenu").GetComponent<MenuElements>();

        Dictionary<string, object> profileData = new Dictionary<string, object>();
        // The profile menu receives the row's user id under the "user_id" key.
        profileData.Add("user_id", userID);

        menuNavigator.SetNextmenu(profile, profileData);    
    }

    private void OnInvite()
    {
        SocketServerLink.Instance.SquadAcceptRequest(SAUser.squad_id, userID);
        // Both buttons are disabled after either answer so the row cannot send a second one.
        squadInviteButton.enabled = false;
        squadRejectButton.enabled = false;
    }

    private void OnReject()
    {
        SocketServerLink.Instance.SquadRejectRequest(SAUser.squad_id, userID);
        squadInviteButton.enabled = false;
        squadRejectButton.enabled = false;
    }
}
