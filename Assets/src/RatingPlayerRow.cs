/*
 * Drives one row of a rating list. Callers fill in the public fields, then Setup and OnEnable size
 * the border, highlight, background and click area to the current GUI camera width. Holding the
 * progress or time button swaps the nickname text for a points tally or a work time, and releasing
 * it restores swap_name. The prolong button opens a hire dialog whose callback hides that button.
 * The profile button goes to the profile menu, gated by the static MenuRating.canPress, which
 * OnEnable reopens. Handlers added in OnEnable are removed in OnDisable and again in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class RatingPlayerRow : MonoBehaviour {
    public tk2dTextMesh posemesh;
    public tk2dSprite rankicon;
    public tk2dSprite flagicon;
    public tk2dSprite avatar;
    public tk2dTextMesh nickname;
    public tk2dTextMesh clanname;
    public tk2dTextMesh rankpoints;
    /// <summary>
    /// When set before Setup, the nickname, points, position and contracts text all take goodcolor.
    /// </summary>
    public bool isFirstPlace;
    public Color goodcolor;
    public tk2dSlicedSprite border;
    public GameObject fill;
    /// <summary>
    /// Passed as the "user_id" parameter to the profile menu when the profile button is pressed.
    /// </summary>
    public int user_id;
    public Button ProfileButton;
    public Transform playerData;
    public float borderX;
    public BoxCollider buttonCol;
    /// <summary>
    /// When false, Setup fills the row from the local SAUser data and shows a localized not-found
    /// label in place of the position.
    /// </summary>
    public bool foundonserver = true;
    public GameObject BlackBG;
    public GameObject cup;

    /// <summary>
    /// Spawned cup objects owned by this row; Reset destroys them and empties the list.
    /// </summary>
    public List<GameObject> cups = new List<GameObject> ();
    public GameObject veteran;

    public tk2dTextMesh contracts;
    public GameObject cost;
    public tk2dSprite costIcon;
    public tk2dTextMesh costValue;
    public tk2dSprite statusIсon;
    public tk2dUIItem progress;
    /// <summary>
    /// Shown in the nickname field while the time button is held.
    /// </summary>
    public string contractWorkTime;
    public tk2dUIItem timeBtn;
    public tk2dSlicedSprite progressBar;
    public tk2dUIItem prolongBtn;

    public tk2dSprite pointsIсon;

    /// <summary>
    /// Restored to the nickname field when the progress or time button is released, so it must hold
    /// the row's normal nickname text.
    /// </summary>
    public string swap_name;
    /// <summary>
    /// Together with points_goal, this forms the tally shown while the progress button is held.
    /// </summary>
    public int points_progress;
    public int points_goal;
    public int contract_id;
    public int contract_merc_id;
    /// <summary>
    /// Passed unchanged to the hire dialog when prolonging the contract.
    /// </summary>
    public bool cup_option = false;

    /// <summary>
    /// Set once the contract is prolonged; OnEnable then keeps the prolong button hidden.
    /// </summary>
    public bool is_prolong = false;

    /// <summary>
    /// Rebuilt on every press of the progress button.
    /// </summary>
    NumberFormatInfo numberFormatInfo;

    public bool ismyself;
    private tk2dCamera guicamera;

    private void Start ()
    {
    }

    /// <summary>
    /// Call this after the public fields are filled; isFirstPlace, foundonserver and ismyself are
    /// read only here, so changing them later has no effect until Setup runs again.
    /// </summary>
    public void Setup()
    {
        this.guicamera = tk2dCamera.Instance;
        // borderX is the row's half-width: the right screen extent minus a 272 margin. For
        // example, xMax 672 gives 400 and a row 800 wide.
        this.borderX = guicamera.ScreenExtents.xMax - 272.0f;
        if (buttonCol != null) {
            // A collider 2*borderX-500 wide centred at -250 spans from -borderX to borderX-500.
            // For borderX 400 that is -400 to -100, so its left edge meets the row's and the
            // rightmost 500 units take no clicks.
            buttonCol.center = new Vector3 (-250.0F, buttonCol.center.y, buttonCol.center.z);
            buttonCol.size = new Vector3 (borderX * 2.0F - 500.0F, buttonCol.size.y, buttonCol.size.z);
        }
        this.border.dimensions = new Vector2 (this.borderX * 2.0f, this.border.dimensions.y);
        if (this.isFirstPlace) {
            this.nickname.color = this.goodcolor;
            this.rankpoints.color = this.goodcolor;
            this.posemesh.color = this.goodcolor;
            contracts.color = goodcolor;
        }
        if (!this.foundonserver) {
            this.posemesh.text = Localization.GetTranslationForWord (Localization.GetWord ("RATING_NOTFOUND"));
            // tk2dTextMesh draws at most maxChars characters, so the limit is raised to the
            // translated text's length before Commit rebuilds the mesh.
            this.posemesh.maxChars = this.posemesh.text.Length;
            this.posemesh.Commit ();
            this.nickname.text = SAUser.GetFullName ();
            // A positive goose value replaces the shop avatar with the Goose sprite.
            this.avatar.spriteId = this.avatar.GetSpriteIdByName (SAUser.goose > 0 ? "Goose" : Shop.avatars [SAUser.avatar_id].name);
            this.rankpoints.text = Rankpoints.Value.ToString ();
            this.flagicon.SetSprite (ServerData.flagInfo [SAUser.flag_id].name);
            this.rankicon.SetSprite (Title.GetImageName (Rankpoints.Value));
        }
        // The highlight shows for the user's own row, or when fill was already active in the
        // hierarchy; BlackBG and fill are then stretched to the full row width.
        if (ismyself || fill.activeInHierarchy)
        {
            BlackBG.SetActive(true);
            BlackBG.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(this.borderX * 2.0f, BlackBG.GetComponent<tk2dSlicedSprite>().dimensions.y);
            fill.SetActive(true);
            fill.GetComponent<tk2dSlicedSprite> ().dimensions = new Vector2 (this.borderX * 2.0f, fill.GetComponent<tk2dSlicedSprite> ().dimensions.y);
        }
    }

    private void OnEnable()
    {
        // A row that is already prolonged keeps its button hidden, although the click handler is
        // still attached.
        if (prolongBtn != null)
        {
            if (is_prolong)
            {
                prolongBtn.gameObject.SetActive(false);
            }
            prolongBtn.OnClick += OnProlongBtn;
        }
        if (progress != null)
        {
            progress.OnDown += new System.Action(this.OnProgressDown);
            progress.OnRelease += new System.Action(this.OnProgressRelease);
        }
        if (timeBtn != null)
        {
            timeBtn.OnDown += new System.Action(this.OnTimeBtnDown);
            timeBtn.OnRelease += new System.Action(this.OnTimeBtnRelease);
        }
        // Any row that becomes enabled reopens the static gate that OnProfileButton closes.
        MenuRating.canPress = true;
        Localization.OnRefresh += OnRefreshLocalization;
        if (this.ProfileButton != null)
            this.ProfileButton.OnPressed += new System.Action(this.OnProfileButton);
        // Layout that depends on width is redone here as well as in Setup, so a re-enabled row
        // follows the current extents. The points are pinned 65 units inside the right edge and
        // the player data 65 inside the left edge.
        this.guicamera = tk2dCamera.Instance;
        this.borderX = guicamera.ScreenExtents.xMax - 272.0f;
        rankpoints.transform.localPosition = new Vector3(this.borderX - 65.0f, this.rankpoints.transform.localPosition.y, this.rankpoints.transform.localPosition.z);
        playerData.localPosition = new Vector3(-this.borderX + 65.0f, playerData.localPosition.y, playerData.localPosition.z);
        if (buttonCol != null)
        {
            buttonCol.center = new Vector3(-250.0F, buttonCol.center.y, buttonCol.center.z);
            buttonCol.size = new Vector3(this.borderX * 2.0F - 500.0F, buttonCol.size.y, buttonCol.size.z);
        }
        this.border.dimensions = new Vector2(this.borderX * 2.0f, this.border.dimensions.y);
        if (ismyself || fill.activeInHierarchy)
        {
            BlackBG.SetActive(true);
            BlackBG.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(this.borderX * 2.0f, BlackBG.GetComponent<tk2dSlicedSprite>().dimensions.y);
            fill.SetActive(true);
            fill.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(this.borderX * 2.0f, fill.GetComponent<tk2dSlicedSprite>().dimensions.y);
        }
    }

    private void OnProgressDown()
    {
        // The invariant format is cloned so its group separator can be changed. Numbers print with
        // space grouping and no decimals, so 12345 and 50000 become "12 345/ 50 000".
        numberFormatInfo = (NumberFormatInfo)System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone();
        numberFormatInfo.NumberGroupSeparator = " ";
        numberFormatInfo.NumberDecimalDigits = 0;
        pointsIсon.gameObject.SetActive(true);
        nickname.text = points_progress.ToString("n", numberFormatInfo) + "/ " + points_goal.ToString("n", numberFormatInfo);
    }

    private void OnProgressRelease()
    {

        pointsIсon.gameObject.SetActive(false);
        nickname.text = swap_name;
    }

    private void OnTimeBtnDown()
    {
        nickname.text = contractWorkTime;

    }

    private void OnTimeBtnRelease()
    {
        nickname.text = swap_name;
    }

    /// <summary>
    /// Opens a hire dialog in prolong mode for this contract; on success the callback runs
    /// Prolonged.
    /// </summary>
    private void OnProlongBtn()
    {
        MercHireDialog mercHireDialog = DialogCamera.Instance.CreateDailog<MercHireDialog>();
        mercHireDialog.SetProlongContract(contract_id, contract_merc_id, cup_option, () => { Prolonged(); });
        mercHireDialog.Show();
        
    }

    private void Prolonged()
    {
        prolongBtn.gameObject.SetActive(false);
        is_prolong = true;
    }

    private void OnProfileButton()
    {
        // Closing canPress blocks further profile navigation from every row until some row's
        // OnEnable sets it back to true.
        if(MenuRating.canPress)
        {
            MenuNavigator navigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
            MenuElements nextmenu = GameObject.Find("ProfileMenu").GetComponent<MenuElements>();
            Dictionary<string, object> parameters = new Dictionary<string, object> { { "user_id", user_id } };
            navigator.SetNextmenu(nextmenu, parameters);
            MenuRating.canPress = false;
        }
    }

    /// <summary>
    /// Subscribed to Localization.OnRefresh so the not-found label follows language changes; all
    /// other text is left as it is.
    /// </summary>
    public void OnRefreshLocalization()
    {
        if (!this.foundonserver)
        {
            this.posemesh.text = Localization.GetTranslationForWord(Localization.GetWord("RATING_NOTFOUND"));
            this.posemesh.maxChars = this.posemesh.text.Length;
            this.posemesh.Commit();
        }
    }

    private void OnDisable()
    {
        if (progress != null)
        {
            // Removing a newly created delegate works because delegates for the same method and
            // target compare equal.
            progress.OnDown -= new System.Action(this.OnProgressDown);
            progress.OnRelease -= new System.Action(this.OnProgressRelease);
        }
        if (timeBtn != null)
        {
            timeBtn.OnDown -= new System.Action(this.OnTimeBtnDown);
            timeBtn.OnRelease -= new System.Action(this.OnTimeBtnRelease);
        }
        if (prolongBtn != null)
        {
            prolongBtn.OnClick -= OnProlongBtn;
        }
        Localization.OnRefresh -= this.OnRefreshLocalization;
        if (ProfileButton != null)
            this.ProfileButton.OnPressed -= this.OnProfileButton;
    }

    /// <summary>
    /// Repeats the unsubscriptions from OnDisable; removing a handler that is not attached does
    /// nothing.
    /// </summary>
    private void OnDestroy()
    {
        if (progress != null)
        {
            progress.OnDown -= new System.Action(this.OnProgressDown);
            progress.OnRelease -= new System.Action(this.OnProgressRelease);
        }
        if (timeBtn != null)
        {
            timeBtn.OnDown -= new System.Action(this.OnTimeBtnDown);
            timeBtn.OnRelease -= new System.Action(this.OnTimeBtnRelease);
        }
        if (prolongBtn != null)
        {
            prolongBtn.OnClick -= OnProlongBtn;
        }
        Localization.OnRefresh -= this.OnRefreshLocalization;
        if (ProfileButton != null)
            this.ProfileButton.OnPressed -= this.OnProfileButton;
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, but the list is emptied at once so the row can
    /// be reused.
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
