/*
 * Drives one row of a squad roster: Init fills the row from either a squad member or a pending
 * join request, picks which action menu the row's menu button will open, and then UpdateVisuals
 * pushes the stored values into the text meshes and sprites. Awake wires the button handlers and
 * OnDestroy removes them. Each action closes the open menu, shows LoadingGO and sends a squad
 * request through SocketServerLink.Instance, using SAUser.squad_id and the userID stored by Init,
 * so Init has to run before any button is used. Leaving the squad also waits for OnSquadLeaveOk to
 * navigate back and rewrite the top-bar nickname.
 */
using System.Collections.Generic;
using UnityEngine;

public class SquadPlayerElement : MonoBehaviour
{
    // !!! IMPORTANT !!! DATABASE DEPENDENCE !!! ВАЖНО !!! ЗАВИСИМОСТЬ ОТ БАЗЫ !!!
    public enum PlayerStatus
    {
        /// <summary>
        /// Init compares these values numerically (below OFFICER, at or below the member's status,
        /// the member's status plus one), so their order matters as well as their numbers.
        /// </summary>
        STATUS_RECRUIT = 0,
        STATUS_MEMBER = 1,
        STATUS_OFFICER = 2,
        STATUS_VICE_COMMANDER = 3,
        STATUS_COMMANDER = 4,
        /// <summary>
        /// Set only by the SquadRequest overload of Init; it marks a pending request row rather
        /// than a rank.
        /// </summary>
        STATUS_NEW = 5,
    };

    public int Number;
    public PlayerStatus Status;
    public int FlagID;
    int AvatarID;
    /// <summary>
    /// Any value above zero overrides the avatar with the "Goose" sprite in UpdateVisuals.
    /// </summary>
    int goose;
    public string NickName;
    public int WeeklyPoints;
    public long Points;
    public long AllTimePoints;
    /// <summary>
    /// Alpha 0.5 dims the name, status and menu arrow of request rows.
    /// </summary>
    readonly Color newColor = new Color(81f/255, 116f/255, 53f/255, 0.5f);
    readonly Color newArrowColor = new Color(81f / 255, 149f / 255, 53f / 255, 0.5f);
    /// <summary>
    /// Applied to every text field of the row that belongs to the local user.
    /// </summary>
    readonly Color currentPlayerColor = new Color(1f, 180f/255, 0f);

    public GameObject Highlight;
    // UI
    public tk2dSprite IconFlag;
    public tk2dSprite IconBadge;
    public tk2dSprite IconAvatar;
    public tk2dTextMesh NumberTextMesh;
    public GameObject IsOnline;
    public LocalizationTextMesh StatusTextMesh;
    public tk2dTextMesh NameTextMesh;
    public tk2dTextMesh WeeklyPointsTextMesh;
    public tk2dTextMesh PointsTextMesh;
    public tk2dUIItem MenuButton;
    public GameObject MenuLeave, MenuPromoteDemote, MenuPromoteDismiss, MenuDemote, MenuNew;
    public tk2dUIItem LeaveSquadButton, DismissButton, InviteButton, RejectButton;
    public Button ProfileButton;
    public tk2dUIItem[] PromoteButtons, DemoteButton;
    public tk2dUIItem[] MenuCloseButtons;
    public GameObject LoadingGO;

    /// <summary>
    /// Chosen by Init; it stays unset on the branches that hide MenuButton.
    /// </summary>
    GameObject currentMenu;
    bool currentPlayer;

    /// <summary>
    /// Every subscription here has a matching removal in OnDestroy, so the two lists must be
    /// changed together.
    /// </summary>
    void Awake()
    {
        MenuButton.OnDown += OnMenuButton;
        RejectButton.OnDown += OnRejectButton;
        LeaveSquadButton.OnDown += OnLeaveSquadButton;
        foreach (var button in PromoteButtons)
            button.OnDown += OnPromoteButton;
        foreach (var button in DemoteButton)
            button.OnDown += OnDemoteButton;
        DismissButton.OnDown += OnDismissButton;
        InviteButton.OnDown += OnInviteButton;
        ProfileButton.OnPressed += OnProfileButton;
        foreach (var button in MenuCloseButtons)
            button.OnDown += OnMenuCloseButton;
    }

