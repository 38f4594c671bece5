/*
 * Runs a tabbed rating menu. Start wires each tab button to a handler, and every handler goes
 * through OnRatingClick. That method hides every other content panel, shows the chosen one and
 * restyles all tab buttons so only the chosen one looks pressed. One component serves several
 * objects: the GameObject names "Squad" and "Personal" decide which weekly panel is picked and
 * which reward tables UpdateRatingName writes into the labels. When a join-mercenary button is
 * assigned, the component listens to the socket link's merc-status event, rebuilds the mercenary
 * buttons and stats from ServerData, shows a status popup, and unsubscribes in OnDestroy. Update
 * refreshes the countdown labels once per whole second of game time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class MenuRatingPersonalControl : MonoBehaviour
{
      /// <summary>
      /// Static, so every instance shares it. OnEnable on the "Squad" object reads it once, clears
      /// it and opens the flag rating tab; OnRatingClick also reads it when deciding whether to
      /// show a panel and press a button.
      /// </summary>
      public static bool setSquad = false;
      public MenuRatingPersonal.Type type;
      public MenuRatingPersonal weekRating;
      public MenuRatingPersonal weekRoyalrating;
      public MenuRatingPersonal alltimerating;
      public MenuRatingPersonal leaguerating;
      public MenuRatingPersonal regionrating;
      public MenuRatingPersonal flagrating;
      public MenuRatingPersonal TournamentRating;
      
      public GameObject mercLeagueTabs;

      public MenuRatingPersonal allianceContent;
      
      public MenuRatingPersonal platoon2x2Content;
      public MenuRatingPersonal platoon3x3Content;
      public MenuRatingPersonal platoon4x4Content;
      public MenuRatingPersonal platoon5x5Content;
      public MenuRatingPersonal platoon6x6Content;

      /// <summary>
      /// Holds the panel last chosen by OnRatingClick, stored after the weekly/royal remapping, so
      /// OnEnable can reopen the same weekly panel.
      /// </summary>
      public MenuRatingPersonal activeContent;
      
      public tk2dUIItem weekbtn;
      public tk2dUIItem weekRoyalbtn;
      public tk2dUIItem alltimebtn;
      public tk2dUIItem leaguebtn;
      public tk2dUIItem regionbtn;
      public tk2dUIItem flagbtn;
      public tk2dUIItem TournamentBtn;
      public tk2dUIItem joinMercBtn;
      /// <summary>
      /// Looked up again from joinMercBtn's children on every OnMercStatusOk call.
      /// </summary>
      tk2dTextMesh joinMercBtnLabel;
      
      public tk2dUIItem mercLeagueTabsBtn;
      tk2dTextMesh mercLeagueTabsBtnLabel;
      
      public tk2dUIItem MyMercsBtn;
      public tk2dUIItem MyContractsBtn;
      public tk2dUIItem FishingMercsBtn;
      public GameObject FishingMercsContent;
      public tk2dUIItem alliancesBtn;
      public tk2dUIItem platoon2x2Btn;
      public tk2dUIItem platoon3x3Btn;
      public tk2dUIItem platoon4x4Btn;
      public tk2dUIItem platoon5x5Btn;
      public tk2dUIItem platoon6x6Btn;

      public tk2dTextMesh PlatoonTimer;
      public tk2dTextMesh TournamentTimer;
      public tk2dTextMesh weektimer;
      public tk2dTextMesh alliacetimer;
      public tk2dTextMesh weekRoyaltimer;
      public tk2dTextMesh leaguetimer;
      public Color downColor;
      /// <summary>
      /// Label colour that ButtonOff gives to every unpressed tab.
      /// </summary>
      public Color releaseColor;
      public Transform border;
      /// <summary>
      /// Set in Start to the right screen extent minus 272, then used as the half-width for placing
      /// leftPos and rigtPos.
      /// </summary>
      public float borderX;
      public GameObject leftPos;
      public GameObject rigtPos;
      private tk2dCamera guicamera;
      public GameObject Content;
      public GameObject HeaderName;
      Color releaseFillColor = new Color(254f / 255f, 179f / 255f, 0, 79f / 255f);
      Color downYellowColor = new Color(254f / 255f, 179f / 255f, 0, 1);
      /// <summary>
      /// Label colour for the pressed tab, applied at the end of OnRatingClick.
      /// </summary>
      Color downBrownColor = new Color(52f / 255f, 34f / 255f, 0, 1);
      /// <summary>
      /// Last whole-second value of Time.time seen by Update; the timers refresh only when this
      /// changes.
      /// </summary>
      float oldtime;
      /// <summary>
      /// Only x and y are read: x shifts leftPos and y shifts rigtPos, both horizontally.
      /// </summary>
      public Vector3 posCorrection;

      public tk2dSprite regionFlag;
      public tk2dTextMesh leagueName;
      public GameObject previousLeague;
      public tk2dTextMesh previousLeagueName;
      public tk2dTextMesh previousLeagueScore;
      public GameObject nextLeague;
      public tk2dTextMesh nextLeagueName;
      public tk2dTextMesh nextLeagueScore;

      /// <summary>
      /// Filled index by index from reward lists; these main-list arrays must have at least as many
      /// entries as the chosen reward list, because that loop does not clamp.
      /// </summary>
      public tk2dTextMesh[] ratingPosition;
      public tk2dTextMesh[] ratingReward;

      public tk2dTextMesh[] ratingPositionRoyal;
      public tk2dTextMesh[] ratingRewardRoyal;

      /// <summary>
      /// The only label pair whose fill loop is clamped to the array length, so extra tournament
      /// rewards are skipped rather than indexed past the end.
      /// </summary>
      public tk2dTextMesh[] ratingPositionTournament;
      public tk2dTextMesh[] ratingRewardTournament;

      public tk2dTextMesh[] ratingPositionAlliance;
      public tk2dTextMesh[] ratingRewardAlliance;

      /// <summary>
      /// Rebuilt on each UpdateRatingName call and used there to format league rank-point
      /// thresholds.
      /// </summary>
      private NumberFormatInfo numberFormatInfo;
      public NicknameDialogControl nickControll;

      void Start()
      {
            guicamera = tk2dCamera.Instance;
            // Example: a right extent of 640 gives borderX 368, so leftPos moves to x = -368 +
            // posCorrection.x and rigtPos to x = 368 + posCorrection.y, with y and z kept.
            borderX = guicamera.ScreenExtents.xMax - 272;
            if (leftPos != null) leftPos.transform.localPosition = new Vector3(-borderX + posCorrection.x, leftPos.transform.localPosition.y, leftPos.transform.localPosition.z);
            if (rigtPos != null) rigtPos.transform.localPosition = new Vector3(borderX + posCorrection.y, rigtPos.transform.localPosition.y, rigtPos.transform.localPosition.z);
            // Only buttons assigned in the inspector are subscribed. The alliance and platoon
            // buttons are not wired here; their public handlers must be hooked up elsewhere.
            if (weekbtn != null) weekbtn.OnClick += OnWeekClick;
            if (weekRoyalbtn != null) weekRoyalbtn.OnClick += OnWeekRoyalClick;
            if (alltimebtn != null) alltimebtn.OnClick += OnAllTimeClick;
            if (leaguebtn != null) leaguebtn.OnClick += OnLeagueClick;
            if (regionbtn != null) regionbtn.OnClick += OnRegionClick;
            if (flagbtn != null) flagbtn.OnClick += OnFlagClick;
            if (TournamentBtn != null) TournamentBtn.OnClick += OnTournamentClick;
            if (mercLeagueTabsBtn != null) mercLeagueTabsBtn.OnClick += OnMercLeagueTabsClick;
            if (MyMercsBtn != null) MyMercsBtn.OnClick += OnMyMercsClick;
            if (FishingMercsBtn != null) FishingMercsBtn.OnClick += OnFishingMercsClick;
            if (MyContractsBtn != null) MyContractsBtn.OnClick += OnMyContractsClick;
            

            // Both merc handlers go on the same event, in this order: OnMercStatusOk rebuilds the
            // buttons before ShowPopup reads the same ServerData flags. The joinMercBtn guard
            // matches the one in OnDestroy, so subscribe and unsubscribe stay paired.
            if (joinMercBtn != null)
            {
                  joinMercBtn.OnClick += OnClickMercBtn;
                  SocketServerLink.Instance.OnMercStatusOk += OnMercStatusOk;
                  SocketServerLink.Instance.OnMercStatusOk += ShowPopup;
            }
      }

      void Awake()
      {
            // Awake runs before the first OnEnable, so the Squad object already has a weekly panel
            // to reselect when it first becomes active.
            if (name == "Squad")
            {
                  activeContent = weekRating;
            }
      }


      void OnEnable()
      {
            // Refreshes the reward labels and league names each time the menu opens, but only on
            // objects that show a league panel or are the Squad menu.
            if (((leaguebtn != null && leagueName != null) || name == "Squad"))
            {
                  UpdateRatingName();
            }

            if (name == "Squad")
            {
                  // One-shot request from outside: it is cleared before the tab switch, so the
                  // flag tab opens only once per request.
                  if (setSquad)
                  {
                        setSquad = false;
                        OnRatingClick(flagrating, flagbtn);
                  }
                  if (activeContent != null)
                  {
                        // Reselects the weekly tab silently, with clickSound false. OnRatingClick
                        // remaps it to the regular or royal panel from the current cups, but the
                        // pressed look always goes to weekbtn.
                        if (activeContent == weekRating || activeContent == weekRoyalrating)
                        {
                              OnRatingClick(activeContent, weekbtn, null, false);
                        }
                  }
            }

            // Syncs the mercenary buttons and stats from current ServerData without waiting for a
            // server event; ShowPopup is not triggered on this path.
            if (joinMercBtn != null)
            {
                  OnMercStatusOk();
            }
      }

      /// <summary>
      /// Each tab handler below only pairs a content panel, or a plain GameObject, with its button
      /// and passes them to OnRatingClick.
      /// </summary>
      void OnWeekClick()
      {
            OnRatingClick(weekRating, weekbtn);
      }
      void OnWeekRoyalClick()
      {
            OnRatingClick(weekRoyalrating, weekRoyalbtn);
      }
      void OnAllTimeClick()
      {
            OnRatingClick(alltimerating, alltimebtn);
      }
      void OnLeagueClick()
      {
            OnRatingClick(leaguerating, leaguebtn);
      }
      void OnRegionClick()
      {
            OnRatingClick(regionrating, regionbtn);
      }
      void OnFlagClick()
      {
            OnRatingClick(flagrating, flagbtn);
      }
      /// <summary>
      /// Public entry that opens the same flag rating tab as the flag button.
      /// </summary>
      public void SquadSearch()
      {
            OnRatingClick(flagrating, flagbtn);
      }
      public void OnTournamentClick()
      {
            OnRatingClick(TournamentRating, TournamentBtn);
      }
      public void OnMercLeagueTabsClick()
      {
            // Panels that are plain GameObjects pass a null rating plus the object, so
            // OnRatingClick hides every rating panel and shows only this object.
            OnRatingClick(null, mercLeagueTabsBtn, mercLeagueTabs);
      }
      public void OnMyMercsClick()
      {
            // Reuses the royal weekly panel. On objects named Squad or Personal, OnRatingClick may
            // swap it for the regular weekly panel based on cups.
            OnRatingClick(weekRoyalrating, MyMercsBtn);
      }
      public void OnFishingMercsClick()
      {
            OnRatingClick(null, FishingMercsBtn, FishingMercsContent);
      }
      public void OnMyContractsClick()
      {
            // Reuses the all-time panel as the contracts view.
            OnRatingClick(alltimerating, MyContractsBtn);
      }
      public void OnAllianceClick()
      {
            OnRatingClick(allianceContent, alliancesBtn);
      }
      public void OnPlatoon2x2Click()
      {
            OnRatingClick(platoon2x2Content, platoon2x2Btn);
      }
      public void OnPlatoon3x3Click()
      {
            OnRatingClick(platoon3x3Content, platoon3x3Btn);
      }
      public void OnPlatoon4x4Click()
      {
            OnRatingClick(platoon4x4Content, platoon4x4Btn);
      }
      public void OnPlatoon5x5Click()
      {
            OnRatingClick(platoon5x5Content, platoon5x5Btn);
      }
      public void OnPlatoon6x6Click()
      {
            OnRatingClick(platoon6x6Content, platoon6x6Btn);
      }

      void OnClickMercBtn()
      {
            // Gates are checked in order: an employer is blocked first, then a user whose cups[1]
            // is zero. Only if both pass does the join/quit/black-mark dialog open.
            if (SAUser.is_employer)
            {
                  MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
                  dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")));
                  dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("MERC_IS_EMPLOYER_DIALOG")));
                  dialog.Show();
            }
            else if (SAUser.cups[1] == 0)
            {
                  MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
                  dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")));
                  dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("MERC_NO_CUP_DIALOG")));
                  dialog.Show();
            }
            else
            {
                  OnMercDialogs();
            }
      }

      void OnMercDialogs()
      {
            // One dialog is created, and the lambdas capture it so the chosen callback can close
            // it. Priority: an existing mercenary gets the quit confirmation, then a black mark
            // gets the paid removal, else the join confirmation. The no-callbacks are null.
            YesNoDialog dialog = DialogCamera.Instance.CreateDailog<YesNoDialog>();
            if (ServerData.IsMercenary())
            {
                  dialog.Init(
                        Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")),
                        Localization.GetTranslationForWord(Localization.GetWord("MERC_QUIT_DIALOG")),
                        () => { ChangeMercStatus(dialog); },
                        null
                  );
            }
            else if (ServerData.HasBlackMark())
            {
                  // The resource display and crystal price are set before Init, so the removal
                  // dialog shows the MERC_BLACK_MARK_REMOVE cost alongside its text.
                  dialog.resources = true;
                  dialog.crystalsValue.text = ServerData.MERC_BLACK_MARK_REMOVE.ToString();
                  dialog.Init(
                        Localization.GetTranslationForWord(Localization.GetWord("MERC_BLACK_MARK_HEADER")),
                        Localization.GetTranslationForWord(Localization.GetWord("MERC_BLACK_MARK_DIALOG")),
                        () => { RemoveBlackMark(dialog); },
                        null
                  );
            }
            else
            {
                  dialog.Init(
                        Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")),
                        Localization.GetTranslationForWord(Localization.GetWord("MERC_JOIN_DIALOG")),
                        () => { ChangeMercStatus(dialog); },
                        null
                  );
            }
            dialog.Show();
      }

      void RemoveBlackMark(YesNoDialog dialog)
      {
            // The dialog closes before payment, so a failed payment shows the not-enough-crystals
            // screen on its own.
            dialog.Close();
            // On a successful crystal payment, the button is hidden and a join request (true) is
            // sent; the button only returns when OnMercStatusOk runs again.
            if (Money.Pay(ServerData.MERC_BLACK_MARK_REMOVE, Money.MoneyTypes.Crystals))
            {
                  joinMercBtn.gameObject.SetActive(false);
                  SocketServerLink.Instance.MercStatus(true);
            }
            else
            {
                  MenuNotEnoughMoney.Instance.NotEnoughCrystals();
            }
      }

      void ChangeMercStatus(YesNoDialog dialog)
      {
            dialog.Close();
            // Switches to the weekly tab before the status change so the menu is not left on a
            // mercenary panel.
            OnWeekClick();

            // Sends the opposite of the current status: a mercenary requests to leave (false),
            // anyone else requests to join (true).
            if (ServerData.IsMercenary())
            {
                  SocketServerLink.Instance.MercStatus(false);
            }
            else
            {
                  SocketServerLink.Instance.MercStatus(true);
            }
            // Hidden until the server answers; OnMercStatusOk reactivates it with the new label.
            joinMercBtn.gameObject.SetActive(false);
      }

      void ShowPopup()
      {
            // Looked up on every call and assumed to exist; its nickname data is refreshed before
            // the popup shows.
            nickControll = FindObjectOfType<NicknameDialogControl>();
            nickControll.SetupNickData();

            // Runs after OnMercStatusOk on the status event, so ServerData already holds the new
            // status. Being a mercenary now means the join succeeded; otherwise one of two quit
            // texts is chosen by whether a contract is still active.
            if (ServerData.IsMercenary())
            {
                  MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
                  dialog.header.scale = new Vector3(1.1f, 1.1f, 1f);
                  dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("MERC_JOIN_POPUP_HEADER")));
                  dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("MERC_JOIN_POPUP_TEXT")));
                  dialog.Show();
            }
            else
            {
                  if (ServerData.HasActiveContract())
                  {
                        MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
                        dialog.header.scale = new Vector3(1.1f, 1.1f, 1f);
                        dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("MERC_QUIT_POPUP_HEADER")));
                        dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("MERC_QUIT_POPUP_TEXT_2")));
                        dialog.Show();
                  }
                  else
                  {
                        MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
                        dialog.header.scale = new Vector3(1.1f, 1.1f, 1f);
                        dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("MERC_QUIT_POPUP_HEADER")));
                        dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("MERC_QUIT_POPUP_TEXT_1")));
                        dialog.Show();
                  }
            }
      }

      void OnMercStatusOk()
      {
            // Reactivates the button hidden by ChangeMercStatus or RemoveBlackMark, then fetches
            // both labels so they can be rewritten for the new status.
            joinMercBtn.gameObject.SetActive(true);
            joinMercBtnLabel = joinMercBtn.GetComponentInChildren<tk2dTextMesh>();
            mercLeagueTabsBtnLabel = mercLeagueTabsBtn.GetComponentInChildren<tk2dTextMesh>();

            if (ServerData.IsMercenary())
            {
                  // Mercenary state: a red quit label, the fishing and my-mercs tabs hidden, and
                  // the contracts tab shown.
                  mercLeagueTabsBtnLabel.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_LEAGUES_LABEL_2"));
                  joinMercBtnLabel.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_QUIT_BUTTON"));
                  joinMercBtnLabel.color = new Color(225f / 255f, 62f / 255f, 45f / 255f);

                  FishingMercsBtn.gameObject.SetActive(false);
                  MyMercsBtn.gameObject.SetActive(false);
                  MyContractsBtn.gameObject.SetActive(true);

                  // GameObject.Find only returns active objects, so league requirements are
                  // refreshed only when the merc league tabs are on screen.
                  if (GameObject.Find("Merc_LeagueTabs") != null)
                  {
                        MercLeagueTabs mlt = GameObject.Find("Merc_LeagueTabs").GetComponent<MercLeagueTabs>();
                        mlt.MercLeagueRequirements();
                  }
            }
            else
            {
                  if (ServerData.HasActiveContract())
                  {
                        mercLeagueTabsBtnLabel.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_LEAGUES_LABEL_2"));
                  }
                  else
                  {
                        mercLeagueTabsBtnLabel.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_LEAGUES_LABEL_2"));
                  }

                  // A black mark swaps the join label for the removal label, matching the paid
                  // branch in OnMercDialogs.
                  if (ServerData.HasBlackMark())
                  {
                        joinMercBtnLabel.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_BLACK_MARK_BUTTON"));
                  }
                  else
                  {
                        joinMercBtnLabel.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_JOIN_BUTTON"));
                  }

                  // Gray marks the states that OnClickMercBtn or OnMercDialogs divert: an employer
                  // is refused, and a black mark leads to the paid removal. Everyone else gets the
                  // orange join colour.
                  if (SAUser.is_employer || ServerData.HasBlackMark())
                  {
                        joinMercBtnLabel.color = Color.gray;
                  }
                  else
                  {
                        joinMercBtnLabel.color = new Color(255f / 255f, 180f / 255f, 0f);
                  }

                  // A non-mercenary with an active contract sees the contracts tab instead of the
                  // fishing and my-mercs tabs; without a contract it is the reverse.
                  FishingMercsBtn.gameObject.SetActive(!ServerData.HasActiveContract());
                  MyMercsBtn.gameObject.SetActive(!ServerData.HasActiveContract());
                  MyContractsBtn.gameObject.SetActive(ServerData.HasActiveContract());
            }


            // The previousLeague block and its name label are reused here as a stats box for
            // mercenaries and contract holders. UpdateRatingName also writes to these, so the last
            // caller wins.
            if (ServerData.IsMercenary() || ServerData.HasActiveContract())
            {
                  previousLeague.SetActive(true);
                  int hh = 0;
                  int mm = 0;
                  int ss = 0;
                  float hours = 0;
                  // Skipping the division when no contracts were completed this week avoids
                  // dividing by zero and leaves all parts at 0.
                  if(ServerData.mercenary.week_contracts_completed != 0){
                        // The average is week time divided by week contracts, split as hh =
                        // value/60, mm = value%60, and ss = fraction*60 rounded. Example: 301 over
                        // 2 gives 150.5, so hh 2, mm 30, ss 30, shown as 02:30:30.
                        hours = ((float)ServerData.mercenary.week_contracts_time) / ((float)ServerData.mercenary.week_contracts_completed);
                        hh = (int)(hours / 60);
                        mm = (int)(hours % 60);
                        ss = Mathf.RoundToInt((hours % 1) * 60);
                  }

                  string averageHours;
                  // Only hh and mm are checked: an average below 1, such as 0.5 (ss 30), still
                  // shows the dashes.
                  if(hh == 0 && mm == 0){
                        averageHours = Localization.GetTranslationForWordIndex("MERC_WEEK_AVERAGE_TIME_TEXT") + " ---";
                  } else {
                        averageHours = Localization.GetTranslationForWordIndex("MERC_WEEK_AVERAGE_TIME_TEXT") + " " + string.Format("{0:00}", hh) + ":" + string.Format("{0:00}", mm) + ":" + string.Format("{0:00}", ss);
                  }
                  
                  // The second line shows total completed contracts, then this week's count over
                  // the league's weekly limit, taken from merc_leagues at the mercenary's league
                  // index.
                  string averageContracts = averageHours + "\n" + Localization.GetTranslationForWordIndex("MERC_WEEK_CONTRACTS_TEXT1") + " " + ServerData.mercenary.contracts_completed +
                                            "        "      + Localization.GetTranslationForWordIndex("MERC_WEEK_CONTRACTS_TEXT2") + " " + ServerData.mercenary.week_contracts_completed +
                                            "/" + ServerData.merc_leagues[ServerData.mercenary.league].max_contracts;

                  previousLeagueName.text = averageContracts;
            } 
            else 
            {
                  previousLeague.SetActive(false);
            }
      }

      void HideContent(MenuRatingPersonal newContent, MenuRatingPersonal current)
      {
            // The panel being shown is skipped, so it is never turned off and on within the same
            // click.
            if (newContent == current)
                  return;
            // Unassigned panels are ignored, so objects with only some tabs can share this method.
            if (current != null)
                  current.gameObject.SetActive(false);
      }

      void HideContent(GameObject newContent, GameObject current)
      {
            // Same rule for panels that are plain GameObjects. When both arguments are null it
            // returns early.
            if (newContent == current)
                  return;
            if (current != null)
                  current.SetActive(false);
      }

      void ButtonOff(tk2dUIItem item)
      {
            if (item != null)
            {
                  // Buttons without a MenuRatingButtonLook keep their look. The released state
                  // shows the fill, hides backFill and hides the value renderer when one exists.
                  MenuRatingButtonLook rb = item.GetComponent<MenuRatingButtonLook>();
                  if (rb != null)
                  {
                        rb.label.color = releaseColor;
                        if (rb.value != null)
                              rb.value.GetComponent<MeshRenderer>().enabled = false;
                        rb.fill.gameObject.SetActive(true);
                        rb.backFill.gameObject.SetActive(false);
                  }
            }
      }

      void OnRatingClick(MenuRatingPersonal activeRating, tk2dUIItem activeBtn, GameObject activeObj = null, bool clickSound = true)
      {
            // Squad weekly remap: the squad's cup_2 is used when a squad exists, else
            // SAUser.cups[2]. For example, 3 selects weekRoyalrating and 0 selects weekRating,
            // whichever weekly panel was asked for.
            if (name == "Squad" && activeRating != null)
            {
                  if (activeRating == weekRating || activeRating == weekRoyalrating)
                  {
                        int w = (SAUser.squad != null) ? SAUser.squad.cup_2 : SAUser.cups[2];
                        activeRating = w > 0 ? weekRoyalrating : weekRating;
                  }
            }

            // The Personal object makes the same choice from SAUser.cups[1], the same cup that
            // OnClickMercBtn checks.
            if (name == "Personal" && activeRating != null)
            {
                  if (activeRating == weekRating || activeRating == weekRoyalrating)
                  {
                        activeRating = SAUser.cups[1] > 0 ? weekRoyalrating : weekRating;
                  }
            }

            // Stored after remapping, so a later OnEnable reselects the panel actually shown.
            activeContent = activeRating;

            // Every known panel except the target is hidden. With a GameObject target,
            // activeRating is null so all rating panels hide; with a rating target, activeObj is
            // null so both object panels hide.
            HideContent(activeRating, allianceContent);

            HideContent(activeRating, weekRating);
            HideContent(activeRating, weekRoyalrating);
            HideContent(activeRating, alltimerating);
            HideContent(activeRating, leaguerating);
            HideContent(activeRating, regionrating);
            HideContent(activeRating, flagrating);
            HideContent(activeRating, TournamentRating);
            
            HideContent(activeObj, mercLeagueTabs);
            HideContent(activeObj, FishingMercsContent);

            HideContent(activeRating, platoon2x2Content);
            HideContent(activeRating, platoon3x3Content);
            HideContent(activeRating, platoon4x4Content);
            HideContent(activeRating, platoon5x5Content);
            HideContent(activeRating, platoon6x6Content);

            // A GameObject target takes priority. Otherwise the rating panel is shown unless
            // setSquad is set and no rating was given.
            if (activeObj != null)
            {
                  activeObj.SetActive(true);
            }
            else if (!setSquad||activeRating!=null)
            {
                  activeRating.gameObject.SetActive(true);
            }

            // Every tab is reset to the released look first; only activeBtn is then pressed, so
            // exactly one assigned button looks pressed.
            ButtonOff(weekbtn);
            ButtonOff(MyContractsBtn);
            ButtonOff(MyMercsBtn);
            ButtonOff(FishingMercsBtn);
            ButtonOff(mercLeagueTabsBtn);
            ButtonOff(TournamentBtn);
            ButtonOff(alliancesBtn);

            ButtonOff(weekRoyalbtn);
            ButtonOff(alltimebtn);
            ButtonOff(leaguebtn);
            ButtonOff(regionbtn);
            ButtonOff(flagbtn);
            
            ButtonOff(platoon2x2Btn);
            ButtonOff(platoon3x3Btn);
            ButtonOff(platoon4x4Btn);
            ButtonOff(platoon5x5Btn);
            ButtonOff(platoon6x6Btn);

            if (!setSquad||activeRating!=null)
            {
                  // Pressed look, the inverse of ButtonOff: brown label, value renderer shown,
                  // fill hidden and backFill shown.
                  MenuRatingButtonLook rb = activeBtn.GetComponent<MenuRatingButtonLook>();
                  if (rb != null)
                  {
                        rb.label.color = downBrownColor;
                        if (rb.value != null)
                              rb.value.GetComponent<MeshRenderer>().enabled = true;
                        rb.fill.gameObject.SetActive(false);
                        rb.backFill.gameObject.SetActive(true);
                  }
            }

            // --- sound
            if (clickSound)
                  Sounds.gameMenu.PlaySound("click_button");
      }

      public void UpdateRatingName()
      {
            if (regionFlag != null)
            {
                  // The region flag sprite is picked by looking up the user's region id in
                  // flagInfo and using that entry's name.
                  regionFlag.SetSprite(ServerData.flagInfo[SAUser.flag_region_id].name);
            }

            // A clone of the invariant format with a space as group separator and no decimals, so
            // the "n" format turns 12500 into "12 500".
            numberFormatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            numberFormatInfo.NumberGroupSeparator = " ";
            numberFormatInfo.NumberDecimalDigits = 0;

            List<RatingReward> lr;
            if (name == "Squad")
            {

                  // Squad reward tables: index 0 fills the main list, and the royal list uses
                  // table 2 when the squad's cup_9 (or SAUser.cups[9]) is nonzero, else table 1.
                  lr = ServerData.squad_rewards[0];

                  List<RatingReward> lrRusle;
                  int cup2 = (SAUser.squad != null) ? SAUser.squad.cup_9 : SAUser.cups[9];
                  if (cup2 != 0)
                  {
                        lrRusle = ServerData.squad_rewards[2];
                  }
                  else
                  {
                        lrRusle = ServerData.squad_rewards[1];
                  }

                  // Only the first alliance table is used, and only when at least one exists;
                  // ratingPositionAlliance must be at least that long.
                  if (ServerData.alliance_rewards.Count > 0)
                  {
                        List<RatingReward> lrA = ServerData.alliance_rewards[0];
                        for (int i = 0, n = lrA.Count; i < n; ++i)
                        {
                              ratingPositionAlliance[i].text = lrA[i].place.ToString();
                              ratingRewardAlliance[i].text = lrA[i].visual_reward.ToString();
                        }
                  }

                  int cupOlympic = (SAUser.squad != null) ? SAUser.squad.cup_4 : SAUser.cups[4];
                  int cupPremier = (SAUser.squad != null) ? SAUser.squad.cup_6 : SAUser.cups[6];

                  // Tier priority: a nonzero premier cup (cup_6) gives table 2 even if the olympic
                  // cup is also set, then olympic (cup_4) gives 1, else 0.
                  List<RatingReward> lrTournament;
                  if (cupPremier != 0)
                  {
                        lrTournament = ServerData.tournament_rewards[2];
                  }
                  else if (cupOlympic != 0)
                  {
                        lrTournament = ServerData.tournament_rewards[1];
                  }
                  else
                  {
                        lrTournament = ServerData.tournament_rewards[0];
                  }

                  for (int i = 0, n = lrRusle.Count; i < n; ++i)
                  {
                        ratingPositionRoyal[i].text = lrRusle[i].place.ToString();
                        ratingRewardRoyal[i].text = lrRusle[i].visual_reward.ToString();
                  }

                  for (int i = 0, n = Math.Min(lrTournament.Count, ratingPositionTournament.Length); i < n; ++i)
                  {
                        ratingPositionTournament[i].text = lrTournament[i].place.ToString();
                        ratingRewardTournament[i].text = lrTournament[i].visual_reward.ToString();
                  }
            }
            else
            {
                  // Non-Squad objects take the reward table at the user's league index.
                  lr = ServerData.rating_rewards[SAUser.league];
            }
            // Runs on every object; the label arrays must hold an entry for each reward in lr.
            for (int i = 0, n = lr.Count; i < n; ++i)
            {
                  ratingPosition[i].text = lr[i].place.ToString();
                  ratingReward[i].text = lr[i].visual_reward.ToString();
            }

            if (leaguebtn != null && leagueName != null)
            {
                  // Leagues 0 to 3 map to LEAGUE_3, LEAGUE_2, LEAGUE_1 and PREMIER_LEAGUE. The
                  // previous box shows the threshold into the current league with "<"; the next
                  // box shows the threshold into the next league with ">". Any other value leaves
                  // the labels unchanged.
                  if (SAUser.league == 3)
                  {
                        leagueName.text = Localization.GetTranslationForWord(Localization.GetWord("PREMIER_LEAGUE"));
                        previousLeagueName.text = Localization.GetTranslationForWord(Localization.GetWord("LEAGUE_1"));
                        previousLeagueScore.text = ServerData.LEAGUE_3_RANKPOINTS.ToString("n", numberFormatInfo) + " <";
                        // The premier league has no next league, so its box is hidden.
                        nextLeague.SetActive(false);
                  }
                  else if (SAUser.league == 2)
                  {
                        // Example for league 2: previous shows LEAGUE_2 with the
                        // LEAGUE_2_RANKPOINTS threshold, next shows PREMIER_LEAGUE with the
                        // LEAGUE_3_RANKPOINTS threshold.
                        leagueName.text = Localization.GetTranslationForWord(Localization.GetWord("LEAGUE_1"));
                        previousLeagueName.text = Localization.GetTranslationForWord(Localization.GetWord("LEAGUE_2"));
                        previousLeagueScore.text = ServerData.LEAGUE_2_RANKPOINTS.ToString("n", numberFormatInfo) + " <";
                        nextLeagueName.text = Localization.GetTranslationForWord(Localization.GetWord("PREMIER_LEAGUE"));
                        nextLeagueScore.text = "> " + ServerData.LEAGUE_3_RANKPOINTS.ToString("n", numberFormatInfo);
                  }
                  else if (SAUser.league == 1)
                  {
                        leagueName.text = Localization.GetTranslationForWord(Localization.GetWord("LEAGUE_2"));
                        previousLeagueName.text = Localization.GetTranslationForWord(Localization.GetWord("LEAGUE_3"));
                        previousLeagueScore.text = ServerData.LEAGUE_1_RANKPOINTS.ToString("n", numberFormatInfo) + " <";
                        nextLeagueName.text = Localization.GetTranslationForWord(Localization.GetWord("LEAGUE_1"));
                        nextLeagueScore.text = "> " + ServerData.LEAGUE_2_RANKPOINTS.ToString("n", numberFormatInfo);
                  }
                  else if (SAUser.league == 0)
                  {
                        leagueName.text = Localization.GetTranslationForWord(Localization.GetWord("LEAGUE_3"));
                        // The lowest league has no previous league, so that box is hidden.
                        previousLeague.SetActive(false);
                        nextLeagueName.text = Localization.GetTranslationForWord(Localization.GetWord("LEAGUE_2"));
                        nextLeagueScore.text = "> " + ServerData.LEAGUE_1_RANKPOINTS.ToString("n", numberFormatInfo);
                  }
            }
      }

      void Update()
      {
            // Mathf.Ceil(Time.time) changes once per elapsed second, so the timers update about
            // once a second rather than every frame.
            if (oldtime != Mathf.Ceil(Time.time))
            {
                  oldtime = Mathf.Ceil(Time.time);
                  // One weekly countdown, from now to the end of the week, is shared by the
                  // weekly, alliance, royal and league timers.
                  int from = Util.GetUTCUnixTimeSecsLikeInt();
                  int to = Util.EndOfTheWeek();

                  string hours = Words.GetEndingTimeHour(from, to);

                  if (weektimer != null)
                  {
                        weektimer.text = hours;
                  }

                  if (alliacetimer != null)
                  {
                        alliacetimer.text = hours;
                  }

                  // The royal and league timers are written only on objects that also have their
                  // tab buttons.
                  if (weekRoyalbtn != null && weekRoyaltimer != null)
                  {
                        weekRoyaltimer.text = hours;
                  }

                  if (leaguebtn != null && leaguetimer != null)
                  {
                        leaguetimer.text = hours;
                  }

                  if (TournamentBtn != null && TournamentTimer != null)
                  {
                        // A zero season end means no tournament season, shown as N/A. Otherwise
                        // the millisecond difference is turned into whole seconds; for example,
                        // 90,500 ms left gives 90 s.
                        if (ServerData.t_season_end != 0)
                        {
                              long curtime = Util.GetUTCUnixTimeMSecs();
                              int seconds = (int)((ServerData.t_season_end - curtime) / 1000);
                              TournamentTimer.text = Util.TimeToString(seconds);
                        }
                        else TournamentTimer.text = "N/A";
                  }

                  if (PlatoonTimer != null)
                  {
                        // The platoon timer follows the same rule, using p_season_end.
                        if (ServerData.p_season_end != 0)
                        {
                              long curtime = Util.GetUTCUnixTimeMSecs();
                              int seconds = (int)((ServerData.p_season_end - curtime) / 1000);
                              PlatoonTimer.text = Util.TimeToString(seconds);
                        }
                        else PlatoonTimer.text = "N/A";
                  }
            }
      }

      void OnDestroy()
      {
            // Removes both handlers under the same guard as in Start, so the destroyed component
            // is not called by later status events.
            if(joinMercBtn != null){
                SocketServerLink.Instance.OnMercStatusOk -= OnMercStatusOk;
                SocketServerLink.Instance.OnMercStatusOk -= ShowPopup;
            }          
      }
}
