/*
 * Drives one row of a squad rating list. Setup applies the highlight colours and a not-in-squad
 * label, and both Setup and OnEnable size the border, collider and highlight to the GUI camera
 * width. Pressing the row stores the squad id in static MenuSquad fields and opens the squad menu,
 * gated by MenuRating.canPress. Handlers are attached in OnEnable and detached only in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class RatingSquadRow : MonoBehaviour {
    public tk2dTextMesh squadName;
    public tk2dSprite squadIcon;
    public tk2dTextMesh squadStatus;
    public tk2dTextMesh wins;
    public tk2dTextMesh members;
    public tk2dSprite membersIcon;
    public tk2dTextMesh rank;
    public tk2dSprite rankIcon;
    public bool isFirstPlace;
    public Color goodcolor;
    public tk2dTextMesh posemesh;
    public tk2dSlicedSprite border;
    public GameObject fill;
    public int squad_id;
    public Button SquadButton;
    public Transform squadData;
    public float borderX;
    public BoxCollider buttonCol;
    /// <summary>
    /// When false, the position text shows the localized NOT_IN_SQUAD word instead of a rank.
    /// </summary>
    public bool foundonserver = true;
    public GameObject BlackBG;
    public GameObject cup;
    public List<GameObject> cups = new List<GameObject>();
    public tk2dSprite cupIcon;
    public tk2dTextMesh cupValue;
    public bool ismyself;
    private tk2dCamera guicamera;
    /// <summary>
    /// Chooses the squad menu section on press; only the alliance area changes it.
    /// </summary>
    public MenuRatingPersonal.Areas area;

    public void Setup()
    {
        this.guicamera = tk2dCamera.Instance;
        this.borderX = guicamera.ScreenExtents.xMax - 272.0f;
        if (buttonCol != null)
            buttonCol.size = new Vector3(this.borderX * 2.0F, buttonCol.size.y, buttonCol.size.z);
        this.border.dimensions = new Vector2(this.borderX * 2.0f, this.border.dimensions.y);
        if (this.isFirstPlace)
        {
            this.squadName.color = this.goodcolor;
            this.members.color = this.goodcolor;
            this.rank.color = this.goodcolor;
            this.posemesh.color = this.goodcolor;
        }
        if (!this.foundonserver)
        {
            this.posemesh.text = Localization.GetTranslationForWord(Localization.GetWord("NOT_IN_SQUAD"));
            this.posemesh.maxChars = this.posemesh.text.Length;
            this.posemesh.Commit();
        }
        // The highlight rule matches the player row: the user's own row, or a fill that is already
        // active.
        if (ismyself || fill.activeInHierarchy)
        {
            BlackBG.SetActive(true);
            BlackBG.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(this.borderX * 2.0f, BlackBG.GetComponent<tk2dSlicedSprite>().dimensions.y);
            fill.SetActive(true);
            fill.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(this.borderX * 2.0f, fill.GetComponent<tk2dSlicedSprite>().dimensions.y);
        }
    }

    private void OnEnable()
    {
        // Removing before adding leaves exactly one subscription, even though the row may be
        // enabled many times and only OnDestroy detaches.
        Localization.OnRefresh -= this.OnRefreshLocalization;
        Localization.OnRefresh += this.OnRefreshLocalization;
        if (this.SquadButton != null)
        {
            this.SquadButton.OnPressed -= new System.Action(this.OnSquadButton);
            this.SquadButton.OnPressed += new System.Action(this.OnSquadButton);
        }
        this.guicamera = tk2dCamera.Instance;
        this.borderX = guicamera.ScreenExtents.xMax - 272.0f;
        // Squad data sits 65 units inside the row's left edge, for example at -335 when borderX is
        // 400.
        squadData.localPosition = new Vector3(-this.borderX + 65.0f, squadData.localPosition.y, squadData.localPosition.z);
        if (buttonCol != null)
            buttonCol.size = new Vector3(this.borderX * 2.0F, buttonCol.size.y, buttonCol.size.z);
        this.border.dimensions = new Vector2(this.borderX * 2.0f, this.border.dimensions.y);
        if (ismyself || fill.activeInHierarchy)
        {
            BlackBG.SetActive(true);
            BlackBG.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(this.borderX * 2.0f, BlackBG.GetComponent<tk2dSlicedSprite>().dimensions.y);
            fill.SetActive(true);
            fill.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(this.borderX * 2.0f, fill.GetComponent<tk2dSlicedSprite>().dimensions.y);
        }
    }

    private void OnSquadButton()
    {
        // Unlike the player row, this handler does not close the canPress gate.
        if(MenuRating.canPress)
        {
            // The squad menu reads these statics, so they are written before navigation. For areas
            // other than alliance, the section keeps whatever value it already had.
            MenuSquad.squadID = this.squad_id;
            if(area == MenuRatingPersonal.Areas.alliance)
                MenuSquad.section = MenuSquad.Sections.diplomacy;
            MenuNavigator navigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
            MenuElements nextmenu = GameObject.Find("SquadMenu").GetComponent<MenuElements>();
            navigator.SetNextmenu(nextmenu);
        }
    }

    /// <summary>
    /// Translates the not-in-squad label again when the language is refreshed.
    /// </summary>
    public void OnRefreshLocalization()
    {
        if (!this.foundonserver)
        {
            this.posemesh.text = Localization.GetTranslationForWord(Localization.GetWord("NOT_IN_SQUAD"));
            this.posemesh.maxChars = this.posemesh.text.Length;
            this.posemesh.Commit();
        }
    }

    private void OnDestroy()
    {
        Localization.OnRefresh -= this.OnRefreshLocalization;
        if (this.SquadButton != null)
            this.SquadButton.OnPressed -= new System.Action(this.OnSquadButton);
    }

    /// <summary>
    /// Destroys the spawned cups and empties the list so the row can be reused.
    /// </summary>
    public void Reset()
    {
        foreach (GameObject go in cups)
        {
            Destroy(go);
        }

        cups.Clear();
    }
}