    void OnDestroy()
    {
        MenuButton.OnDown -= OnMenuButton;
        RejectButton.OnDown -= OnRejectButton;
        LeaveSquadButton.OnDown -= OnLeaveSquadButton;
        foreach (var button in PromoteButtons)
            button.OnDown -= OnPromoteButton;
        foreach (var button in DemoteButton)
            button.OnDown -= OnDemoteButton;
        DismissButton.OnDown -= OnDismissButton;
        InviteButton.OnDown -= OnInviteButton;
        ProfileButton.OnPressed -= OnProfileButton;
        foreach (var button in MenuCloseButtons)
            button.OnDown -= OnMenuCloseButton;
    }

    int userID;

    /// <summary>
    /// playerStatus is the viewing user's own rank. Traces: viewer OFFICER(2) and member MEMBER(1)
    /// gives MenuDemote, because 2 == 1+1. Viewer COMMANDER(4) and member VICE_COMMANDER(3) gives
    /// MenuPromoteDemote, because the commander is excluded from the demote-only case. Viewer
    /// OFFICER(2) and member OFFICER(2) hides the button, because 2 &lt;= 2.
    /// </summary>
    public void Init(SquadMember member, int playerStatus, int number, int _WeeklyPoints)
    {
        userID = member.user_id;
        if (member.user_id != SAUser.USER_DB_ID)
        {
            // The menu is hidden for viewers below officer and for rows of a squad other than the
            // viewer's own.
            if (playerStatus < (int)PlayerStatus.STATUS_OFFICER || SAUser.squad_id != MenuSquad.squadID)
                MenuButton.gameObject.SetActive(false);
            else if (playerStatus != (int)PlayerStatus.STATUS_COMMANDER
                && playerStatus <= member.status)
            {
                MenuButton.gameObject.SetActive(false);
            }
            else if (member.status == (int)PlayerStatus.STATUS_RECRUIT)
                currentMenu = MenuPromoteDismiss;
            else if (playerStatus == member.status + 1
                && playerStatus != (int)PlayerStatus.STATUS_COMMANDER)
                currentMenu = MenuDemote;
            else
                currentMenu = MenuPromoteDemote;
        }
        else
        {
            // The local user's own row always gets the leave menu, whatever their rank.
            currentMenu = MenuLeave;
            currentPlayer = true;
        }

        Number = number;
        Status = (PlayerStatus)member.status;
        FlagID = member.flag_id;
        AvatarID = member.avatar_id;
        NickName = member.name;
        if (member.is_merc)
        {
            // Example: merc_league 1 gives a sector number of 3 in the tag.
            var sectorId = 4 - member.merc_league;
            // Inline styling has to be on so that the ^C colour codes in the prefix are applied as
            // styling rather than shown as text.
            NameTextMesh.inlineStyling = true;
            NickName = "^CE13E2DFF[" + Localization.GetTranslationForWord(Localization.GetWord("MERC_TAG_2")) + sectorId + "] ^CffffffFF" + NickName;
        }
        WeeklyPoints = _WeeklyPoints;
        Points = member.rankpoints_squad;
        AllTimePoints = member.rankpoints;
        goose = member.goose;
         
        IsOnline.gameObject.SetActive(member.is_online);

        UpdateVisuals();
    }

    /// <summary>
    /// Request rows never set Number, Points or WeeklyPoints; UpdateVisuals blanks those fields
    /// because Status becomes STATUS_NEW.
    /// </summary>
    public void Init(SquadRequest member, int playerStatus)
    {
        userID = member.user_id;
        if (playerStatus < (int)PlayerStatus.STATUS_OFFICER)
            MenuButton.gameObject.SetActive(false);
        else
            currentMenu = MenuNew;

        Status = PlayerStatus.STATUS_NEW;
        FlagID = member.flag_id;
        AvatarID = member.avatar_id;
        NickName = member.name;
        AllTimePoints = member.rankpoints;
        goose = member.goose;

        UpdateVisuals();
    }

