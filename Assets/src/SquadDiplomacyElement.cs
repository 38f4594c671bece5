/*
 * Renders one squad row in the squad diplomacy list and handles its buttons. Init fills the labels
 * from a SquadAlliance record, while Setup and OnEnable size the border, collider and background
 * sprites to the current screen width. The invite and reject buttons send an accept or reject for
 * squad_id through SocketServerLink, lock both buttons and ask MenuSquadDiplomacy to reset.
 * Pressing the row opens the squad menu on this squad and remembers which squad was shown before.
 */
using UnityEngine;

public class SquadDiplomacyElement : MonoBehaviour
{
    public tk2dTextMesh squadName;
    public tk2dSprite squadIcon;
    public tk2dTextMesh members;
    public GameObject PlayersInSquadIcon;
    public tk2dTextMesh rank;
    public tk2dTextMesh rankWeek;
    public tk2dTextMesh status;
    public tk2dTextMesh posemesh;
    public GameObject points;
    public GameObject squadControlButton;
    public tk2dUIItem squadInviteButton;
    public tk2dUIItem squadRejectButton;
    public tk2dSlicedSprite border;
    public GameObject fill;
    /// <summary>
    /// When false, Setup and OnRefreshLocalization replace the number label with the localized
    /// NOT_IN_SQUAD text.
    /// </summary>
    public bool foundonserver = true;

    public int squad_id;
    public Button SquadButton;
    public Transform squadData;
    public float borderX;
    public BoxCollider buttonCol;

    private tk2dCamera guicamera;
    public GameObject BlackBG;
    public bool ismyself = false;
    public GameObject LoadingGO;

    private void Awake()
    {        
        squadInviteButton.OnClick += OnInvite;
        squadRejectButton.OnClick += OnReject;
    }

    public void Setup()
    {        
        guicamera = tk2dCamera.Instance;

        // The row's half-width is the screen's right extent less 272. With xMax at 640, borderX is
        // 368, so the border, collider and backgrounds are all set 736 wide.
        borderX = guicamera.ScreenExtents.xMax - 272;

        if (buttonCol != null)
        {
            buttonCol.size = new Vector3(borderX * 2, buttonCol.size.y, buttonCol.size.z);
        }        

        border.dimensions = new Vector2(borderX * 2, border.dimensions.y);

        if (!foundonserver)
        {
            posemesh.text = Localization.GetTranslationForWord(Localization.GetWord("NOT_IN_SQUAD"));
            // maxChars is raised to the text length so the tk2d mesh does not cut off the longer
            // localized text, and Commit rebuilds the mesh.
            posemesh.maxChars = posemesh.text.Length;
            posemesh.Commit();
        }

        // The dark background and the fill are shown for the player's own squad. If the fill is
        // already active, they are kept visible and resized.
        if (ismyself || fill.activeInHierarchy)
        {
            BlackBG.SetActive(true);
            BlackBG.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(borderX * 2, BlackBG.GetComponent<tk2dSlicedSprite>().dimensions.y);
            fill.SetActive(true);
            fill.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(borderX * 2, fill.GetComponent<tk2dSlicedSprite>().dimensions.y);
        }
    }

    public void Init(SquadAlliance squadAlliance, int number, bool squadControlButtonActive)
    {
        squad_id = squadAlliance.squad_id;

        squadName.text = squadAlliance.squad_name;
        // Shop.emblems is indexed by emblem_id, and the sprite is looked up by that emblem's name.
        squadIcon.spriteId = squadIcon.GetSpriteIdByName(Shop.emblems[squadAlliance.emblem_id].name);
        // The member count and its icon are hidden when max_members is zero or less.
        members.gameObject.SetActive(squadAlliance.max_members > 0);
        PlayersInSquadIcon.SetActive(squadAlliance.max_members > 0);
        members.text = squadAlliance.member_count.ToString() + "/" + squadAlliance.max_members.ToString();
        rank.text = squadAlliance.total_rankpoints.ToString();
        rankWeek.text = squadAlliance.week_rankpoints.ToString();

        // Status 0 and status 1 show the NO_ALLIANCE_POINTS text in place of both point totals.
        if (squadAlliance.status == 1 || squadAlliance.status == 0)
        {
            rank.text = rankWeek.text = Localization.GetTranslationForWordIndex("NO_ALLIANCE_POINTS");
        }

        posemesh.text = number.ToString();
        // Status 2 hides the status label. Status 0 reads as a received or sent invite depending
        // on is_leader, status 1 as accepted and status 3 as leaving.
        status.gameObject.SetActive(squadAlliance.status != 2);

        if (squadAlliance.status == 0 && !squadAlliance.is_leader)
        {
            status.text = Localization.GetTranslationForWord(Localization.GetWord("ALLIANCE_STATUS_INVITES"));
        }
        else if (squadAlliance.status == 0 && squadAlliance.is_leader)
        {
            status.text = Localization.GetTranslationForWord(Localization.GetWord("ALLIANCE_STATUS_INVITED"));
        }
        else if (squadAlliance.status == 1)
        {
            status.text = Localization.GetTranslationForWord(Localization.GetWord("ALLIANCE_STATUS_ACCEPTED"));
        }
        else if (squadAlliance.status == 3)
        {
            status.text = Localization.GetTranslationForWord(Localization.GetWord("ALLIANCE_STATUS_LEAVING"));
        }
        else
        {
            status.text = string.Empty;
        }

        // For status 1 the control button is forced off whatever the caller passed, so the points
        // block shows instead.
        if (squadAlliance.status == 1)
        {
            squadControlButtonActive = false;
        }

        points.gameObject.SetActive(!squadControlButtonActive);
        squadControlButton.gameObject.SetActive(squadControlButtonActive);
    }

