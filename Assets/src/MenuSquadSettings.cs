/*
 * Runs the squad settings screen, which creates a squad when the user has none and edits it when
 * they do. On enable, and whenever the socket link reports squad data for this squad, a coroutine
 * shows the loading panel, waits briefly and fills the fields from SAUser.squad. Each frame,
 * Update compares the edited values (name, description, membership status, minimum status, emblem,
 * cup data) with the stored values and shows one of three buttons. A new or renamed squad goes
 * through the paid button, and any other change uses the free save. Saving sends the data through
 * SocketServerLink and adds reply handlers, and the create and duplicate-name handlers remove
 * themselves when they run.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
    
public class MenuSquadSettings : MonoBehaviour {
    public tk2dSprite SquadEmblem;
    public TextInput SquadName;
    public TextInput squadDescription;

    public tk2dTextMesh MembershipTextMesh;
    public GameObject MembershipBlock;
    public tk2dUIItem MembershipSelectButton;
    public GameObject MembershipSelectGO;
    /// <summary>
    /// Parallel to MembershipTextMeshes: button i takes its status value from the name of mesh i.
    /// </summary>
    public tk2dUIItem[] MembershipButtons;
    public tk2dTextMesh[] MembershipTextMeshes;
    /// <summary>
    /// Indexed by membership status value, so its length bounds the valid status values.
    /// </summary>
    public string[] LocalizationMembershipSettings;

    public tk2dTextMesh TerMinStatusTextMesh;
    public GameObject TerMinStatusBlock;
    public tk2dUIItem TerMinStatusSelectButton;
    public GameObject TerMinStatusSelectGO;
    public tk2dUIItem[] TerMinStatusButtons;
    public tk2dTextMesh[] TerMinStatusTextMeshes;
    public string[] LocalizationTerMinStatusSettings;

    public GameObject EmblemsBlock;
    public tk2dUIItem BuyEmblems;
    public tk2dUIItem SaveButton;
    public tk2dUIItem LeaveSquadButton;
    public GameObject InactiveSaveButton;
    public tk2dTextMesh PayAndSaveTextMesh;
    public tk2dUIItem PayAndSaveButton;
    public LocalizationTextMesh PayAndSaveLabel;
    
    public tk2dTextMesh errormesh;
    public tk2dTextMesh statusDescription;
    public GameObject[] Inactives;

    public GameObject loadingGO;
    public GameObject contentGO;

    public tk2dTextMesh nickMesh;

    /// <summary>
    /// Stops GetSquadInfo runs from overlapping; it is cleared at the end of OnGetSquadInfo and on
    /// disable.
    /// </summary>
    private bool inprocess=false;
    /// <summary>
    /// Stays -1 until a squad is loaded; On compares against it so that notifications for other
    /// squads cause no reload.
    /// </summary>
    private int squadID = -1;
    private string currentSquadDescription;
    private string currentSquadName;
    /// <summary>
    /// Each current* field holds the saved value and its new* partner holds the edit; SetSaveButton
    /// compares the two pairs every frame.
    /// </summary>
    private int currentStatus;
    private int newStatus;
    private int currentTerMinStatus;
    private int newTerMinStatus;
    private int currentEmblem;
    private int newEmblem;
    
    /// <summary>
    /// The caller's rank in the squad: values below 3 hide the Inactives objects, and 4 blocks
    /// leaving while other members remain.
    /// </summary>
    private int userStatus;

    [SerializeField] private CupUpdaterSquad cupUpdaterSquad;

    public EmblemsScroll avatarsScroll;

    void Start()
    {
        // When scrolling stops, the emblem under the centre cell becomes the edit; EmblemChanged
        // only counts it as a change if the squad owns it.
        avatarsScroll.scroll.OnScrollEnd += (obj) =>
        {
            newEmblem = avatarsScroll.items[avatarsScroll.CurrentMiddle];
            RefreshAvatar(newEmblem);
        };
    }

    public void RefreshAvatar(int id)
    {
        SquadEmblem.gameObject.SetActive(true);
        SquadEmblem.spriteId = SquadEmblem.GetSpriteIdByName(Shop.emblems[id].name);
        newEmblem = id;
    }

    /// <summary>
    /// Connects the UI handlers once for the object's lifetime; the socket subscription is added
    /// and removed per activation in OnEnable and OnDisable. Every edit of the name runs
    /// validation, so errors show while typing.
    /// </summary>
    void Awake()
    {
        SquadName.OnTextChange += (obj) =>
        {
            CheckEnteredName();
        };
        SaveButton.OnClick += OnSave;
        LeaveSquadButton.OnClick += OnLeaveSquadButton;
        PayAndSaveButton.OnClick += PayAndSave;
        BuyEmblems.OnClick += OnBuyEmblems;
        // Membership
        MembershipSelectButton.OnDown += OnMembershipButton;
        foreach (tk2dUIItem membershipButton in MembershipButtons)
        {
            membershipButton.OnDownUIItem += OnMembershipSelected;
        }
        // TerMinStatus
        TerMinStatusSelectButton.OnDown += OnTerMinStatusButton;
        foreach (tk2dUIItem terMinStatusButton in TerMinStatusButtons)
        {
            terMinStatusButton.OnDownUIItem += OnTerMinStatusSelected;
        }
    }

    void OnEnable()
    {
        // Clears any error left from the last visit, then forces a reload because On with no
        // argument always reloads.
        OffError();
        On();
        SocketServerLink.Instance.OnSquadDataOk += On;
    }

    /// <summary>
    /// A null squad means reload unconditionally; otherwise it reloads only when the notified squad
    /// is the one shown.
    /// </summary>
    public void On(Squad squad = null)
    {
        if (squad == null || squad.id == squadID)
        {
            StartCoroutine(GetSquadInfo());
        }
    }

    void OnDisable()
    {
        StopCoroutine("GetSquadInfo");
        inprocess = false;
        SocketServerLink.Instance.OnSquadDataOk -= On;
    }

    IEnumerator GetSquadInfo()
    {
        if (!inprocess)
        {
            inprocess = true;
            loadingGO.SetActive(true);
            contentGO.SetActive(false);
            // The short delay keeps the loading panel visible; if a load is already running, the
            // call does nothing.
            yield return new WaitForSeconds(0.25f);
            OnGetSquadInfo();
            loadingGO.SetActive(false);
            contentGO.SetActive(true);
        }
    }

    void OnGetSquadInfo()
    {
        if (SAUser.squad != null)
        {
            var squad = SAUser.squad;
            squadID = squad.id;
            currentSquadDescription = squad.description;
            currentSquadName = squad.name;
            // The placeholder text is blanked for an existing squad, because the name field always
            // has content there.
            SquadName.Text = currentSquadName; SquadName.emptyText = string.Empty;
            squadDescription.Text = currentSquadDescription;
            // Resets to the idle button state; SetSaveButton in Update picks the real button on
            // the next frame.
            InactiveSaveButton.SetActive(true);
            LeaveSquadButton.gameObject.SetActive(true);
            SaveButton.gameObject.SetActive(false);
            PayAndSaveButton.gameObject.SetActive(false);
            // Setting both values from the server means nothing counts as changed right after a
            // load.
            currentStatus = newStatus = squad.status;
            currentTerMinStatus = newTerMinStatus = squad.t_min_status;
            SetMembershipText();
            SetTerMinStatusText();
            // Finds the caller's own member record; if none matches, userStatus keeps its earlier
            // value, which starts at 0.
            foreach (var member in squad.members)
            {
                if (member.user_id == SAUser.USER_DB_ID)
                {
                    userStatus = member.status;
                    break;
                }
            }
            foreach (GameObject go in Inactives)
            {
                go.SetActive(userStatus < 3);
            }
            
            EmblemsBlock.SetActive(true);
            squadDescription.gameObject.SetActive(true); 
            squadDescription.emptyText = Localization.GetTranslationForWord(Localization.GetWord("TEXTINPUT_EMPTY_SQUAD_DESCRIPTION"));
            currentEmblem = newEmblem = squad.emblem_id;
            SquadEmblem.gameObject.SetActive(true);
            SquadEmblem.spriteId = SquadEmblem.GetSpriteIdByName(Shop.emblems[currentEmblem].name);

            // The scroll list holds unowned category-1 shop emblems first, by ascending sort_pos.
            // Owned emblems follow, with the current one first and the rest by descending
            // sort_pos. This works while sort_pos stays below 100000. Example: 5 unowned and owned
            // {3, 7} with current 7 gives 7 at index 5.
            avatarsScroll.items = new List<int>();
            var items =
                Shop.items[1].Values.Select(x => x.item_id)
                    .Except(squad.emblems)
                    .OrderBy(x => Shop.emblems[x].sort_pos);
            // Each cell is marked owned or not so the scroll can show which emblems can be saved.
            avatarsScroll.OnCellUpdate = (obj, id) =>
            {
                var userMenuLogo = obj.GetComponent<EmblemElement>();
                userMenuLogo.Init(id, squad.emblems.Contains(id));
            };

            avatarsScroll.items = items.ToList();
            int max = avatarsScroll.items.Count;
            items = squad.emblems.OrderByDescending(
                        x =>
                            x == currentEmblem
                                ? 100000
                                : Shop.emblems[x].sort_pos);
            avatarsScroll.items.AddRange(items.ToList());
            avatarsScroll.ReloadContent();
            // max is the count of unowned emblems, so the centre starts on the first owned entry,
            // which is the current emblem.
            avatarsScroll.CurrentMiddle = max;
            // In edit mode the paid button only appears for a rename, so it shows the rename cost.
            PayAndSaveTextMesh.text = ServerData.RENAME_SQUAD_COST.ToString();
            PayAndSaveLabel.wordIndex = "SAVE_BTN";
            PayAndSaveLabel.OnRefresh();
            cupUpdaterSquad.SetData(squad);
        }
        else
        {
            // Create mode: only the paid button shows, priced at the create cost, and the emblem
            // and description controls are hidden.
            SaveButton.gameObject.SetActive(false);
            LeaveSquadButton.gameObject.SetActive(false);
            PayAndSaveButton.gameObject.SetActive(true);
            InactiveSaveButton.SetActive(false);
            PayAndSaveTextMesh.text = ServerData.CREATE_SQUAD_COST.ToString();
            PayAndSaveLabel.wordIndex = "CREATE";
            PayAndSaveLabel.OnRefresh();
            EmblemsBlock.SetActive(false);
            squadDescription.gameObject.SetActive(false);
            foreach (GameObject go in Inactives)
            {
                go.SetActive(false);
            }
            // Only the current values are zeroed; the text setters below show whatever newStatus
            // and newTerMinStatus hold.
            currentStatus = 0;
            currentTerMinStatus = 0;
            SetMembershipText();
            SetTerMinStatusText();
            SquadEmblem.gameObject.SetActive(true);
            SquadName.Text = string.Empty;
            SquadName.emptyText = Localization.GetTranslationForWord(Localization.GetWord("TEXTINPUT_EMPTY_NICKNAME"));
        }
        inprocess = false;
    }

    /// <summary>
    /// Mesh 0 shows the selected status, and the other meshes list the remaining values in
    /// ascending order, skipping the selected one. Example with 3 meshes and newStatus 1: mesh 0
    /// gets 1, mesh 1 gets 0, and mesh 2 gets 2. Each mesh name stores its value so that the picker
    /// handler can parse it back.
    /// </summary>
    private void SetMembershipText()
    {
        MembershipTextMesh.text = Localization.GetTranslationForWord(Localization.GetWord(LocalizationMembershipSettings[newStatus]));
        MembershipTextMeshes[0].text = MembershipTextMesh.text; MembershipTextMeshes[0].name = newStatus.ToString();
        int e = 0;
        for (int i = 1; i < MembershipTextMeshes.Length; i++)
        {
            if (newStatus == e) e++;
            MembershipTextMeshes[i].text = Localization.GetTranslationForWord(Localization.GetWord(LocalizationMembershipSettings[e]));
            MembershipTextMeshes[i].name = e.ToString();
            ++e;
        }
    }

    /// <summary>
    /// Same layout as SetMembershipText, driven by newTerMinStatus and its own localization keys.
    /// </summary>
    private void SetTerMinStatusText()
    {
        TerMinStatusTextMesh.text = Localization.GetTranslationForWord(Localization.GetWord(LocalizationTerMinStatusSettings[newTerMinStatus]));
        TerMinStatusTextMeshes[0].text = TerMinStatusTextMesh.text; TerMinStatusTextMeshes[0].name = newTerMinStatus.ToString();
        int e = 0;
        for (int i = 1; i < TerMinStatusTextMeshes.Length; i++)
        {
            if (newTerMinStatus == e) e++;
            TerMinStatusTextMeshes[i].text = Localization.GetTranslationForWord(Localization.GetWord(LocalizationTerMinStatusSettings[e]));
            TerMinStatusTextMeshes[i].name = e.ToString();
            ++e;
        }
    }

    /// <summary>
    /// A valid name has 1 to 11 characters and at most one space. Equal first and last space
    /// indexes mean zero or one space; "A B C" gives 1 and 3 and is rejected.
    /// </summary>
    public bool CheckEnteredName()
    {
        if (SquadName.Text.Length == 0)
        {
            SetError("NICKNAME_ERROR_EMPTY");
            return false;
        }
        if (SquadName.Text.Length > 11)
        {
            SetError("NICKNAME_ERROR_MAX");
            return false;
        }

        var firstSpace = SquadName.Text.IndexOf(' ');
        var lastSpace = SquadName.Text.LastIndexOf(' ');
        if (firstSpace != lastSpace)
        {
            SetError("NICKNAME_ERROR_SPACE");
            return false;
        }

        OffError();
        return true;
    }

    public void SetError(string textkey)
    {
        // The error is shown by enabling the renderer; Commit pushes the new text to the mesh.
        errormesh.GetComponent<Renderer>().enabled = true;
        errormesh.text = Localization.GetTranslationForWord(Localization.GetWord(textkey));
        errormesh.Commit();
    }

    private void OffError()
    {
        errormesh.GetComponent<Renderer>().enabled = false;
        errormesh.text = string.Empty;
        errormesh.Commit();
    }

    /// <summary>
    /// The button state is recomputed every frame, so any edit, including cup changes, is picked up
    /// without events.
    /// </summary>
    void Update() {
        SetSaveButton();
    }

    void OnLeaveSquadButton()
    {
        // With status 4 and other members present, only an information dialog opens and nothing is
        // sent; otherwise a confirmation dialog calls LeaveSquad.
        if (userStatus == 4 && SAUser.squad.members.Count > 1)
        {
            var dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
            dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")));
            dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("LEAVE_SQUAD_DIALOG_COMMANDER")));
            dialog.Show();
        }
        else
        {
            YesNoDialog dd = DialogCamera.Instance.CreateDailog<YesNoDialog>();
            dd.Init(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")), Localization.GetTranslationForWord(Localization.GetWord("LEAVE_SQUAD_DIALOG")), LeaveSquad, null);
            dd.Show();
        }
    }

    void LeaveSquad()
    {
        loadingGO.SetActive(true);
        // The reply handler is added right after the request and removes itself on its first call,
        // so it runs once per leave.
        SocketServerLink.Instance.SquadLeave(SAUser.squad_id);
        SocketServer.OnSocketServerDgt onLeaveOk = null;
        onLeaveOk = () =>
        {
            SocketServerLink.Instance.OnSquadLeaveOk -= onLeaveOk;
            MenuNavigator mn = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
            // Goes back first and then queues SquadMenu as the next menu.
            mn.OnBackBtn();
            MenuElements squadMenu = GameObject.Find("SquadMenu").GetComponent<MenuElements>();
            mn.SetNextmenu(squadMenu);
            tk2dTextMesh nick = GameObject.FindGameObjectWithTag("TopPlayerBlockNickname").GetComponent<tk2dTextMesh>();
            // The top-bar nickname is rebuilt from the plain player name, because it no longer
            // carries the squad.
            nick.text = SAUser.PLAYER_NAME;
            if (ServerData.IsMercenary() || ServerData.HasActiveContract())
            {
                // The displayed league number is 4 minus the stored league; for example, league 1
                // shows as 3. The ^C sequences are inline colour codes for the text mesh.
                int league = 4 - ServerData.mercenary.league;
                nick.text = "^CE13E2DFF[" + Localization.GetTranslationForWord(Localization.GetWord("MERC_TAG_2")) + league + "] ^CffffffFF" + nick.text;
            }
        };
        SocketServerLink.Instance.OnSquadLeaveOk += onLeaveOk;
    }

    void OnSave()
    {
        // The profile is marked for refresh, and the edits become the current values before
        // sending. The emblem is only copied if it counts as changed, meaning it is owned.
        PlayerProfile.need_refresh = true;
        currentStatus = newStatus;
        currentTerMinStatus = newTerMinStatus;
        if (EmblemChanged())
        {
            currentEmblem = newEmblem;
        }

        loadingGO.SetActive(true);
        cupUpdaterSquad.UpdateRemote();
        SocketServerLink.Instance.OnSquadDuplicateName += OnDuplicateName;
        OffError();
        if (SAUser.squad != null)
        {
            // The name sent is currentSquadName, which only PayAndSave updates, so a free save
            // keeps the stored name. Name and description are sent in upper case.
            SocketServerLink.Instance.SquadChangeData(squadID, currentSquadName.ToUpper(), squadDescription.Text.ToUpper(), currentStatus, currentEmblem, currentTerMinStatus);
        }
        else
        {
            // The create request carries only the name and membership status. The squad-data
            // reload is unsubscribed so it does not refresh the screen mid-creation, and
            // OnCreateOk finishes the flow.
            SocketServerLink.Instance.SquadCreate(currentSquadName.ToUpper(), newStatus);
            SocketServerLink.Instance.OnSquadDataOk -= On;
            SocketServerLink.Instance.OnSquadCreateOk += OnCreateOk;
        }
    }

    void OnDuplicateName()
    {
        // Hides the loading panel, shows the error and removes both reply handlers so a later save
        // subscribes afresh.
        loadingGO.SetActive(false);
        SetError("SQUAD_ERROR_DUPLICATE_NAME");
        SocketServerLink.Instance.OnSquadDuplicateName -= OnDuplicateName;
        SocketServerLink.Instance.OnSquadCreateOk -= OnCreateOk;
    }

    void OnCreateOk()
    {
        // Both handlers are removed first so that a repeated reply cannot run the flow twice.
        SocketServerLink.Instance.OnSquadDuplicateName -= OnDuplicateName;
        SocketServerLink.Instance.OnSquadCreateOk -= OnCreateOk;
        MenuNavigator mn = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
        mn.OnBackBtn();
        MessageGirl02Dialog dd = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
        dd.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("SQUAD_CREATED_HEADER")));
        dd.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("SQUAD_CREATED_TEXT")));
        dd.Show();
        // The confirmation's OK button opens the squad menu.
        dd.okbutton.OnClick += () =>
        {
            Menu menu = FindObjectOfType(typeof(Menu)) as Menu;
            menu.GoToSquadMenu();
        };
    }

    void PayAndSave()
    {
        if (!CheckEnteredName())
        {
            return;
        }

        // The price depends on the mode: create when there is no squad, rename otherwise. The name
        // is only taken from the field once the crystal balance covers it.
        int cost = (SAUser.squad == null ? ServerData.CREATE_SQUAD_COST : ServerData.RENAME_SQUAD_COST);
        if (Money.Cry >= cost)
        {
            currentSquadName = SquadName.Text;
            OnSave();
        }
        else
        {
            MenuNotEnoughMoney.Instance.NotEnoughCrystals();
        }
    }

    private void OnBuyEmblems()
    {
        MenuNavigator mn = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
        MenuElements shop = GameObject.Find("ShopBaseMenu").GetComponent<MenuElements>();
        // The shop opens on its emblems section by setting the tab before navigation.
        ShopTab.tabWhenShopOpen = MenuShopBase.Sections.emblems;
        mn.SetNextmenu(shop);
    }

    void OnMembershipButton()
    {
        // Shows the picker and hides the summary block; the selection handler reverses this.
        MembershipSelectGO.SetActive(true);
        MembershipBlock.SetActive(false);
        
    }

    void OnTerMinStatusButton()
    {
        TerMinStatusSelectGO.SetActive(true);
        TerMinStatusBlock.SetActive(false);
    }

    void OnMembershipSelected(tk2dUIItem source)
    {
        for (int i = 0; i < MembershipButtons.Length; i++)
        {
            if (source == MembershipButtons[i])
            {
                // The status is read from the mesh name written by SetMembershipText, so a pick
                // maps to a value, not to a button position.
                newStatus = Int32.Parse(MembershipTextMeshes[i].name);
                break;
            }
        }
        SetMembershipText();
        MembershipSelectGO.SetActive(false);
        MembershipBlock.SetActive(true);
        statusDescription.gameObject.SetActive(true);
        // The description text follows the chosen status: 0, 1 and 2 each have their own key.
        if (newStatus == 1)
        {
            statusDescription.text = Localization.GetTranslationForWord(
 Localization.GetWord("STATUS_OPEN_DESCRIPTION"));
        }
        else if (newStatus == 0)
        {
            statusDescription.text = Localization.GetTranslationForWord(
 Localization.GetWord("STATUS_MODERATED_DESCRIPTION"));
        }
        else if (newStatus == 2)
        {
            statusDescription.text = Localization.GetTranslationForWord(
 Localization.GetWord("STATUS_CLOSED_DESCRIPTION"));
        }
    }

    void OnTerMinStatusSelected(tk2dUIItem source)
    {
        for (int i = 0; i < TerMinStatusButtons.Length; i++)
        {
            if (source == TerMinStatusButtons[i])
            {
                newTerMinStatus = Int32.Parse(TerMinStatusTextMeshes[i].name);
                break;
            }
        }
        SetTerMinStatusText();
        TerMinStatusSelectGO.SetActive(false);
        TerMinStatusBlock.SetActive(true);
        statusDescription.gameObject.SetActive(true);
        // The sentence is built as two fixed parts around the chosen minimum-status label.
        statusDescription.text = Localization.GetTranslationForWord(
                Localization.GetWord("TER_MIN_STATUS_DESCRIPTION_1")) + " " +
            Localization.GetTranslationForWord(
                Localization.GetWord(LocalizationTerMinStatusSettings[newTerMinStatus])) + " " +
            Localization.GetTranslationForWord(Localization.GetWord("TER_MIN_STATUS_DESCRIPTION_2"));
    }
    void SetSaveButton()
    {
        // A name change takes priority and shows the paid button. Any other change shows the free
        // save, and no change shows the inactive button. In create mode currentSquadName is null,
        // so an empty field still differs from it and the paid button shows.
        bool changedStatus = !(newStatus == currentStatus);
        bool changedTerMinStatus = !(newTerMinStatus == currentTerMinStatus);
        bool changedEmblem = EmblemChanged();
        bool changedName = (SquadName.Text != currentSquadName);
        bool changedDescr = (squadDescription.Text != currentSquadDescription);

        if (changedName)
        {
            InactiveSaveButton.SetActive(false);
            SaveButton.gameObject.SetActive(false);
            PayAndSaveButton.gameObject.SetActive(true);
        }
        else
        {
            if (changedDescr || changedStatus || changedEmblem || changedTerMinStatus || cupUpdaterSquad.IsChanged())
            {
            InactiveSaveButton.SetActive(false);
            SaveButton.gameObject.SetActive(true);
            PayAndSaveButton.gameObject.SetActive(false);
            }
            else
            {
                InactiveSaveButton.SetActive(true);
                SaveButton.gameObject.SetActive(false);
                PayAndSaveButton.gameObject.SetActive(false);
            }
        }
    }

    bool EmblemChanged()
    {
        // Ownership is required so that scrolling onto a locked emblem does not enable saving;
        // with no squad this is always false.
        return ((newEmblem != currentEmblem) && (SAUser.squad != null && SAUser.squad.IsEmblemOwned(newEmblem)));
    }

    void OnEmblemSelected(tk2dUIItem source)
    {
        // The emblem id comes from the parent object's name; if parsing fails, TryParse leaves
        // newEmblem at 0 and the sprite is not updated.
        string emblemIDString = source.transform.parent.name;
        if (!Int32.TryParse(emblemIDString, out newEmblem))
        {
            return;
        }
        SquadEmblem.gameObject.SetActive(true);
        SquadEmblem.spriteId = SquadEmblem.GetSpriteIdByName(Shop.emblems[newEmblem].name);
    }
}
