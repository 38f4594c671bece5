/*
 * Runs the battle scoreboard and the end-of-battle screen. Start builds the score rows from
 * prefabs, either as one column (battle_mode 0) or as two team columns. Update then has
 * UpdateMeshes refill them from the sorted PlayerBattleStats at a fixed rate. ShowEndGameStatistic
 * slides the HUD anchors away, reveals the board through a shrinking mask and runs the vote
 * countdown, during which Replay spends stamina or opens an energy dialog. A separate respawn
 * countdown offers a paid skip, and ResetStatistic puts the widgets back in their in-battle state
 * for the next round.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameStatisticBattle : MonoBehaviour {

    /// <summary>
    /// Signature shared by the four outward events below; each is raised only after a null check,
    /// so having no listener is allowed.
    /// </summary>
    public delegate void OnEventDgt();

    public OnEventDgt OnExitButtonClick;
    public OnEventDgt OnRespawnTimerEnd;
    public OnEventDgt OnVoteTimerEnd;
    public OnEventDgt OnReplayClickEvent;

    /// <summary>
    /// Text colours picked in UpdateRow: gray for ordinary players, white for the killer row,
    /// orange for the local player.
    /// </summary>
    public Color standarttextcolor = new Color(0.6f, 0.6f, 0.6f, 1);
    public Color whitetextcolor = new Color(1, 1, 1, 1);
    public Color myselftextcolor = new Color(1.0f, 0.6f, 0, 1);
    /// <summary>
    /// Set from SAUser.DEVICE_ID in Start; ReplayVote compares it with a player's username to
    /// decide whether the accept animation plays.
    /// </summary>
    public string namemyself;

    public GameObject statisticMeshes;
    public GameObject replayMeshes;
    public tk2dUIMask statisticmask;
    /// <summary>
    /// SmoothDamp velocities, one slot per entry of cameraanchorsforendgame, kept between frames of
    /// AnimateEndGameStatistic; they are reallocated each time that coroutine starts.
    /// </summary>
    float[] veloarrX;
    float[] veloarrY;
    /// <summary>
    /// HUD anchors pushed off screen at battle end to their OffPositionCameraAnchor offsets;
    /// ResetStatistic sets their offsets back to zero.
    /// </summary>
    public tk2dCameraAnchor[] cameraanchorsforendgame;
    public float endguihidetime = 0.5f;
    public float endmaskhidetime = 0.5f;
    /// <summary>
    /// SmoothDamp velocity for the statisticmask height animation.
    /// </summary>
    float velomask;

    public GameScopeControl scopecontrol;

    DailyQuestSimple quest;

    /// <summary>
    /// Row prefab loaded in Start, cloned once per player slot.
    /// </summary>
    UnityEngine.Object bs_row;
    BS_HeaderSingle bs_single_header;

    /// <summary>
    /// One row per player slot, sized by ServerData.GetMaxPlayers. UpdateMeshes fills slot i with
    /// the i-th sorted player, so its length must be at least PlayerBattleStats.players.Length.
    /// </summary>
    GameObject[] bs_rows;
    /// <summary>
    /// Created only in team modes (battle_mode != 0); index 0 is the blue team and index 1 the red
    /// team.
    /// </summary>
    GameObject[] bs_team_headers;
    GameObject bs_paints;

    public GameObject respawnblock;
    public int respawntimer;
    /// <summary>
    /// Countdown value the coroutine decrements, while respawntimer keeps the starting value.
    /// </summary>
    public int respawntimer_;
    public tk2dTextMesh respawntimerMesh;
    public int votetimer;
    /// <summary>
    /// Vote countdown copy, first taken from the inspector value of votetimer in Start.
    /// ResetStatistic sets it to 0, so the next vote countdown ends at once unless something
    /// assigns it again.
    /// </summary>
    public int votetimer_;
    public tk2dTextMesh votetimerMesh;
    public tk2dUIItem forcerespawnbutton, forcerespawnbuttonUnactive;
    public int respawncost = 1;
    public tk2dUIItem showButton;
    public tk2dUIItem exitButton;
    public tk2dUIItem replayButton;
    public tk2dUIItem facebookButton;
    public tk2dUIItem menuButton;

    public TransformTimerRotate replayRotate;

    public GameObject[] hideitems;

    public float winshowtime = 0.25f;
    float winshowvelo;

    public GameObject energyMeshes;
    public float energyyoffset = 50;
    public float hidereplaytime = 0.5f;
    float hidereplayvelo;
    float energyposvelo;
    float hidereplayvelo2;
    public tk2dTextMesh replayText;
    public Color yellowColor;

    EnergyDialog energyDialog;
    public GameObject energyDialogPrefab;
    public GameObject confirmDialogPrefab;
    /// <summary>
    /// Weak reference, so the confirm dialog can be collected after closing; readers check IsAlive
    /// before calling Hide.
    /// </summary>
    System.WeakReference confirmDialogRef = new System.WeakReference(null);

    public tk2dTextMesh respawnCostMesh, respawnUnactiveCostMesh;

    /// <summary>
    /// Dimmed cup colour used when sel_cup_value is above zero.
    /// </summary>
    Color colorTransparency = new Color(1.0f, 1.0f, 1.0f, 0.2f);

    #region RowPositioning
    /// <summary>
    /// Horizontal gap between the two team columns and the centre line.
    /// </summary>
    int space = 15;
    int HEADER_HEIGHT = 110;
    int ROW_HEIGHT = 110;

    public float selectedheight = 180;
    public float baseheight = 110;

    /// <summary>
    /// Column width in team modes; ROW_WIDTH_SINGLE is the width used for the single column.
    /// </summary>
    int ROW_WIDTH = 1270;
    int ROW_WIDTH_SINGLE = 1581;
    /// <summary>
    /// Height taken by the expanded killer row, which shows tuning icons and weapon and helmet
    /// names, against 110 for a normal row.
    /// </summary>
    int ROW_HEIGHT_KILLER = 250;
    #endregion

    /// <summary>
    /// Seconds between automatic scoreboard refreshes in Update.
    /// </summary>
    float updaterate = 0.2f;
    float oldupdatetime;

    Color color_blue = new Color(0.0f, 0.12f, 0.270f, 0.6f);
    Color color_red = new Color(0.23f, 0.0f, 0.0f, 0.6f);

    public DailyQuests dailyQuests;

    /// <summary>
    /// Write-only; pushes the quest to the in-game daily quest panel if it exists yet. Start pushes
    /// the stored quest again after it creates the panel, so a value set before Start is kept.
    /// </summary>
    public DailyQuestSimple CurrentQuest {
        set {
            quest = value;
            if (dailyQuests != null) {
                dailyQuests.SetInGameDailyQuest(quest);
            }
        }
    }

    /// <summary>
    /// Wires button and stamina events, then builds the layout under a new holder object 60 units
    /// up in statisticMeshes. Row y positions set here are only the first layout; UpdateMeshes
    /// repositions rows on every refresh.
    /// </summary>
    void Start() {
        respawnCostMesh.text = respawncost.ToString();
        respawnUnactiveCostMesh.text = respawncost.ToString();

        respawntimer = ServerData.RESPAWN_TIME;
        showButton.OnClick += OnShowClick;
        forcerespawnbutton.OnClick += ForceRespawnClick;
        respawntimer_ = respawntimer;
        votetimer_ = votetimer;
        namemyself = SAUser.DEVICE_ID;
        exitButton.OnClick += OnExitClick;
        replayButton.OnClick += OnReplayClick;
        facebookButton.OnClick += OnFacebookClick;
        menuButton.OnClick += OnMenuClick;
        SocketServerLink.Instance.OnStaminaUpdate += OnStaminaUpdate;

        // Holder for all rows, headers and extras, so the team-mode scale below applies to all of
        // them together.
        var bsPosObj = new GameObject();
        bsPosObj.transform.parent = statisticMeshes.transform;
        bsPosObj.transform.localPosition = new Vector3(0, 60, -1);
        bsPosObj.transform.localScale = Vector3.one;
        bsPosObj.transform.localRotation = Quaternion.identity;

        bs_row = Resources.Load("Prefabs/BS_Row");
        int maxplayers = ServerData.GetMaxPlayers(SniperArena.gametoload, SniperArena.battle_mode);
        bs_rows = new GameObject[maxplayers];
        float curPos = (float)ROW_HEIGHT;
        // Single mode: one column with a header above it.
        if (SniperArena.battle_mode ==0) {
            
            for (int i = 0; i < maxplayers; i++) {
                bs_rows[i] = Instantiate(bs_row) as GameObject;
                bs_rows[i].transform.parent = bsPosObj.transform;
            }
            // Integer division centres the column. With 8 players it is (8-4)/2*110 = 220, so the
            // header sits at y 220 and the rows start at 220 + 220 = 440 and step down 110 each.
            bs_base_offset = (maxplayers - 4) / 2 * ROW_HEIGHT;
            
            var bs_single_header_asset = Resources.Load("Prefabs/BS_HeaderSingle");
            var bs_single_header_obj = Instantiate(bs_single_header_asset) as GameObject;
            bs_single_header = bs_single_header_obj.GetComponent<BS_HeaderSingle>();
            
            bs_single_header_obj.transform.parent = bsPosObj.transform;
            bs_single_header_obj.transform.localPosition = new Vector3(0, bs_base_offset, 0);
            // Leaves two row heights between the header and the first row.
            bs_base_offset += ROW_HEIGHT*2;

            curPos = bs_base_offset;
            for (int i = 0; i < maxplayers; i++) {
                bs_rows[i].transform.localPosition = new Vector3(0, curPos, 0);
                var curRow = (bs_rows[i].GetComponent(typeof (BS_Row)) as BS_Row);
                curRow.size = new Vector2(ROW_WIDTH_SINGLE, ROW_HEIGHT);
                curPos -= ROW_HEIGHT;
            }
        } else {
            // For 8 players the base is 110*(8/4) + 80 - 110 = 190; the headers go one header
            // height higher, at 300.
            bs_base_offset = ROW_HEIGHT * (maxplayers / 4) + 80;
            bs_base_offset -= ROW_HEIGHT*1;
            var bs_row_right = Resources.Load("Prefabs/BS_Row_Right");

            bs_team_headers = new GameObject[2];
            var bs_team_header = Resources.Load("Prefabs/BS_HeaderTeam_2");
            bs_team_headers[0] = Instantiate(bs_team_header) as GameObject;
            bs_team_headers[0].transform.parent = bsPosObj.transform;
            var bs_team_head = (bs_team_headers[0].GetComponent(typeof(BS_HeaderTeam)) as BS_HeaderTeam);
            bs_team_head.size = new Vector2(ROW_WIDTH, HEADER_HEIGHT);
            bs_team_head.teamName.text = Localization.GetTranslationForWord(Localization.GetWord("BLUE_TEAM"));
            bs_team_head.teamName.color = new Color(0.0f, 0.73f, 1.0f, 1);
            bs_team_head.background.color = color_blue;
            // The blue header and rows sit left of centre at x = -(1270/2) - 15 = -650; the red
            // ones mirror them at +650.
            bs_team_headers[0].transform.localPosition = new Vector3(-ROW_WIDTH / 2 - space, bs_base_offset+ HEADER_HEIGHT*1);
            
            curPos = bs_base_offset;
            
            // First half of the slots is the blue column built from BS_Row; the second half uses
            // the BS_Row_Right prefab in red.
            for (int i = 0; i < maxplayers / 2; i++) {
                bs_rows[i] = Instantiate(bs_row) as GameObject;
                bs_rows[i].transform.parent = bsPosObj.transform;
                bs_rows[i].transform.localPosition = new Vector3(-ROW_WIDTH / 2 - space, curPos, 0);
                var curRow = (bs_rows[i].GetComponent(typeof (BS_Row)) as BS_Row);
                curRow.size = new Vector2(ROW_WIDTH, ROW_HEIGHT);
                curRow.Bg.color = color_blue;
                curPos -= ROW_HEIGHT;
            }

            bs_team_headers[1] = Instantiate(bs_team_header) as GameObject;
            bs_team_headers[1].transform.parent = bsPosObj.transform;
            bs_team_head = (bs_team_headers[1].GetComponent(typeof(BS_HeaderTeam)) as BS_HeaderTeam);
            bs_team_head.size = new Vector2(ROW_WIDTH, HEADER_HEIGHT);
            bs_team_head.teamName.text = Localization.GetTranslationForWord(Localization.GetWord("RED_TEAM"));
            bs_team_head.teamName.color = new Color(1.0f, 0, 0, 1);
            bs_team_head.background.color = color_red;
            bs_team_headers[1].transform.localPosition = new Vector3(ROW_WIDTH / 2 + space, bs_base_offset + HEADER_HEIGHT*1);
            // Right-column rows start one row below the last blue row here. UpdateMeshes later
            // moves them up to bs_base_offset.
            curPos -= ROW_HEIGHT;
            for (int i = maxplayers / 2; i < maxplayers; i++) {
                bs_rows[i] = Instantiate(bs_row_right) as GameObject;
                bs_rows[i].transform.parent = bsPosObj.transform;
                bs_rows[i].transform.localPosition = new Vector3(ROW_WIDTH / 2 + space, curPos, 0);
                var curRow = (bs_rows[i].GetComponent(typeof (BS_Row)) as BS_Row);
                curRow.size = new Vector2(ROW_WIDTH, ROW_HEIGHT);
                curRow.Bg.color = color_red;
                curPos -= ROW_HEIGHT;
            }
            // Scale the two-column board by screen aspect. Vector3.Lerp clamps t to 0..1, so 4:3
            // and narrower give 0.72 and 16:9 and wider give 0.95. At aspect 1.5, t =
            // 0.1667/0.4444 = 0.375 and the scale is about 0.806.
            const float aspectRance1 = 4.0f/3.0f;
            const float aspectRance2 = 16.0f/9.0f;
            var aspect = tk2dCamera.Instance.ScreenCamera.aspect;
            
            bsPosObj.transform.localScale = Vector3.Lerp(new Vector3(0.72f, 0.72f, 1f), new Vector3(0.95f, 0.95f, 1f),
                (aspect - aspectRance1)/(aspectRance2 - aspectRance1));
        }
        // Extra panel placed half a row below the last row and kept hidden until the end-of-game
        // screen turns it on.
        bs_paints = Instantiate(Resources.Load("Prefabs/BS_Paints")) as GameObject;
        bs_paints.transform.parent = bsPosObj.transform;
        bs_paints.transform.localPosition = new Vector3(-90, curPos - ROW_HEIGHT / 2, 0);
        bs_paints.transform.localScale = Vector3.one;
        bs_paints.SetActive(false);

        // The daily quest panel exists only in single mode, so dailyQuests stays null in team
        // modes and the CurrentQuest setter does nothing there.
        if (SniperArena.battle_mode == 0)
        {              
            DailyQuests dailyQuextPrefab = Resources.Load<DailyQuests>("Prefabs/DailyQuestsInGame");
            dailyQuests = Instantiate(dailyQuextPrefab) as DailyQuests;

            dailyQuests.transform.parent = bsPosObj.transform;
            dailyQuests.transform.localPosition = new Vector3(-780, curPos - ROW_HEIGHT / 2 - 30, 0);
            dailyQuests.transform.localScale = Vector3.one;

            dailyQuests.gameObject.SetActive(true);
            dailyQuests.SetInGameDailyQuest(quest);
        }

        // Clears the killer mark so no row opens in the expanded killer layout.
        PlayerBattleStats.ResetKiller();

        // Winner badges follow team_winner, where 1 is blue and 2 is red; headers show the leading
        // title during play.
        if (SniperArena.battle_mode != 0) {
            var curTeamHeader = bs_team_headers[0].GetComponent(typeof(BS_HeaderTeam)) as BS_HeaderTeam;
            curTeamHeader.youwinmeshes.gameObject.SetActive(PlayerBattleStats.team_winner == 1);
            curTeamHeader.title.setWordIndex("LEADING_HEADER");
            curTeamHeader = bs_team_headers[1].GetComponent(typeof(BS_HeaderTeam)) as BS_HeaderTeam;
            curTeamHeader.youwinmeshes.gameObject.SetActive(PlayerBattleStats.team_winner == 2);
            curTeamHeader.title.setWordIndex("LEADING_HEADER");
        }
    }

    /// <summary>
    /// Exit asks for confirmation first; OnExitButtonClick is raised only from the dialog's yes
    /// button.
    /// </summary>
    void OnExitClick() {
        var confirmDialog = ConfirmDialog.CreateConfirmDialog(
            Localization.GetTranslationForWord(Localization.GetWord("CONFIRM_DIALOG_HEADER")),
            Localization.GetTranslationForWord(Localization.GetWord("CONFIRM_EXIT_BATTLE")),
            confirmDialogPrefab);
        confirmDialog.yesbutton.OnClick += OnConfirmExit;
        confirmDialog.Show();
        confirmDialogRef.Target = confirmDialog;
        Sounds.gameMenu.PlaySound("click_button");
    }

    /// <summary>
    /// Hides the dialog if it still exists, then hands the exit to listeners.
    /// </summary>
    void OnConfirmExit() {
        if (confirmDialogRef.IsAlive) {
            (confirmDialogRef.Target as ConfirmDialog).Hide();
        }
        if (OnExitButtonClick != null) {
            OnExitButtonClick();
        }

        Sounds.game.PlaySound("escape_battle");
    }

    /// <summary>
    /// The end-screen menu button leaves at once, with no confirmation.
    /// </summary>
    void OnMenuClick() {
        if (OnExitButtonClick != null) {
            OnExitButtonClick();
        }

        Sounds.game.PlaySound("escape_battle");
    }

    /// <summary>
    /// Replay spends the stamina cost of the current map on the client at once. The replay button
    /// is disabled and the menu hidden, so a second press cannot spend twice. If stamina is short,
    /// a new energy dialog is built instead.
    /// </summary>
    void OnReplayClick() {
        HudBridge.instance.StopAnimateTimerMesh();
        // With Value 3 and a cost of 3 the difference is 0, which is still enough.
        if ((Stamina.Value - ServerData.GetStaminaCost(SniperArena.gametoload)) >= 0) {
            Stamina.Value -= ServerData.GetStaminaCost(SniperArena.gametoload);
            replayRotate.Rotate();
            replayButton.GetComponent<Collider>().enabled = false;
            menuButton.gameObject.SetActive(false);
            if (OnReplayClickEvent != null) {
                OnReplayClickEvent();
            }
            Sounds.game.PlaySound("replay");
        } else {
            // A new dialog instance and new handlers are made on every short-stamina press;
            // StaminaChecker is asked before it is shown.
            CreateEnergyDialog();
            SocketServerLink.Instance.StaminaChecker();
            energyDialog.Show();
            energyDialog.waitBtn.OnClick += OnWaitClick;
            energyDialog.closeBtn.OnClick += OnWaitClick;
            energyDialog.donateBtn.OnClick += OnDonateClick;
            energyDialog.facebookBtn.OnClick += OnFacebookClickEnergy;
            Sounds.gameMenu.PlaySound("click_button");
            // The Facebook refill is hidden while its cooldown runs: with facebooktime 1000,
            // FACEBOOK_STAMINA 3600 and now 2000, 4600 > 2000, so the button stays hidden.
            if (Stamina.facebooktime + ServerData.FACEBOOK_STAMINA > Util.GetUTCUnixTimeSecsLikeInt()) {
                energyDialog.facebookBtn.gameObject.SetActive(false);
            }
        }
    }

    #region Energy
    /// <summary>
    /// Parents the dialog to the DialogCamera centre position; this needs an object tagged
    /// DialogCamera in the scene.
    /// </summary>
    void CreateEnergyDialog() {
        GameObject dialog = GameObject.Instantiate(energyDialogPrefab) as GameObject;
        dialog.transform.parent = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>().centerPosition;
        dialog.transform.localPosition = Vector3.zero;

        energyDialog = dialog.GetComponent<EnergyDialog>();
        energyDialog.donateValueText.text = ServerData.STAMINA_RESTORE_COST.ToString();
    }

    void OnWaitClick() {
        energyDialog.Hide();
    }

    /// <summary>
    /// Paying crystals refills stamina to max and then deducts this map's cost. This path does not
    /// raise OnReplayClickEvent; it calls StaminaDonateAndReplay instead. When the payment fails,
    /// the not-enough-crystals screen is shown.
    /// </summary>
    void OnDonateClick() {
        if (Money.Pay(ServerData.STAMINA_RESTORE_COST, Money.MoneyTypes.Crystals)) {
            SocketServerLink.Instance.StaminaDonateAndReplay();
            energyDialog.SuccessRestored();
            if (energyDialog != null) {
                energyDialog.Hide();
            }
            // Makes the local values match the refill without waiting for OnStaminaUpdate from the
            // server.
            Stamina.Value = Stamina.maxValue;
            Stamina.lastusingtime = Util.GetUTCUnixTimeSecsLikeInt();
            Stamina.Value -= ServerData.GetStaminaCost(SniperArena.gametoload);
            replayRotate.Rotate();
            replayButton.GetComponent<Collider>().enabled = false;
            menuButton.gameObject.SetActive(false);
            Sounds.game.PlaySound("replay");
        } else {
            MenuNotEnoughMoney.Instance.NotEnoughCrystals();
        }
    }
    /// <summary>
    /// Subscribed in Start and unsubscribed in OnDestroy; copies server stamina values into the
    /// static Stamina state.
    /// </summary>
    void OnStaminaUpdate(float value, int lastusingtime, int facebooktime) {
        Stamina.Value = value;
        Stamina.lastusingtime = lastusingtime;
        Stamina.facebooktime = facebooktime;
    }
    void OnFacebookClick() {
        if (!SAFacebook.Instance.IsAuth) {
            return;
        }
        Sounds.gameMenu.PlaySound("share");
        SAFacebook.Instance.PostBattleScreenshot();
    }

    /// <summary>
    /// Registers a handler that removes itself when it runs, so each post gives at most one refill
    /// callback.
    /// </summary>
    void OnFacebookClickEnergy() {
        if (!SAFacebook.Instance.IsAuth) {
            return;
        }
        Sounds.gameMenu.PlaySound("share");
        SAFacebook.Instance.OnPostEvent += OnFacebookPostEnergy;
        SAFacebook.Instance.PostStaminaMessage();
    }

    /// <summary>
    /// Unsubscribes first so a later post does not call it again. It does nothing if the energy
    /// dialog was never made.
    /// </summary>
    void OnFacebookPostEnergy() {
        SAFacebook.Instance.OnPostEvent -= OnFacebookPostEnergy;
        if (energyDialog == null) {
            return;
        }
        // Refills stamina, restarts both timestamps at the current time and refreshes MenuStamina.
        // Any exception here, including one from a missing MenuStamina, ends the handler without
        // further effect.
        try {
            SocketServerLink.Instance.FacebookStamina();
            energyDialog.Hide();
            OnStaminaUpdate(Stamina.maxValue, Util.GetUTCUnixTimeSecsLikeInt(), Util.GetUTCUnixTimeSecsLikeInt());
            MenuStamina menustamina = (MenuStamina)FindObjectOfType(typeof(MenuStamina));
            menustamina.UseStamina(0);
        }
        catch (Exception) {
            return;
        }
    }
    #endregion

    /// <summary>
    /// Returns every widget to its in-battle state for the next round: icons off, replay controls
    /// reset, timers zeroed and the HUD anchors back in place.
    /// </summary>
    public void ResetStatistic() {
        for (int i = 0; i < bs_rows.Length; i++) {
            var curRow = (bs_rows[i].GetComponent(typeof(BS_Row)) as BS_Row);
            curRow.acceptIcon.SetActive(false);
            curRow.killerIcon.SetActive(false);
            curRow.cupIcon.gameObject.SetActive(false);
            curRow.weapon_camo_Icon.gameObject.SetActive(false);
            curRow.weapon_handling_Icon.gameObject.SetActive(false);
            curRow.helmet_camo_Icon.gameObject.SetActive(false);
            curRow.helmet_aero_Icon.gameObject.SetActive(false);
        }
        PlayerBattleStats.ResetKiller();

        bs_paints.SetActive(false);
        replayButton.GetComponent<Collider>().enabled = true;
        replayRotate.GetComponent<SpritesAlphaControl>().ApplyAlpha(1);
        energyMeshes.GetComponent<SpritesAlphaControl>().ApplyAlpha(0);
        replayText.text = Localization.GetTranslationForWord(Localization.GetWord("REPLAY_BTN"));
        facebookButton.gameObject.SetActive(true);
        menuButton.gameObject.SetActive(true);
        energyMeshes.SetActive(false);
        replayMeshes.SetActive(false);
        respawnblock.SetActive(false);
        // Zeroes the start values and both countdown copies; StartRespawnTimer reloads the respawn
        // pair from ServerData.
        votetimer = votetimer_ = respawntimer = respawntimer_ = 0;
        exitButton.gameObject.SetActive(true);
        // A mask height of 1600 covers the board again, so the next AnimateEndGameStatistic can
        // reveal it by shrinking the mask to 0.
        statisticmask.size = new Vector2(statisticmask.size.x, 1600);
        statisticmask.Build();
        statisticmask.gameObject.SetActive(false);

        if (SniperArena.battle_mode == 0) {
            bs_single_header.titleMesh.gameObject.SetActive(true);
            // A win mask height of 110 covers the win banner again, ready for the reveal in
            // AnimateEndGameStatistic.
            bs_single_header.winmask.size = new Vector2(bs_single_header.winmask.size.x, 110);
            bs_single_header.winmask.Build();
            bs_single_header.winmask.gameObject.SetActive(true);
            bs_single_header.youwinmeshes.SetActive(false);
        }

        if (SniperArena.battle_mode != 0) {
            var curTeamHeader = bs_team_headers[0].GetComponent(typeof(BS_HeaderTeam)) as BS_HeaderTeam;
            curTeamHeader.youwinmeshes.gameObject.SetActive(PlayerBattleStats.team_winner == 1);
            curTeamHeader.title.setWordIndex("LEADING_HEADER");
            curTeamHeader = bs_team_headers[1].GetComponent(typeof(BS_HeaderTeam)) as BS_HeaderTeam;
            curTeamHeader.youwinmeshes.gameObject.SetActive(PlayerBattleStats.team_winner == 2);
            curTeamHeader.title.setWordIndex("LEADING_HEADER");
        }

        // Zero offset puts the HUD anchors back where they were before the end-game slide.
        foreach (var c in cameraanchorsforendgame) {
            c.AnchorOffsetPixels = Vector2.zero;
        }
    }

    /// <summary>
    /// id must index both bs_rows and PlayerBattleStats.players, which UpdateMeshes keeps in the
    /// same sorted order. The animation plays only for the local player's own vote.
    /// </summary>
    public void ReplayVote(int id) {
        bs_rows[id].GetComponent<BS_Row>().acceptIcon.SetActive(true);
        if (PlayerBattleStats.players[id].username == namemyself) {
            StartCoroutine("AnimateAcceptReplay");
        }
    }

    /// <summary>
    /// Three phases, each hidereplaytime long: the energy marker fades in and rises half of
    /// energyyoffset, the replay circle fades out, then the marker fades out and rises the other
    /// half. With energyyoffset 50 it rises 25 and then 25 more.
    /// </summary>
    IEnumerator AnimateAcceptReplay() {
        SpritesAlphaControl sacenergy = energyMeshes.GetComponent<SpritesAlphaControl>();
        energyMeshes.SetActive(true);
        sacenergy.ApplyAlpha(0);
        // Targets are taken from the position when the animation starts, so a second vote without
        // a reset starts from the raised position.
        float targetenergyY = sacenergy.transform.localPosition.y + energyyoffset/2;
        float targetenergyY2 = targetenergyY + energyyoffset/2;


        // The remaining time is the SmoothDamp smoothing time, so it shrinks to zero and the value
        // reaches its target near the end; the exact values are written after each loop.
        for (float t = 0; t < hidereplaytime; t += Time.deltaTime) {

            sacenergy.alpha = Mathf.SmoothDamp(sacenergy.alpha, 1, ref hidereplayvelo2, hidereplaytime - t);

            sacenergy.transform.localPosition = new Vector3(
                sacenergy.transform.localPosition.x,
                Mathf.SmoothDamp(sacenergy.transform.localPosition.y, targetenergyY, ref energyposvelo, hidereplaytime - t),
                sacenergy.transform.localPosition.z);

            yield return new WaitForEndOfFrame();
        }
        // Clears the position velocity so the third phase starts from rest.
        energyposvelo = 0;
        sacenergy.alpha = 1;
        sacenergy.transform.localPosition = new Vector3(
        sacenergy.transform.localPosition.x,
        targetenergyY,
        sacenergy.transform.localPosition.z);
        var saccircle = replayRotate.GetComponent<SpritesAlphaControl>();
        for (float t = 0; t < hidereplaytime; t += Time.deltaTime) {

            saccircle.alpha = Mathf.SmoothDamp(saccircle.alpha, 0, ref hidereplayvelo, hidereplaytime - t);
            yield return new WaitForEndOfFrame();
        }
        saccircle.alpha = 0;
        // Reuses hidereplayvelo for the energy fade, cleared here after the circle fade.
        hidereplayvelo = 0;
        for (float t = 0; t < hidereplaytime; t += Time.deltaTime) {
            sacenergy.alpha = Mathf.SmoothDamp(sacenergy.alpha, 0, ref hidereplayvelo, hidereplaytime - t);
            sacenergy.transform.localPosition = new Vector3(
            sacenergy.transform.localPosition.x,
            Mathf.SmoothDamp(sacenergy.transform.localPosition.y, targetenergyY2, ref energyposvelo, hidereplaytime - t),
            sacenergy.transform.localPosition.z);
            yield return new WaitForEndOfFrame();
        }
    }

    int SetPosition(GameObject tuning, int positionCount) {
        int pos__ = 330 - positionCount * 110;
        positionCount++;
        return positionCount;
    }

    /// <summary>
    /// Refreshes now and restarts the Update throttle, so the next automatic refresh comes a full
    /// updaterate later.
    /// </summary>
    public void ForceUpdateStatistic() {
        UpdateMeshes();
        oldupdatetime = Time.time;
    }

    /// <summary>
    /// Closes any open board, stops the respawn countdown and blocks UI input. The reveal animation
    /// and the vote countdown then run side by side; the animation turns input back on once the
    /// mask is gone.
    /// </summary>
    public void ShowEndGameStatistic() {
        if (statisticMeshes.activeSelf) {
            HideStatistic();
        }
        StopRespawnTimer();
        PlayerBattleStats.ResetKiller();
        bs_paints.SetActive(true);
        // Blocks clicks while the board slides in; AnimateEndGameStatistic sets this back to true.
        tk2dUIManager.Instance.InputEnabled = false;
        StartCoroutine("AnimateEndGameStatistic");
        StartCoroutine("VoteTimerCoroutine");
        Sounds.game.PlaySound("battle_screen");
    }

    /// <summary>
    /// Turns off every GameBoosters found, then waits a frame and moves each HUD anchor toward its
    /// OffPositionCameraAnchor offset over endguihidetime. The board is then shown behind the mask
    /// and revealed over endmaskhidetime. A win banner follows in single mode.
    /// </summary>
    IEnumerator AnimateEndGameStatistic() {
        veloarrX = new float[cameraanchorsforendgame.Length];
        veloarrY = new float[cameraanchorsforendgame.Length];

        // Each anchor needs an OffPositionCameraAnchor component, which is read every frame inside
        // the loop.
        GameBoosters[] boosters = FindObjectsOfType(typeof(GameBoosters)) as GameBoosters[];
        foreach (GameBoosters gb in boosters) {
            gb.Off();
        }

        yield return new WaitForEndOfFrame();

        for (float t = 0; t < endguihidetime; t += Time.deltaTime) {
            for (int i = 0; i < cameraanchorsforendgame.Length; i++) {
                tk2dCameraAnchor anchor = cameraanchorsforendgame[i];
                anchor.AnchorOffsetPixels = new Vector2(
                    Mathf.SmoothDamp(anchor.AnchorOffsetPixels.x, anchor.gameObject.GetComponent<OffPositionCameraAnchor>().offset.x, ref veloarrX[i], endguihidetime - t),
                    Mathf.SmoothDamp(anchor.AnchorOffsetPixels.y, anchor.gameObject.GetComponent<OffPositionCameraAnchor>().offset.y, ref veloarrY[i], endguihidetime - t));
            }

            yield return new WaitForEndOfFrame();
        }

        // Closes the board if it was opened during the slide, so ShowStatistic below starts from a
        // closed board.
        if (statisticMeshes.activeSelf) {
            HideStatistic();
        }
        yield return new WaitForEndOfFrame();
        statisticmask.gameObject.SetActive(true);
        ShowStatistic();
        // In single mode, players[0] is the top of the sorted list. The title is hidden only when
        // that player is the local device and scored above zero.
        if (SniperArena.battle_mode == 0) {
            if (SAUser.DEVICE_ID == PlayerBattleStats.players[0].username) {
                if (PlayerBattleStats.players[0].rankpointscurrent > 0) {
                    bs_single_header.titleMesh.gameObject.SetActive(false);
                }
                else {
                    bs_single_header.titleMesh.gameObject.SetActive(true);
                }
            }
        } else {
            var curTeamHeader = bs_team_headers[0].GetComponent(typeof(BS_HeaderTeam)) as BS_HeaderTeam;
            curTeamHeader.youwinmeshes.gameObject.SetActive(PlayerBattleStats.team_winner == 1);
            curTeamHeader.title.setWordIndex("VICTORY_HEADER");
            curTeamHeader = bs_team_headers[1].GetComponent(typeof(BS_HeaderTeam)) as BS_HeaderTeam;
            curTeamHeader.youwinmeshes.gameObject.SetActive(PlayerBattleStats.team_winner == 2);
            curTeamHeader.title.setWordIndex("VICTORY_HEADER");
        }

        exitButton.gameObject.SetActive(false);
        replayMeshes.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
        // Replay is hidden in battle modes 2, 3 and 6, whenever a server restart is pending
        // (restart_t > 0), and for novices when NEWBIE_REPLAY_BUTTON_SHOW is 0.
        if (SniperArena.battle_mode == 6 || SniperArena.battle_mode == 2 || SniperArena.battle_mode == 3 || SocketServer.restart_t > 0 || (SAUser.isNovice && ServerData.NEWBIE_REPLAY_BUTTON_SHOW == 0)) {
            replayButton.gameObject.SetActive(false);
        }
        // Shrinks the mask height from its current value (1600 after ResetStatistic) to 0,
        // uncovering the board.
        for (float t = 0; t < endmaskhidetime; t += Time.deltaTime) {
            statisticmask.size = new Vector2(statisticmask.size.x, Mathf.SmoothDamp(statisticmask.size.y, 0, ref velomask, endmaskhidetime - t));
            statisticmask.Build();
            yield return new WaitForEndOfFrame();
        }

        statisticmask.size = new Vector2(statisticmask.size.x, 0);
        statisticmask.Build();
        // Input comes back only once the board is fully uncovered.
        tk2dUIManager.Instance.InputEnabled = true;

        yield return new WaitForSeconds(0.25f);

        // Same win test as above; the banner is uncovered by shrinking winmask from 110 to 0 over
        // winshowtime.
        if ((SniperArena.battle_mode == 0) && (SAUser.DEVICE_ID == PlayerBattleStats.players[0].username) && (PlayerBattleStats.players[0].rankpointscurrent > 0)) {
            bs_single_header.titleMesh.gameObject.SetActive(false);
            bs_single_header.youwinmeshes.SetActive(true);
            for (float t = 0; t < winshowtime; t += Time.deltaTime) {
                bs_single_header.winmask.size = new Vector2(bs_single_header.winmask.size.x, Mathf.SmoothDamp(bs_single_header.winmask.size.y, 0, ref winshowvelo, winshowtime - t));
                bs_single_header.winmask.Build();
                yield return new WaitForEndOfFrame();
            }

            bs_single_header.winmask.size = new Vector2(bs_single_header.winmask.size.x, 0);
            bs_single_header.winmask.Build();
        }
    }

    /// <summary>
    /// Tab toggles the board only with mouse input while UI input is on; Escape presses the show
    /// button while it is visible.
    /// </summary>
    void Update() {
        if (SniperArena.inputType == SniperArena.InputType.mouse)
            if (Input.GetKeyDown(KeyCode.Tab) && tk2dUIManager.Instance.InputEnabled) {
                OnShowClick();
            }
        // Absolute difference, so the refresh also runs if Time.time is ever below the stored
        // time.
        if (Mathf.Abs(Time.time - oldupdatetime) >= updaterate) {
            oldupdatetime = Time.time;
            ForceUpdateStatistic();
        }
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (showButton.gameObject.activeSelf) {
                showButton.SimulateClick();
            }        
        }

    }

    /// <summary>
    /// Expanded killer layout: the killer background and second border replace the normal ones.
    /// Each tuning above zero gets an icon and sprite, and the weapon and helmet names are shown.
    /// </summary>
    void UpdateKiller(PlayerBattleStats player, BS_Row row) {
        row.killerBg.gameObject.SetActive(true);
        row.killerIcon.SetActive(true);
        row.border2.gameObject.SetActive(true);
        row.border1.gameObject.SetActive(false);
        row.Bg.gameObject.SetActive(false);
        row.info2Container.SetActive(true);

        // SetPosition returns positionCount plus one, so this counts the tuning icons shown.
        int positionCount = 0;
        if (player.weapon_camo > 0) {
            string tuning = Tunings.NameSquare(Tunings.TuningGroups.WeaponCamo, (byte)player.weapon_camo);
            row.weapon_camo_Icon.gameObject.SetActive(true);
            row.weapon_camo_Icon.SetSprite("tunings/" + tuning, tuning + ".png");
            positionCount = SetPosition(row.weapon_camo_Icon.gameObject, positionCount);
        }

        if (player.weapon_handling > 0) {
            string tuning = Tunings.NameSquare(Tunings.TuningGroups.WeaponHandling, (byte)player.weapon_handling);
            row.weapon_handling_Icon.gameObject.SetActive(true);
            row.weapon_handling_Icon.SetSprite("tunings/" + tuning, tuning + ".png");
            positionCount = SetPosition(row.weapon_handling_Icon.gameObject, positionCount);
        }

        if (player.helmet_camo > 0) {
            string tuning = Tunings.NameSquare(Tunings.TuningGroups.HelmetCamo, player.helmet_camo);
            row.helmet_camo_Icon.gameObject.SetActive(true);
            row.helmet_camo_Icon.SetSprite("tunings/" + tuning, tuning + ".png");
            positionCount = SetPosition(row.helmet_camo_Icon.gameObject, positionCount);
        }
        if (player.helmet_aero > 0) {
            string tuning = Tunings.NameSquare(Tunings.TuningGroups.HelmetAero, player.helmet_aero);
            row.helmet_aero_Icon.gameObject.SetActive(true);
            row.helmet_aero_Icon.SetSprite("tunings/" + tuning, tuning + ".png");
            positionCount = SetPosition(row.helmet_aero_Icon.gameObject, positionCount);
        }

        row.weaponMesh.text = player.weaponname;
        row.weaponMesh.gameObject.SetActive(true);
        row.helmetMesh.text = player.helmetname;
        row.helmetMesh.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fills one row from one player's stats. The killer row always uses white text, so it is never
    /// drawn in the local player's colour.
    /// </summary>
    void UpdateRow(PlayerBattleStats player, BS_Row row, bool isKiller) {
        if (SniperArena.battle_mode != 0) {
            // In team modes the background follows the player's team (1 blue, otherwise red), not
            // the column the row sits in.
            row.Bg.color = player.team == 1 ? color_blue : color_red;
        }
        row.nicknameMesh.text = Util.GetFullName(player.nickname, player.squad_name, player.is_merc, player.merc_league, player.t_own, false);
        Color textcolor = isKiller ? whitetextcolor : (player.myself ? myselftextcolor : standarttextcolor);
        row.nicknameMesh.color = textcolor;
        row.nicknameMesh.Commit();

        // The flag sprite is set only for flag above 0; for flag 0 the row keeps whatever sprite
        // it had.
        if (player.flag > 0) {
            row.flagSprite.SetSprite(ServerData.flagInfo[player.flag].name);
        }

        // Zero-padded to three digits, so 7 shows as "007"; kills and deaths below are padded to
        // two digits.
        row.rankpointsMesh.text = string.Format("{0:000}", player.rankpointscurrent);
        row.rankpointsMesh.color = textcolor;
        row.rankpointsMesh.Commit();
        row.rankpointsSprite.SetSprite(Title.GetImageName(player.rankpointsall));
        // A goose value above zero takes priority over the avatar id. With an avatar the nickname
        // moves to x -315, without one to x -222.
        if (player.avatar_id >= 0 || player.goose > 0) {
            row.avatarIcon.gameObject.SetActive(true);
            row.avatarIcon.SetSprite(player.goose > 0 ? "Goose" : Shop.avatars[player.avatar_id].name);
            GUIAlignWithAnchor3 align = row.nicknameMesh.GetComponent<GUIAlignWithAnchor3>();
            if (align != null) {
				align.setX(-315);
            }
        }
        else {
            row.avatarIcon.gameObject.SetActive(false);
            GUIAlignWithAnchor3 align = row.nicknameMesh.GetComponent<GUIAlignWithAnchor3>();
            if (align != null) {
                align.setX(-222);
            }
        }
        row.killsMesh.text = string.Format("{0:00}", player.kills);
        row.killsMesh.color = textcolor;
        row.killsMesh.Commit();

        row.deathsMesh.text = string.Format("{0:00}", player.deaths);
        row.deathsMesh.color = textcolor;
        row.deathsMesh.Commit();

        // Cups are hidden for goose players. A positive sel_cup_value draws the cup at 20% alpha.
        if (player.sel_cup > 0 && player.goose == 0) {
            if (player.sel_cup_value > 0) {
                row.cupIcon.color = colorTransparency;
            }
            else {
                row.cupIcon.color = whitetextcolor;
            }
            // One specific nickname with cup 3 gets the Cup_3_1 sprite at full opacity, overriding
            // the dimming above.
            if (player.nickname == "KESTREL" && player.sel_cup == 3) {
                row.cupIcon.SetSprite("Cup_3_1");
                row.cupIcon.color = whitetextcolor;                
            }
            else {
                row.cupIcon.SetSprite("Cup_" + player.sel_cup.ToString());
            }
            
            row.cupIcon.gameObject.SetActive(true);
        }
        else {
            row.cupIcon.gameObject.SetActive(false);
        }

        // Non-killer rows explicitly switch off every killer widget, because the same row object
        // can show the killer on one refresh and not on the next.
        if (isKiller) {
            UpdateKiller(player, row);
        }
        else {
            row.Bg.gameObject.SetActive(true);
            row.killerBg.gameObject.SetActive(false);
            row.killerIcon.SetActive(false);
            row.weapon_camo_Icon.gameObject.SetActive(false);
            row.weapon_handling_Icon.gameObject.SetActive(false);
            row.helmet_camo_Icon.gameObject.SetActive(false);
            row.helmet_aero_Icon.gameObject.SetActive(false);
            row.weaponMesh.gameObject.SetActive(false);
            row.helmetMesh.gameObject.SetActive(false);
            row.border1.gameObject.SetActive(true);
            row.border2.gameObject.SetActive(false);
            row.info2Container.SetActive(false);
        }
    }
    /// <summary>
    /// Local y of the first row, set in Start and used again by every UpdateMeshes layout.
    /// </summary>
    int bs_base_offset;
    /// <summary>
    /// Sorts the players, then sets each row's content and position in order, summing round rank
    /// points per team. Headers, paints and quests are then placed below the rows.
    /// </summary>
    public void UpdateMeshes() {
        PlayerBattleStats.Sort();
        // Index is the team number, with 1 blue and 2 red; a player team outside 0..2 would
        // overrun this array.
        int[] team_rankpoints = new int[3];
        Vector3 curPos = new Vector3(0, bs_base_offset, 0);
        // Team modes start in the left column at x -650.
        if (SniperArena.battle_mode != 0) curPos += new Vector3(-ROW_WIDTH / 2 - space, 0, 0);
        for (int i = 0; i < PlayerBattleStats.players.Length; i++) {
            PlayerBattleStats player = PlayerBattleStats.players[i];
            if (player == null) {
                continue;
            }
            // A null player is skipped without moving curPos, so the rows after it close the gap.
            team_rankpoints[player.team] += player.rankpointscurrent;
            BS_Row row = bs_rows[i].GetComponent<BS_Row>();
            // killer_id is a sorted index; after ResetKiller no index matches it in Start's build
            // or the end-game animation.
            bool isKiller = PlayerBattleStats.killer_id == i;
            UpdateRow(player, row, isKiller);

            row.transform.localPosition = curPos;
            // The killer row takes 250 units instead of 110, which pushes the rows below it down.
            curPos -= new Vector3(0, isKiller ? ROW_HEIGHT_KILLER : ROW_HEIGHT, 0);
            // After the last left-column slot, for example i = 3 with 8 players, the cursor jumps
            // to the right column at x +650, back at bs_base_offset.
            if (SniperArena.battle_mode != 0 && i == PlayerBattleStats.players.Length/2 - 1) curPos = new Vector3(ROW_WIDTH / 2 + space, bs_base_offset, 0);
        }
        // Puts the paints and quest panel half a row below the last placed row.
        bs_paints.transform.localPosition = new Vector3(-90, curPos.y - ROW_HEIGHT / 2, 0);
        if (dailyQuests != null) { 
            dailyQuests.transform.localPosition = new Vector3(-780, curPos.y - ROW_HEIGHT / 2 - 30, 0);
        }

        // In team modes curPos.y is the bottom of the right column, and the paints move to x 400.
        if (SniperArena.battle_mode != 0) {
            bs_paints.transform.localPosition = new Vector3(400, curPos.y - ROW_HEIGHT / 2, 0);
            var curTeamHeader = bs_team_headers[0].GetComponent(typeof(BS_HeaderTeam)) as BS_HeaderTeam;
            curTeamHeader.teamRankpoints.text = team_rankpoints[1].ToString();
            curTeamHeader.teamRankpoints.Commit();
            curTeamHeader = bs_team_headers[1].GetComponent(typeof(BS_HeaderTeam)) as BS_HeaderTeam;
            curTeamHeader.teamRankpoints.text = team_rankpoints[2].ToString();
            curTeamHeader.teamRankpoints.Commit();
            var tmpteamheader = bs_team_headers[0].GetComponent(typeof(BS_HeaderTeam)) as BS_HeaderTeam;
            tmpteamheader.youwinmeshes.gameObject.SetActive(PlayerBattleStats.team_winner == 1);

            tmpteamheader = bs_team_headers[1].GetComponent(typeof(BS_HeaderTeam)) as BS_HeaderTeam;
            tmpteamheader.youwinmeshes.gameObject.SetActive(PlayerBattleStats.team_winner == 2);        
        }
    }

    /// <summary>
    /// Opening the board also restores the exit button, which the respawn countdown and the end
    /// screen hide.
    /// </summary>
    void OnShowClick() {
        if (statisticMeshes.activeSelf) {
            HideStatistic();
            Sounds.game.PlaySound("stats_disappear");
        }
        else {
            ShowStatistic();
            if (!exitButton.gameObject.activeSelf) {
                exitButton.gameObject.SetActive(true);
            }
            Sounds.game.PlaySound("stats_appear");
        }
    }

    /// <summary>
    /// The cost is read again at click time. After a successful payment the button's collider is
    /// disabled so it cannot charge twice; StartRespawnTimer enables it again.
    /// </summary>
    void ForceRespawnClick() {
        respawncost = GetRespawnCost();
        if (Money.Pay(respawncost , Money.MoneyTypes.Crystals)) {
            forcerespawnbutton.GetComponent<Collider>().enabled = false;
            SocketServerLink.GetServer().ForceRespawn();
            Sounds.game.PlaySound("revive_speed_up");
        }
    }

    int GetRespawnCost() {
        return SAUser.respawn_cost;
    }

    /// <summary>
    /// GameEvents.instance must exist. The board is filled before it is shown, and every non-null
    /// hideitems entry is hidden while the board is open.
    /// </summary>
    public void ShowStatistic() {
        if (GameEvents.instance.OnShowStatistic != null) {
            GameEvents.instance.OnShowStatistic();
        }

        UpdateMeshes();
        statisticMeshes.SetActive(true);
        foreach (var gameObject in hideitems) {
            if (gameObject != null) {
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Mirrors ShowStatistic: every non-null hideitems entry is turned back on.
    /// </summary>
    public void HideStatistic() {
        if (GameEvents.instance.OnHideStatistic != null) {
            GameEvents.instance.OnHideStatistic();
        }
      
        statisticMeshes.SetActive(false);
        foreach (var gameObject in hideitems) {
            if (gameObject != null) {
                gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Starts the countdown from RESPAWN_TIME, unlocks the cursor and shows the skip price. If the
    /// player has fewer crystals than the cost, only the inactive skip button is shown.
    /// </summary>
    public void StartRespawnTimer() {
        respawntimer = ServerData.RESPAWN_TIME;

        respawntimer_ = respawntimer;
        respawnblock.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
        exitButton.gameObject.SetActive(false);

        respawncost = GetRespawnCost();
        respawnCostMesh.text = respawncost.ToString();
        respawnUnactiveCostMesh.text = respawncost.ToString();

        // With Cry 2 and a cost of 3 the result is -1, so the inactive button is shown.
        if (Money.Cry - respawncost < 0) {

            forcerespawnbutton.gameObject.SetActive(false);
            forcerespawnbuttonUnactive.gameObject.SetActive(true);
        }
        else {
            forcerespawnbutton.gameObject.SetActive(true);
            forcerespawnbuttonUnactive.gameObject.SetActive(false);
            forcerespawnbutton.GetComponent<Collider>().enabled = true;
        }
        respawntimer_ = respawntimer;
        StartCoroutine("RespawnTimerCoroutine");
    }

    /// <summary>
    /// Stops the coroutine by name. Because each tick starts a new coroutine of the same name, this
    /// stops whichever tick is pending.
    /// </summary>
    public void StopRespawnTimer() {
        respawnblock.SetActive(false);
        StopCoroutine("RespawnTimerCoroutine");
    }



    /// <summary>
    /// One tick per coroutine: it draws the value, waits a second, decrements and starts itself
    /// again. With RESPAWN_TIME 3 it shows 03, 02, 01, 00 and raises OnRespawnTimerEnd on the 00
    /// tick.
    /// </summary>
    IEnumerator RespawnTimerCoroutine() {
        respawntimerMesh.text = string.Format("{0:00}", respawntimer_);
        respawntimerMesh.Commit();
        // At zero or below the block closes and listeners are told before the chain ends.
        if (respawntimer_ <= 0) {
            respawnblock.SetActive(false);
            if (OnRespawnTimerEnd != null) {
                OnRespawnTimerEnd();
            }
            yield break;
        }
        yield return
            new WaitForSeconds(1);
        if (respawntimer_ - 1 >= 0) {
            respawntimer_--;
            // Once the value drops below 2, both skip buttons are hidden, too late to pay for a
            // skip.
            if (respawntimer_ < 2) {
                forcerespawnbutton.gameObject.SetActive(false);
                forcerespawnbuttonUnactive.gameObject.SetActive(false);
            }
            StartCoroutine("RespawnTimerCoroutine");
        }
    }

    /// <summary>
    /// Same one-tick-per-coroutine chain as the respawn timer. At zero it blocks UI input and
    /// raises OnVoteTimerEnd.
    /// </summary>
    IEnumerator VoteTimerCoroutine() {
        votetimerMesh.text = string.Format("{0:00}", votetimer_);
        votetimerMesh.Commit();
        // A starting value of 0, as after ResetStatistic, ends the vote on the first tick.
        if (votetimer_ <= 0) {
            tk2dUIManager.Instance.InputEnabled = false;
            if (OnVoteTimerEnd != null) {
                OnVoteTimerEnd();
            }
            yield break;
        }
        yield return
            new WaitForSeconds(1);
        if (votetimer_ - 1 >= 0) {
            votetimer_--;
            // With one second or less left, menu and Facebook are hidden and replay stops taking
            // clicks, so no vote starts as the timer runs out.
            if (votetimer_ <= 1) {
                menuButton.gameObject.SetActive(false);
                facebookButton.gameObject.SetActive(false);
            }
            if (votetimer_ <= 1) {
                replayButton.GetComponent<Collider>().enabled = false;
            }
                StartCoroutine("VoteTimerCoroutine");
        }
    }

    /// <summary>
    /// Unsubscribes from the stamina event, since the subscription kept through
    /// SocketServerLink.Instance would otherwise keep calling this component after it is destroyed,
    /// and hides any open dialog.
    /// </summary>
    void OnDestroy() {
        SocketServerLink.Instance.OnStaminaUpdate -= OnStaminaUpdate;
        if (energyDialog != null) {
            energyDialog.Hide();
        }
        if (confirmDialogRef.IsAlive) {
            (confirmDialogRef.Target as ConfirmDialog).Hide();
        }
    }
}