    void UpdateVisuals()
    {
        if (Status == PlayerStatus.STATUS_NEW)
        {
            NumberTextMesh.text = string.Empty;
            PointsTextMesh.text = string.Empty;
            WeeklyPointsTextMesh.text = string.Empty;
            StatusTextMesh.GetComponent<tk2dTextMesh>().color = newColor;
            NameTextMesh.color = newColor;
            MenuButton.GetComponent<tk2dSprite>().color = newArrowColor;
        }
        else
        {
            NumberTextMesh.text = Number.ToString();
            PointsTextMesh.text = Points.ToString();
            WeeklyPointsTextMesh.text = WeeklyPoints.ToString();
        }
        // The enum name itself, such as "STATUS_OFFICER", is used as the localization key, and
        // OnRefresh redraws the text with it.
        StatusTextMesh.wordIndex = Status.ToString(); StatusTextMesh.OnRefresh();
        // The badge is derived from all-time rank points, not from squad points.
        IconBadge.spriteId = IconBadge.GetSpriteIdByName(Title.GetImageName(AllTimePoints));
        IconFlag.spriteId = IconFlag.GetSpriteIdByName(ServerData.flagInfo[FlagID].name);
        // If goose is zero and AvatarID is not in Shop.avatars, the avatar sprite is left as it
        // was.
        if (Shop.avatars.ContainsKey(AvatarID) || goose > 0)
            IconAvatar.spriteId = IconAvatar.GetSpriteIdByName(goose > 0 ? "Goose" : Shop.avatars[AvatarID].name);
        NameTextMesh.text = NickName;
        // This runs after the STATUS_NEW branch, so the current-player colour wins over the
        // request dimming.
        if (currentPlayer)
        {
            NumberTextMesh.color = currentPlayerColor;
            StatusTextMesh.GetComponent<tk2dTextMesh>().color = currentPlayerColor;
            NameTextMesh.color = currentPlayerColor;
            WeeklyPointsTextMesh.color = currentPlayerColor;
            PointsTextMesh.color = currentPlayerColor;
        }
    }

    void OnProfileButton()
    {
        MenuNavigator menu = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
        MenuElements next = GameObject.Find("ProfileMenu").GetComponent<MenuElements>();
        // The profile menu receives this row's userID under the "user_id" key.
        menu.SetNextmenu(next, new Dictionary<string, object>{ { "user_id", userID } } );
    }

    void OnMenuButton()
    {
        currentMenu.SetActive(true);
        Highlight.SetActive(true);
    }

    void OnMenuCloseButton()
    {
        currentMenu.SetActive(false);
        Highlight.SetActive(false);        
    }