    private void OnInvite()
    {

        SocketServerLink.Instance.SquadAllianceAccept(squad_id);

        // Both buttons are disabled so the same row cannot send a second accept or reject.
        squadInviteButton.enabled = false;
        squadRejectButton.enabled = false;
        MenuSquadDiplomacy menu = FindObjectOfType(typeof(MenuSquadDiplomacy)) as MenuSquadDiplomacy;

        menu.ResetDiplomacy();
    }

    private void OnReject()
    {
        SocketServerLink.Instance.SquadAllianceReject(squad_id);

        squadInviteButton.enabled = false;
        squadRejectButton.enabled = false;
        MenuSquadDiplomacy menu = FindObjectOfType(typeof(MenuSquadDiplomacy)) as MenuSquadDiplomacy;

        menu.ResetDiplomacy();
    }

    void OnEnable()
    {
        // Removing the handler before adding it keeps a single subscription when the row is
        // enabled more than once.
        Localization.OnRefresh -= OnRefreshLocalization;
        Localization.OnRefresh += OnRefreshLocalization;

        if (SquadButton != null)
        {
            SquadButton.OnPressed -= OnSquadButton;
            SquadButton.OnPressed += OnSquadButton;
        }

        guicamera = tk2dCamera.Instance;

        borderX = guicamera.ScreenExtents.xMax - 272;

        // The squad data block is placed 65 units inside the row's left edge at -borderX.
        squadData.localPosition = new Vector3(-borderX + 65, squadData.localPosition.y, squadData.localPosition.z);

        if (buttonCol != null)
        {
            buttonCol.size = new Vector3(borderX * 2, buttonCol.size.y, buttonCol.size.z);
        }        

        border.dimensions = new Vector2(borderX * 2, border.dimensions.y);

        if (ismyself || fill.activeInHierarchy)
        {
            BlackBG.SetActive(true);
            BlackBG.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(borderX * 2, BlackBG.GetComponent<tk2dSlicedSprite>().dimensions.y);
            fill.SetActive(true);
            fill.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(borderX * 2, fill.GetComponent<tk2dSlicedSprite>().dimensions.y);
        }
    }

    void OnSquadButton()
    {
        // prev_squadID is only recorded when it is empty, so chained jumps between squads keep the
        // first squad's id there.
        if (MenuSquad.prev_squadID == 0)
        {
            MenuSquad.prev_squadID = MenuSquad.squadID;
        }
        MenuSquad.squadID = squad_id;
        MenuNavigator menu = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
        MenuElements next = GameObject.Find("SquadMenu").GetComponent<MenuElements>();
        // When the control button is visible, the squad menu opens on its diplomacy section.
        if (squadControlButton.activeSelf)
        {
            MenuSquad.section = MenuSquad.Sections.diplomacy;
        }
        menu.SetNextmenu(next);
    }

    public void OnRefreshLocalization()
    {
        if (!foundonserver)
        {
            posemesh.text = Localization.GetTranslationForWord(Localization.GetWord("NOT_IN_SQUAD"));
            posemesh.maxChars = posemesh.text.Length;
            posemesh.Commit();
        }
    }

    private void OnDestroy()
    {
        // Localization.OnRefresh is a static event, so without this the destroyed row would still
        // be referenced by it.
        Localization.OnRefresh -= OnRefreshLocalization;

        if (SquadButton != null)
        {
            SquadButton.OnPressed -= OnSquadButton;
        }

        squadInviteButton.OnClick -= OnInvite;
        squadRejectButton.OnClick -= OnReject;
    }
}
