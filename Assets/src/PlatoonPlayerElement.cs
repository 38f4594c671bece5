/*
 * Renders one row of the platoon roster and drives that row's action menu. A row is either a
 * current member or a pending join request. One of the two Init overloads copies the data into the
 * public fields and picks which menu panel the arrow button opens, by comparing the viewer's rank
 * with the row's rank. UpdateVisuals then pushes those fields into the text meshes and sprites.
 * Awake wires the row's buttons to their handlers and OnDestroy removes the same set. Confirmed
 * actions show LoadingGO and send a request through SocketServer or SocketServerLink.
 */
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlatoonPlayerElement : MonoBehaviour
{
    /// <summary>
    /// The integer values are compared directly with the ints passed to Init and with
    /// member.status, so order matters: a larger value is a higher rank. STATUS_NEW marks a join
    /// request rather than a rank. Each member name also serves as a localization key in
    /// UpdateVisuals.
    /// </summary>
    public enum PlayerStatus : int
    {
        STATUS_RECRUIT = 0,         //  0
        STATUS_MEMBER,              //  1
        STATUS_OFFICER,             //  2
        STATUS_VICE_COMMANDER,      //  3
        STATUS_COMMANDER,           //  4
        STATUS_NEW,                 //  5
    } 

    public int Number;

    public PlayerStatus Status;
    public int FlagID; 
    private int AvatarID; 
    /// <summary>
    /// A nonzero value makes UpdateVisuals show the "Goose" sprite instead of the shop avatar.
    /// </summary>
    private int goose;

    public string NickName; 
    public int WeeklyPoints; 
    public long Points; 
    public long AllTimePoints; 

    public GameObject Highlight;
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
    public GameObject MenuLeave;
    public GameObject MenuPromoteDemote;
    public GameObject MenuPromoteDismiss;
    public GameObject MenuDemote;
    public GameObject MenuNew;

    public tk2dUIItem LeaveSquadButton;
    public tk2dUIItem DismissButton;
    public tk2dUIItem InviteButton;
    public tk2dUIItem RejectButton;
    public Button ProfileButton;
    public tk2dUIItem[] PromoteButtons;
    public tk2dUIItem[] DemoteButton;
    public tk2dUIItem[] MenuCloseButtons;
    public GameObject LoadingGO;

	private Action OnYesCommander;
	private Action OnNoCommander;

    private int userID;
    /// <summary>
    /// The panel OnMenuButton opens and OnMenuCloseButton hides. It is assigned only on the Init
    /// paths that leave MenuButton visible.
    /// </summary>
    private GameObject currentMenu;
    /// <summary>
    /// True for the logged-in user's own row, which UpdateVisuals recolours with
    /// currentPlayerColor.
    /// </summary>
    private bool currentPlayer;
    private readonly Color newColor = new Color(0.318f, 0.454f, 0.208f, 0.5f);
    private readonly Color newArrowColor = new Color(0.318f, 0.584f, 0.208f, 0.5f);
    private readonly Color currentPlayerColor = new Color(1f, 0.706f, 0f);


    private PlatoonMember member;

    /// <summary>
    /// Handlers are attached here and detached in OnDestroy from the same lists, so a button added
    /// to one method has to be added to the other.
    /// </summary>
    private void Awake() 
    {
        MenuButton.OnDown += OnMenuButton;
        RejectButton.OnDown += OnRejectButton;
        LeaveSquadButton.OnDown += OnLeaveSquadButton;
        foreach (tk2dUIItem b in PromoteButtons)
        {
            b.OnDown += OnPromoteButton;
        }
        foreach (tk2dUIItem b in DemoteButton)
        {
            b.OnDown += OnDemoteButton;
        }
        DismissButton.OnDown += OnDismissButton;
        InviteButton.OnDown += OnInviteButton;

        ProfileButton.OnPressed += OnProfileButton;

        foreach (tk2dUIItem b in MenuCloseButtons)
        {
            b.OnDown += OnMenuCloseButton;
        }
    }

    private void OnDestroy()
    {
        MenuButton.OnDown -= OnMenuButton;
        RejectButton.OnDown -= OnRejectButton;
        LeaveSquadButton.OnDown -= OnLeaveSquadButton;
        foreach (tk2dUIItem b in PromoteButtons)
        {
            b.OnDown -= OnPromoteButton;
        }
        foreach (tk2dUIItem b in DemoteButton)
        {
            b.OnDown -= OnDemoteButton;
        }
        DismissButton.OnDown -= OnDismissButton;
        InviteButton.OnDown -= OnInviteButton;

        ProfileButton.OnPressed -= OnProfileButton;

        foreach (tk2dUIItem b in MenuCloseButtons)
        {
            b.OnDown -= OnMenuCloseButton;
        }
    }

    //Init Member Cell________________________________________________
    public void Init(PlatoonMember member, int playerStatus, int number, int _WeeklyPoints)
    {
        // playerStatus is the viewer's own rank; member.status is the rank of the row being drawn.
        this.member = member;

        userID = member.user_id;
        // Another user's row gets a rank-based menu; the viewer's own row always gets MenuLeave.
        if (userID != SAUser.USER_DB_ID)
        {
            // Viewers below officer, or viewers not in this member's platoon, get no menu at all.
            if (playerStatus < (int)PlayerStatus.STATUS_OFFICER || SAUser.MemberOfPlatoon(member.platoon_id) == null)
            {
                MenuButton.gameObject.SetActive(false);
            }
            else
            {
                // A non-commander viewer only acts on lower ranks. Officer 2 viewing officer 2
                // gets no menu; officer 2 viewing member 1 continues.
                if (playerStatus != (int)PlayerStatus.STATUS_COMMANDER && playerStatus <= member.status)
                {
                    MenuButton.gameObject.SetActive(false);
                }
                else
                {
                    if (member.status == (int)PlayerStatus.STATUS_COMMANDER)
                    {
                        // For a commander row (4), this holds only when playerStatus is 5. A
                        // commander viewer (4) falls through to MenuPromoteDemote.
                        if (playerStatus == (member.status + 1) && playerStatus != (int)PlayerStatus.STATUS_COMMANDER)
                        {
                            currentMenu = MenuDemote;
                        }
                        else
                        {
                            currentMenu = MenuPromoteDemote;
                        }
                    }
                    else
                    {
                        // Any non-commander row that passed the rank checks, e.g. commander 4
                        // viewing vice commander 3, gets MenuPromoteDismiss.
                        currentMenu = MenuPromoteDismiss;
                    }
                }
            }
        }
        else
        {
            currentMenu = MenuLeave;
            currentPlayer = true;
        }

        Number = number;
        Status = (PlayerStatus)member.status;
        FlagID = member.flag_id;
        AvatarID = member.avatar_id;
        NickName = member.name;
        WeeklyPoints = _WeeklyPoints;
        Points = member.p_rankpoints;
        AllTimePoints = member.rankpoints;
        goose = member.goose;

        // Only member rows set the online marker; request rows keep the prefab's state.
        IsOnline.gameObject.SetActive(member.is_online);

        UpdateVisuals();
    }

    public void Init(SquadRequest member, int playerStatus)
    {
        // Join-request row: Number, Points and WeeklyPoints are not filled, since UpdateVisuals
        // blanks those texts for STATUS_NEW.
        userID = member.user_id;
        // Officers and above get MenuNew with invite and reject; lower ranks get no menu.
        if (playerStatus < (int)PlayerStatus.STATUS_OFFICER)
        {
            MenuButton.gameObject.SetActive(false);
        }
        else
        {
            currentMenu = MenuNew;
        }
        Status = PlayerStatus.STATUS_NEW;
        FlagID = member.flag_id;
        AvatarID = member.avatar_id;
        NickName = member.name;
        AllTimePoints = member.rankpoints;
        goose = member.goose;

        UpdateVisuals();
    }

    private void UpdateVisuals()
    {
        // Request rows show no numbers and use dimmed colours for status, name and the menu arrow.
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

        // The enum name, e.g. "STATUS_OFFICER", is used as the localization word index; OnRefresh
        // redraws the text with it.
        StatusTextMesh.wordIndex = Status.ToString();
        StatusTextMesh.OnRefresh();

        // The badge is chosen from all-time points through Title.GetImageName; the flag is looked
        // up by FlagID in ServerData.flagInfo.
        IconBadge.spriteId = IconBadge.GetSpriteIdByName(Title.GetImageName(AllTimePoints));
        IconFlag.spriteId = IconFlag.GetSpriteIdByName(ServerData.flagInfo[FlagID].name);
        // The ternary indexes Shop.avatars only when goose is 0, and the condition has then shown
        // AvatarID is present. If neither holds, the avatar sprite is left unchanged.
        if (Shop.avatars.ContainsKey(AvatarID) || goose > 0)
            IconAvatar.spriteId = IconAvatar.GetSpriteIdByName(goose > 0 ? "Goose" : Shop.avatars[AvatarID].name);

        NameTextMesh.text = NickName;

        // The own-row colour is applied after the texts so every column of this row stands out.
        if (currentPlayer)
        {
            NumberTextMesh.color = currentPlayerColor;
            StatusTextMesh.GetComponent<tk2dTextMesh>().color = currentPlayerColor;
            NameTextMesh.color = currentPlayerColor;
            WeeklyPointsTextMesh.color = currentPlayerColor;
            PointsTextMesh.color = currentPlayerColor;
        }
    }

    private void OnProfileButton()
    {
        // MenuNavigator and the object named "ProfileMenu" are looked up on each press. The row's
        // userID is handed to the profile menu as "user_id".
        MenuNavigator mn = (MenuNavigator)FindObjectOfType(typeof(MenuNavigator));
        MenuElements me = GameObject.Find("ProfileMenu").GetComponent<MenuElements>();
        mn.SetNextmenu(me, new Dictionary<string, object>() { { "user_id", userID } });
    }

    //Cell Buttons_______________________________________________
    private void OnMenuButton()
    {
        // Each action handler below calls OnMenuCloseButton first, so the panel and highlight are
        // hidden before any dialog opens.
        currentMenu.SetActive(true);
        Highlight.SetActive(true);
    }
    private void OnMenuCloseButton()
    {
        currentMenu.SetActive(false);
        Highlight.SetActive(false);
    }
    private void OnLeaveSquadButton()
    {
        OnMenuCloseButton();

        // A commander leaving while other members remain gets only an information dialog.
        // Otherwise a yes/no dialog calls LeavePatoon on yes.
        Platoon platoon = SAUser.MemberOfPlatoon(member.platoon_id);
        if (Status == PlayerStatus.STATUS_COMMANDER && platoon != null && platoon.members.Length > 1)
        {
            MessageGirl02Dialog leaveCommanderDialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
            leaveCommanderDialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")));
            leaveCommanderDialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("LEAVE_PLATOON_DIALOG_COMMANDER")));
            leaveCommanderDialog.Show();
        }
        else
        {
            YesNoDialog ynd = DialogCamera.Instance.CreateDailog<YesNoDialog>();
            ynd.Init(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")),
               Localization.GetTranslationForWord(Localization.GetWord("LEAVE_PLATOON_DIALOG")),
               () => { LeavePatoon(); }, null);
            ynd.Show();
        }
    }



    private void LeavePatoon()
    {
        // The leave request is sent first. The added OnPlatoonLeaveOk handler then navigates back
        // when the server confirms.
        LoadingGO.SetActive(true);
        SocketServer.Instance.PlatoonLeave(member.platoon_id);
        SocketServer.Instance.OnPlatoonLeaveOk += () =>
        {
            MenuNavigator mn = (MenuNavigator)FindObjectOfType(typeof(MenuNavigator));
            mn.OnBackBtn();
        };
    }

    private void OnPromoteButton()
    {
        OnMenuCloseButton();

        // Promotion happens only after the yes/no dialog is confirmed; "no" passes null and does
        // nothing.
        YesNoDialog ynd = DialogCamera.Instance.CreateDailog<YesNoDialog>();
        ynd.Init(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")),
            Localization.GetTranslationForWord(Localization.GetWord("PROMOTE_COMMANDER_PLATOON_DIALOG")),
            () => { Promote(); }, null);
        ynd.Show();
    }

    private void SignalTriger()
    {
    }

    private void Promote()
    {
        SignalTriger();
        LoadingGO.SetActive(true);
        // Sends the platoon id and the target user's id. LoadingGO is not hidden in this method.
        SocketServer.Instance.PlatoonChangeMemberStatus(member.platoon_id, userID);
    }

    private void OnDemoteButton()
    {
        SignalTriger();
        OnMenuCloseButton();

        LoadingGO.SetActive(true);
    }

    private void OnDismissButton()
    {
        OnMenuCloseButton();

        // Same confirm pattern as promotion; yes leads to Dismiss.
        YesNoDialog ynd = DialogCamera.Instance.CreateDailog<YesNoDialog>();
        ynd.Init(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")),
            Localization.GetTranslationForWord(Localization.GetWord("DISMISS_MEMBER_DIALOG")),
            () => { Dismiss(); }, null);
        ynd.Show();
    }

    private void Dismiss()
    {
        LoadingGO.SetActive(true);
        // Sends the platoon id and the target user's id to dismiss that member.
        SocketServer.Instance.PlatoonDismissMember(member.platoon_id, userID);
    }

    private void OnInviteButton()
    {
        OnMenuCloseButton();

        LoadingGO.SetActive(true);
        // Invite and reject act on join requests for SAUser.squad_id through SocketServerLink,
        // without a confirmation dialog.
        SocketServerLink.Instance.SquadAcceptRequest(SAUser.squad_id, userID);
    }

    private void OnRejectButton()
    {
        OnMenuCloseButton();

        LoadingGO.SetActive(true);
        SocketServerLink.Instance.SquadRejectRequest(SAUser.squad_id, userID);
    }
}