    void OnLeaveSquadButton()
    {
        OnMenuCloseButton();

        // A commander who still has other members gets an information dialog only, with no leave
        // action; otherwise the leave is confirmed first.
        if (Status == PlayerStatus.STATUS_COMMANDER && SAUser.squad.members.Count > 1)
        {
            MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
            dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")));
            dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("LEAVE_SQUAD_DIALOG_COMMANDER")));
            dialog.Show();
        }
        else
        {
            YesNoDialog dialog = DialogCamera.Instance.CreateDailog<YesNoDialog>();
            dialog.Init(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")),
                        Localization.GetTranslationForWord(Localization.GetWord("LEAVE_SQUAD_DIALOG")), () =>
                        {
                            LeaveSquad();
                        }, null);
            dialog.Show(); 
        }
    }

    /// <summary>
    /// The request is sent before the success handler is attached.
    /// </summary>
    void LeaveSquad()
    {
        LoadingGO.SetActive(true);
        SocketServerLink.Instance.SquadLeave(SAUser.squad_id);

        SocketServer.OnSocketServerDgt onLeaveOk = null;
        // The handler removes itself on its first call, so repeated leave attempts don't stack
        // handlers on OnSquadLeaveOk.
        onLeaveOk = delegate
        {
            SocketServerLink.Instance.OnSquadLeaveOk -= onLeaveOk;
            MenuNavigator menu = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
            // The navigator goes back first and then opens SquadMenu.
            menu.OnBackBtn();
            MenuElements next = GameObject.Find("SquadMenu").GetComponent<MenuElements>();
            menu.SetNextmenu(next);

            tk2dTextMesh nick = GameObject.FindGameObjectWithTag("TopPlayerBlockNickname").GetComponent<tk2dTextMesh>();
            nick.text = SAUser.PLAYER_NAME;

            // The top-bar nickname is rebuilt with the same mercenary tag format as Init, taking
            // the league from ServerData.mercenary.
            if (ServerData.IsMercenary() || ServerData.HasActiveContract())
            {

                var sectorID = 4 - ServerData.mercenary.league;
                nick.text = "^CE13E2DFF[" + Localization.GetTranslationForWord(Localization.GetWord("MERC_TAG_2")) + sectorID + "] ^CffffffFF" + nick.text;
            }
        };
        SocketServerLink.Instance.OnSquadLeaveOk += onLeaveOk;
    }

    void OnPromoteButton()
    {
        OnMenuCloseButton();

        // By the enum order, promoting a vice commander yields COMMANDER, and only that step asks
        // for confirmation.
        if (Status != PlayerStatus.STATUS_VICE_COMMANDER)
            Promote();
        else
        {
            YesNoDialog dialog = DialogCamera.Instance.CreateDailog<YesNoDialog>();
            dialog.Init(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")),
                        Localization.GetTranslationForWord(Localization.GetWord("PROMOTE_COMMANDER_SQUAD_DIALOG")), () =>
                        {
                            Promote();
                        }, null);
            dialog.Show();
        }                
    }

    /// <summary>
    /// Resets triger on a parent MenuSquadPlayers if one exists. Only Promote and OnDemoteButton
    /// call this; dismiss, invite and reject do not.
    /// </summary>
    void SignalTriger()
    {
        MenuSquadPlayers msp = GetComponentInParent<MenuSquadPlayers>();
        if (msp)
        {
            msp.triger.Reset();
        }
    }

    void Promote()
    {
        SignalTriger();
        LoadingGO.SetActive(true);
        // The last argument is a rank delta: +1 here and -1 in OnDemoteButton.
        SocketServerLink.Instance.SquadChangeMemberStatus(SAUser.squad_id, userID, 1);
    }

    void OnDemoteButton()
    {
        // Unlike promote, demote sends at once, with no confirmation dialog.
        SignalTriger();
        OnMenuCloseButton();
        LoadingGO.SetActive(true);
        SocketServerLink.Instance.SquadChangeMemberStatus(SAUser.squad_id, userID, -1);        
    }

    /// <summary>
    /// Dismissal is sent only from the dialog's yes callback; the no callback is null.
    /// </summary>
    void OnDismissButton()
    {
        OnMenuCloseButton();
        YesNoDialog dialog = DialogCamera.Instance.CreateDailog<YesNoDialog>();
        dialog.Init(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")),
                    Localization.GetTranslationForWord(Localization.GetWord("DISMISS_MEMBER_DIALOG")), () =>
                    {
                        Dismiss();
                    }, null);
        dialog.Show();
    }

    void Dismiss()
    {
        LoadingGO.SetActive(true);
        SocketServerLink.Instance.SquadDismissMember(SAUser.squad_id, userID);
    }

    void OnInviteButton()
    {
        OnMenuCloseButton();
        LoadingGO.SetActive(true);
        // Accepts this row's join request, which comes from the SquadRequest overload of Init.
        SocketServerLink.Instance.SquadAcceptRequest(SAUser.squad_id, userID);
    }

    void OnRejectButton()
    {
        OnMenuCloseButton();
        LoadingGO.SetActive(true);
        SocketServerLink.Instance.SquadRejectRequest(SAUser.squad_id, userID);
    }

}
