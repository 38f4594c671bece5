/*
 * Turns server push events into menu dialogs and keeps the on-screen rating lists in step with
 * them. Start attaches a handler to each SocketServer event it uses, starts a one-shot reconnect
 * check, saves the current language, and only then asks the server to check rewards; OnDestroy
 * detaches handlers again. Most reward handlers follow one path: CreateBonusDialog clones the
 * prefab under the dialog camera, the handler fills in amounts and shows it, and the get button is
 * wired to BonusClick, which hides the dialog and asks the server for the new balance. Mercenary
 * events also reset and re-request the rating panels held in the serialized fields, but only
 * panels that already have rows.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The static daily-reward handlers need no instance; all other members rely on the serialized
/// fields and bonusDialogPrefab being assigned in the scene.
/// </summary>
public class Menu : MonoBehaviour
{
   /// <summary>
   /// Cloned by CreateBonusDialog for each bonus dialog; its root needs a BonusDialog component,
   /// since GetComponent is called on the clone's root.
   /// </summary>
   public GameObject bonusDialogPrefab;

   /// <summary>
   /// A rating panel counts as loaded when its scroll content container has at least one child;
   /// only loaded panels are reset and re-requested by the Get*Rating methods.
   /// </summary>
   public MenuRatingPersonal personalLeague = null;
   public MenuRatingPersonal personalWeek = null;
   public MenuRatingPersonal personalRoyal = null;

   /// <summary>
   /// Squad panels are touched only while SAUser.squad_id is nonzero.
   /// </summary>
   public MenuRatingPersonal squadWeek = null;
   public MenuRatingPersonal squadRoyal = null;

   /// <summary>
   /// mercMyMercs is refreshed by GetMyMercsRating and mercMyContracts by GetContractRating.
   /// </summary>
   public MenuRatingPersonal mercMyMercs = null;
   public MenuRatingPersonal mercMyContracts = null;

   void Awake()
   {
      // Awake runs before Start, so the 30 frames per second cap is set before any server handler
      // can open a dialog.
      Application.targetFrameRate = 30;
   }

   // Use this for initialization
   void Start()
   {
      // Handlers are attached before CheckRewards at the end of Start, so any reward events that
      // call leads to find them in place. OnMercContractInfo is routed to GetContractRating, which
      // refreshes a panel instead of showing a dialog.
      SocketServer.Instance.OnRatingReward += OnRatingReward;
      SocketServer.Instance.OnSquadReward += OnSquadReward;
      SocketServer.Instance.OnPlatoonReward += OnPlatoonReward;
      SocketServer.Instance.OnTournamentReward += OnTournamentReward;
      SocketServer.Instance.OnAllianceReward += OnAllianceReward;
      SocketServer.Instance.OnTerritoriesReward += OnTerritoriesReward;
      SocketServer.Instance.OnSpecialReward += OnSpecialReward;
      SocketServer.Instance.OnWarBidReturned += OnWarBidReturned;
      SocketServer.Instance.OnServerRestart += OnServerRestart;
      SocketServer.Instance.OnChangeLeague += OnChangeLeague;
      SocketServer.Instance.OnSquadChangeLeague += OnSquadChangeLeague;
      SocketServer.Instance.OnGiftRewardDollars += OnGiftRewardDollars;
      SocketServer.Instance.OnGiftRewardCrystals += OnGiftRewardCrystals;
      SocketServer.Instance.OnCommanderPromotion += OnCommanderPromotion;
      SocketServer.Instance.OnVIPPromotion += OnVIPPromotion;
      SocketServer.Instance.OnDailyReward += OnDailyReward;
      SocketServer.Instance.OnMercHireError += OnMercHireError;
      SocketServer.Instance.OnMercHireOk += OnMercHireOk;
      SocketServer.Instance.OnMercReward += OnMercReward;
      SocketServer.Instance.OnMercEmployerReward += OnMercEmployerReward;
      SocketServer.Instance.OnMercEmployerRefund += OnMercEmployerRefund;
      SocketServer.Instance.OnMercContractInfo += GetContractRating;
      SocketServer.Instance.OnSkuItemReceived += OnSkuItemReceived;
      SocketServer.Instance.OnError += OnError;
      // Started once per menu start; the coroutine itself does not loop.
      StartCoroutine(CheckConnection());

      // Writes the active language under the language_str key every time the menu starts.
      PlayerPrefs.SetString("language_str", Localization.GetCurrentLanguage());

      SocketServer.Instance.CheckRewards();
   }

   void GetContractRating()
   {
      // For non-mercenary accounts this handler does nothing.
      if (!ServerData.IsMercenary()) return;

      // An empty panel has never been loaded, so it is left alone; a loaded panel is cleared with
      // Reset before the new request is sent.
      if (mercMyContracts.scroll.contentContainer.transform.childCount != 0) {
         mercMyContracts.Reset();

         SocketServer.Instance.MercGetContracts();
      }
   }

   void GetMyMercsRating()
   {
      if (mercMyMercs.scroll.contentContainer.transform.childCount != 0) {
         mercMyMercs.Reset();

         SocketServer.Instance.MercGetMercs();
      }
   }

   void GetPersonalRatings()
   {
      // The league panel always uses the Royale2 rating. The second cup counter then chooses one
      // more list: zero refreshes the Personal week panel, nonzero the Royale panel, so at most
      // two of the three personal panels change per call.
      if (personalLeague.scroll.contentContainer.transform.childCount != 0) {
         personalLeague.Reset();
         SocketServer.Instance.GetRatings(SARating.Royale2);
      }
      if (SAUser.cups[1] == 0 && personalWeek.scroll.contentContainer.transform.childCount != 0) {
         personalWeek.Reset();
         SocketServer.Instance.GetRatings(SARating.Personal);
      }
      if (SAUser.cups[1] != 0 && personalRoyal.scroll.contentContainer.transform.childCount != 0) {
         personalRoyal.Reset();
         SocketServer.Instance.GetRatings(SARating.Royale);
      }
   }

   void GetSquadRatings()
   {
      // Without a squad (squad_id 0) neither squad panel is touched, even if it still has rows.
      if (SAUser.squad_id != 0 && squadWeek.scroll.contentContainer.transform.childCount != 0) {
         squadWeek.Reset();
         SocketServer.Instance.SquadGetRatings(SARating.Squad);
      }
      if (SAUser.squad_id != 0 && squadRoyal.scroll.contentContainer.transform.childCount != 0) {
         squadRoyal.Reset();
         SocketServer.Instance.SquadGetRatings(SARating.SquadRoyale);
      }
   }


   IEnumerator CheckConnection()
   {
      // Waits 10 seconds after Start and checks once; a connection lost later is not caught here.
      yield return new WaitForSeconds(10);

      if (!SocketServer.smartFox.IsConnected) {
         // Reconnection is handed to whichever ConnectionControl is found in the scene.
         ConnectionControl cc = FindObjectOfType(typeof(ConnectionControl)) as ConnectionControl;
         cc.SocketConnect();
      }
   }

   void OnRatingReward(Money.MoneyTypes moneytype, int value)
   {
      // Shared reward pattern: build the dialog, set amount, show it, then hook the buttons. The
      // share button gets a FacebookRankUpShare component added at runtime, while OnFacebookClick
      // itself only plays a sound.
      BonusDialog dialog = CreateBonusDialog(Localization.GetTranslationForWordIndex("RATING_REWARD_HEADER"), Localization.GetTranslationForWordIndex("RATING_REWARD_TEXT"), Localization.GetTranslationForWordIndex("GET_BTN"), Localization.GetTranslationForWordIndex("FACEBOOK_SHARE"));
      dialog.SetBonusValue(moneytype, value);
      dialog.Show();

      dialog.getButton.OnClickUIItem += BonusClick;

      dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
      dialog.facebookButton.OnClickUIItem += OnFacebookClick;
   }

   void OnSquadReward(Money.MoneyTypes moneytype, int value)
   {
      BonusDialog dialog = CreateBonusDialog(Localization.GetTranslationForWordIndex("SQUAD_REWARD_HEADER"), Localization.GetTranslationForWordIndex("SQUAD_REWARD_TEXT"), Localization.GetTranslationForWordIndex("GET_BTN"), Localization.GetTranslationForWordIndex("FACEBOOK_SHARE"));
      dialog.SetBonusValue(moneytype, value);
      dialog.Show();

      dialog.getButton.OnClickUIItem += BonusClick;

      dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
      dialog.facebookButton.OnClickUIItem += OnFacebookClick;
   }

   void OnPlatoonReward(Money.MoneyTypes moneytype, int value)
   {
      BonusDialog dialog = CreateBonusDialog(Localization.GetTranslationForWordIndex("PLATOON_REWARD_HEADER"), Localization.GetTranslationForWordIndex("PLATOON_REWARD_TEXT"), Localization.GetTranslationForWordIndex("GET_BTN"), Localization.GetTranslationForWordIndex("FACEBOOK_SHARE"));
      dialog.SetBonusValue(moneytype, value);
      dialog.Show();

      dialog.getButton.OnClickUIItem += BonusClick;

      dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
      dialog.facebookButton.OnClickUIItem += OnFacebookClick;
   }

   void OnTournamentReward(Money.MoneyTypes moneytype, int value)
   {
      BonusDialog dialog = CreateBonusDialog(Localization.GetTranslationForWordIndex("TOURNAMENT_REWARD_HEADER"), Localization.GetTranslationForWordIndex("TOURNAMENT_REWARD_TEXT"), Localization.GetTranslationForWordIndex("GET_BTN"), Localization.GetTranslationForWordIndex("FACEBOOK_SHARE"));
      dialog.SetBonusValue(moneytype, value);
      dialog.Show();

      dialog.getButton.OnClickUIItem += BonusClick;

      dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
      dialog.facebookButton.OnClickUIItem += OnFacebookClick;
   }

   void OnAllianceReward(Money.MoneyTypes moneytype, int value)
   {
      BonusDialog dialog = CreateBonusDialog(Localization.GetTranslationForWordIndex("ALLIANCE_REWARD_HEADER"), Localization.GetTranslationForWordIndex("ALLIANCE_REWARD_TEXT"), Localization.GetTranslationForWordIndex("GET_BTN"), Localization.GetTranslationForWordIndex("FACEBOOK_SHARE"));
      dialog.SetBonusValue(moneytype, value);
      dialog.Show();

      dialog.getButton.OnClickUIItem += BonusClick;

      dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
      dialog.facebookButton.OnClickUIItem += OnFacebookClick;
   }

   void OnTerritoriesReward(Money.MoneyTypes moneytype, int value)
   {
      // A zero territories reward opens no dialog; the other reward handlers show theirs whatever
      // the value.
      if (value == 0) return;

      BonusDialog dialog = CreateBonusDialog(Localization.GetTranslationForWordIndex("TERRITORIES_REWARD_HEADER"), Localization.GetTranslationForWordIndex("TERRITORIES_REWARD_TEXT"), Localization.GetTranslationForWordIndex("GET_BTN"), Localization.GetTranslationForWordIndex("FACEBOOK_SHARE"));
      dialog.SetBonusValue(moneytype, value);
      dialog.Show();

      dialog.getButton.OnClickUIItem += BonusClick;

      dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
      dialog.facebookButton.OnClickUIItem += OnFacebookClick;
   }

   void OnGiftRewardDollars(int moneytype, int value, string from)
   {
      // The moneytype argument is not read; the dialog always shows dollars, and the sender name
      // is appended directly after the translated gift text with no separator.
      BonusDialog dialog = CreateBonusDialog(Localization.GetTranslationForWordIndex("RATING_REWARD_HEADER"), Localization.GetTranslationForWordIndex("GIFT_REWARD_TEXT") + from, Localization.GetTranslationForWordIndex("GET_BTN"), Localization.GetTranslationForWordIndex("FACEBOOK_SHARE"));
      dialog.SetBonusValue(Money.MoneyTypes.Dollars, value);
      dialog.Show();

      dialog.getButton.OnClickUIItem += BonusClick;

      dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
      dialog.facebookButton.OnClickUIItem += OnFacebookClick;
   }

   void OnGiftRewardCrystals(int moneytype, int value, string from)
   {
      // Same as the dollars gift, but the amount is always shown as crystals.
      BonusDialog dialog = CreateBonusDialog(Localization.GetTranslationForWordIndex("RATING_REWARD_HEADER"), Localization.GetTranslationForWordIndex("GIFT_REWARD_TEXT") + from, Localization.GetTranslationForWordIndex("GET_BTN"), Localization.GetTranslationForWordIndex("FACEBOOK_SHARE"));
      dialog.SetBonusValue(Money.MoneyTypes.Crystals, value);
      dialog.Show();

      dialog.getButton.OnClickUIItem += BonusClick;

      dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
      dialog.facebookButton.OnClickUIItem += OnFacebookClick;
   }

   void OnMercHireError(int code)
   {
      MessageGirl02Dialog message = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
      message.SetHeader(Localization.GetTranslationForWordIndex("MERC_HIRE_ERROR_HEADER"));
      // Code 1 gets its own message; any other code, including 0, falls back to the generic hire
      // error text.
      switch (code) {
         case 1: message.SetMessage(Localization.GetTranslationForWordIndex("MERC_HIRE_ERROR_2_TEXT"));
            break;
         default: message.SetMessage(Localization.GetTranslationForWordIndex("MERC_HIRE_ERROR_TEXT"));
            break;
      }
      message.Show();

      // The static list is replaced by a new empty list rather than cleared, so any other holder
      // of the old list reference keeps its contents.
      if (MercContractBtnControl.my_active_mercs.Count != 0)
         MercContractBtnControl.my_active_mercs = new List<int>();
   }

   void OnMercHireOk(Contract contract)
   {
      MessageGirl02Dialog message = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
      message.SetHeader(Localization.GetTranslationForWordIndex("MERC_HIRE_OK_HEADER"));
      message.SetMessage(Localization.GetTranslationForWordIndex("MERC_HIRE_OK_TEXT"));
      message.Show();

      Sounds.gameMenu.PlaySound("waste_gems");

      // The mercs panel is reloaded only when the callback carries no contract; with a contract
      // object nothing is refreshed here.
      if (contract == null) {
         GetMyMercsRating();
      }
   }

   void OnMercReward(Money.MoneyTypes moneytype, int value)
   {
      BonusDialog dialog = CreateBonusDialog(Localization.GetTranslationForWordIndex("MERC_REWARD_HEADER"), Localization.GetTranslationForWordIndex("MERC_REWARD_TEXT"), Localization.GetTranslationForWordIndex("GET_BTN"), Localization.GetTranslationForWordIndex("FACEBOOK_SHARE"));
      dialog.SetBonusValue(moneytype, value);
      dialog.Show();

      dialog.getButton.OnClickUIItem += BonusClick;

      dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
      dialog.facebookButton.OnClickUIItem += OnFacebookClick;
   }

   /// <summary>
   /// Unlike the money handlers, this shows a plain message and then refreshes the mercs, personal
   /// and squad panels, each only if loaded and its own conditions hold.
   /// </summary>
   void OnMercEmployerReward()
   {
      MessageGirl02Dialog message = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
      message.SetHeader(Localization.GetTranslationForWordIndex("MERC_EMPLOYER_REWARD_HEADER"));
      message.SetMessage(Localization.GetTranslationForWordIndex("MERC_EMPLOYER_REWARD_TEXT"));
      message.Show();

      // Active mercenaries are reset before the panels are re-requested.
      if (MercContractBtnControl.my_active_mercs.Count != 0)
         MercContractBtnControl.my_active_mercs = new List<int>();

      GetMyMercsRating();

      GetPersonalRatings();
      GetSquadRatings();
   }

   void OnMercEmployerRefund(Money.MoneyTypes moneytype, int value)
   {
      BonusDialog dialog = CreateBonusDialog(Localization.GetTranslationForWordIndex("MERC_EMPLOYER_REFUND_HEADER"), Localization.GetTranslationForWordIndex("MERC_EMPLOYER_REFUND_TEXT"), Localization.GetTranslationForWordIndex("GET_BTN"), Localization.GetTranslationForWordIndex("FACEBOOK_SHARE"));
      dialog.SetBonusValue(moneytype, value);
      dialog.Show();

      dialog.getButton.OnClickUIItem += BonusClick;

      dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
      dialog.facebookButton.OnClickUIItem += OnFacebookClick;
   }

   void OnChangeLeague(int league)
   {
      MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
      dialog.SetHeader(Localization.GetTranslationForWordIndex("CHANGE_LEAGUE_DIALOG_HEADER"));
      // The league number is appended to the key, e.g. league 3 reads CHANGE_LEAGUE_DIALOG_TEXT_3;
      // the header key is fixed.
      dialog.SetMessage(Localization.GetTranslationForWordIndex("CHANGE_LEAGUE_DIALOG_TEXT_" + league));
      dialog.Show();
   }

   void OnSquadChangeLeague(int league)
   {
      MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
      // Unlike OnChangeLeague, both the header key and the text key carry the league number.
      dialog.SetHeader(Localization.GetTranslationForWordIndex("CHANGE_SQUAD_LEAGUE_DIALOG_HEADER_" + league));
      dialog.SetMessage(Localization.GetTranslationForWordIndex("CHANGE_SQUAD_LEAGUE_DIALOG_TEXT_" + league));
      dialog.Show();
   }

   void OnServerRestart(int t, int type)
   {
      MessageGirl02Dialog message = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
      message.SetHeader(Localization.GetTranslationForWordIndex("SERVER_MAINTENANCE_HEADER"));
      // type 0 uses the general wording, 1 the daily and 2 the weekly; t sits between the two
      // phrases, e.g. t = 15 gives the starts-in phrase, a space, 15, a space, then the minutes
      // word. Any other type shows the dialog with only the header set here.
      switch (type) {
         case 0: message.SetMessage(Localization.GetTranslationForWordIndex("SERVER_MAINTENANCE_STARTS_IN") + " " + t + " " + Localization.GetTranslationForWordIndex("SERVER_MAINTENANCE_MINUTES"));
            break;
         case 1: message.SetMessage(Localization.GetTranslationForWordIndex("SERVER_DAILY_MAINTENANCE_STARTS_IN") + " " + t + " " + Localization.GetTranslationForWordIndex("SERVER_DAILY_MAINTENANCE_MINUTES"));
            break;
         case 2: message.SetMessage(Localization.GetTranslationForWordIndex("SERVER_WEEKLY_MAINTENANCE_STARTS_IN") + " " + t + " " + Localization.GetTranslationForWordIndex("SERVER_WEEKLY_MAINTENANCE_MINUTES"));
            break;
      }
      message.Show();
   }

   void OnSpecialReward(Money.MoneyTypes moneytype, long value)
   {
      string specialreward = "";
      // Store checks run in the order Amazon, Google, iOS, so the first match decides the key;
      // otherwise the generic text key is used.
      if (NativePlugin.IsAmazon()) {
         specialreward = "SPECIAL_REWARD_TEXT_AMAZON";
      } else if (NativePlugin.IsGoogle()) {
         specialreward = "SPECIAL_REWARD_TEXT_GOOGLE_PLAY";
      } else if (NativePlugin.IsIOS()) {
         specialreward = "SPECIAL_REWARD_TEXT_APP_STORE";
      } else {
         specialreward = "SPECIAL_REWARD_TEXT";
      }

      BonusDialog dialog = CreateBonusDialog(Localization.GetTranslationForWordIndex("SPECIAL_REWARD_HEADER"), Localization.GetTranslationForWordIndex(specialreward), Localization.GetTranslationForWordIndex("GET_BTN"), Localization.GetTranslationForWordIndex("FACEBOOK_SHARE"));
      if (moneytype == Money.MoneyTypes.Boosters) {
         // Booster rewards pack three counts into one long, six decimal digits each from the low
         // end: value 3000002000001 gives 3000002000001 % 1000000 = 1, then 3000002 % 1000000 = 2,
         // then 3000002000001 / 1000000000000 = 3.
         dialog.SetBoosterValue((int)(value % 1000000), (int)((value / 1000000) % 1000000), (int)(value / 1000000000000));
      } else {
         // Every other money type is passed on as an int.
         dialog.SetBonusValue(moneytype, (int)value);
      }
      dialog.Show();

      dialog.getButton.OnClickUIItem += BonusClick;

      dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
      dialog.facebookButton.OnClickUIItem += OnFacebookClick;
   }

   void OnWarBidReturned(Money.MoneyTypes moneytype, int value)
   {
      BonusDialog dialog = CreateBonusDialog(Localization.GetTranslationForWordIndex("WAR_BID_RETURNED_HEADER"), Localization.GetTranslationForWordIndex("WAR_BID_RETURNED_TEXT"), Localization.GetTranslationForWordIndex("GET_BTN"), Localization.GetTranslationForWordIndex("FACEBOOK_SHARE"));
      dialog.SetBonusValue(moneytype, value);
      dialog.Show();

      dialog.getButton.OnClickUIItem += BonusClick;

      dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
      dialog.facebookButton.OnClickUIItem += OnFacebookClick;
   }

   void OnCommanderPromotion()
   {
      MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
      dialog.SetHeader(Localization.GetTranslationForWordIndex("COMMANDER_PROMOTION_HEADER"));
      dialog.SetMessage(Localization.GetTranslationForWordIndex("COMMANDER_PROMOTION_TEXT"));
      dialog.Show();
   }

   void OnVIPPromotion()
   {
      MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
      dialog.SetHeader(Localization.GetTranslationForWordIndex("VIP_PROMOTION_HEADER"));
      dialog.SetMessage(Localization.GetTranslationForWordIndex("VIP_PROMOTION_TEXT") + " " + SAUser.vip_status);
      dialog.Show();
   }

   public static void OnDailyReward(int event_type, int day)
   {
      Debug.Log("OnDailyReward");
      // Find returns null when no entry matches both day and event type; then only a log line is
      // written and no dialog opens. The dialog receives every reward of that day plus a one-item
      // list with the matched reward.
      DailyReward dailyReward = ServerData.daily_rewards.Find(a => a.day == day && a.event_type == event_type);
      if (dailyReward == null) {
         Debug.Log("Daily reward not found: " + event_type + " day: " + day);
         return;
      }
      DailyRewardDialog rewardDialog = DialogCamera.Instance.CreateDailog<DailyRewardDialog>();
      rewardDialog.setRewards(ServerData.daily_rewards.FindAll(a => a.day == day), new List<DailyReward>() { dailyReward });
      rewardDialog.Show();
   }

   public static void OnDailyRewards(List<DailyReward> rewards)
   {
      Debug.Log("OnDailyRewards");
      List<DailyReward> validRewards = new List<DailyReward>();
      foreach (DailyReward reward in rewards) {
         int event_type = reward.event_type;
         int day = reward.day;
         // Each server entry must match a local daily reward on both day and event type.
         DailyReward dailyReward = ServerData.daily_rewards.Find(a => a.day == day && a.event_type == event_type);
         if (dailyReward == null) {
            Debug.Log("Daily reward not found: " + event_type + " day: " + day);
            // This return leaves the whole method, so one unmatched entry means no dialog at all,
            // even for entries already matched.
            return;
         }
         validRewards.Add(dailyReward);
      }

      // An empty input list shows nothing. The day used for the full list comes from the first
      // valid reward only.
      if (validRewards.Count > 0) {
         DailyRewardDialog rewardDialog = DialogCamera.Instance.CreateDailog<DailyRewardDialog>();
         rewardDialog.setRewards(ServerData.daily_rewards.FindAll(a => a.day == validRewards[0].day), validRewards);
         rewardDialog.Show();
      }
   }

   public static void OnDailyRewards()
   {
      Debug.Log("OnDailyRewards");
      DailyRewardDialog rewardDialog = DialogCamera.Instance.CreateDailog<DailyRewardDialog>();
      // Variant without server data: lists the rewards of SAUser.ret_day and passes an empty
      // second list.
      rewardDialog.setRewards(ServerData.daily_rewards.FindAll(a => a.day == SAUser.ret_day), new List<DailyReward>());
      rewardDialog.Show();
   }

   void BonusClick(tk2dUIItem item)
   {
      // The clicked button lies inside the dialog's hierarchy, so the dialog is found by walking
      // up from it; this is why one handler serves every bonus dialog.
      BonusDialog dialog = item.transform.GetComponentInParent<BonusDialog>();
      dialog.Hide();

      // The balance is fetched again from the server after the dialog closes.
      SocketServer.Instance.CheckMoney();
      Sounds.menu.PlaySound("get_gems");
   }

   void OnFacebookClick(tk2dUIItem item)
   {
      Sounds.gameMenu.PlaySound("share");
   }

   BonusDialog CreateBonusDialog(string header, string subheader, string getbuttonText, string facebookButtonText)
   {
      GameObject go = Instantiate(bonusDialogPrefab) as GameObject;
      // The clone is parented under the centerPosition of the DialogCamera found by tag and set to
      // local zero, so every bonus dialog opens at the same spot.
      go.transform.parent = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>().centerPosition;
      go.transform.localPosition = Vector3.zero;

      BonusDialog dialog = go.GetComponent<BonusDialog>();
      dialog.SetHeader(header);
      dialog.SetSubHeader(subheader);
      dialog.SetGetButtonText(getbuttonText);
      dialog.SetFacebookButtonText(facebookButtonText);

      return dialog;
   }

   void OnSkuItemReceived(int id, int dollars, int crystals, int avatar, int flag, Sfs2X.Entities.Data.ISFSObject response)
   {
      // Find returns null if no SKU has this id; sku is read only when both dollars and crystals
      // are zero.
      SASkuData sku = Skus.GetSkuData().Find(sd => sd.id == id);
      BonusDialog dialog = CreateBonusDialog(Localization.GetTranslationForWordIndex("INAPP_RECEIVED_HEADER"), string.Empty, Localization.GetTranslationForWordIndex("TAKE_BTN"), Localization.GetTranslationForWordIndex("FACEBOOK_SHARE"));

      dialog.SetBonusValueNoZero(BonusDialog.BonusValueType.Dollars, dollars);
      dialog.SetBonusValueNoZero(BonusDialog.BonusValueType.Crystals, crystals);

      // Item contents come from the SKU only when the event carried no money.
      if (dollars == 0 && crystals == 0) {
         if (sku.type == SASkuData.Type.BOOSTER) {
            // item_type picks which of the three booster slots receives the amount, e.g. item_type
            // 1 with amount 5 gives 0, 5, 0; BOOSTERS below puts the amount in all three.
            dialog.SetBoosterValue((sku.item_type == 0 ? sku.amount : 0),
                                   (sku.item_type == 1 ? sku.amount : 0),
                                   (sku.item_type == 2 ? sku.amount : 0));
         }
         if (sku.type == SASkuData.Type.BOOSTERS)
            dialog.SetBoosterValue(sku.amount, sku.amount, sku.amount);
         if (sku.type == SASkuData.Type.DOLLARS)
            dialog.SetBonusValueNoZero(BonusDialog.BonusValueType.Dollars, sku.amount);
         if (sku.type == SASkuData.Type.CRYSTALS)
            dialog.SetBonusValueNoZero(BonusDialog.BonusValueType.Crystals, sku.amount);
         if (sku.type == SASkuData.Type.AVATAR)
            dialog.SetAvatar(sku.item_type);
         if (sku.type == SASkuData.Type.WCAMO)
            dialog.SetTuning(Tunings.TuningGroups.WeaponCamo, sku.item_type, sku.amount);
         if (sku.type == SASkuData.Type.HCAMO)
            dialog.SetTuning(Tunings.TuningGroups.HelmetCamo, sku.item_type, sku.amount);
         if (sku.type == SASkuData.Type.AERO)
            dialog.SetTuning(Tunings.TuningGroups.HelmetAero, sku.item_type, sku.amount);
         if (sku.type == SASkuData.Type.HANDLING)
            dialog.SetTuning(Tunings.TuningGroups.WeaponHandling, sku.item_type, sku.amount);
         if (sku.type == SASkuData.Type.RIFLE)
            dialog.SetWeapon(sku.item_type);
         if (sku.type == SASkuData.Type.HELMET)
            dialog.SetHelmet(sku.item_type);
         // Pack SKUs take the concrete avatar or flag from the event arguments instead of the
         // SKU's item_type.
         if (sku.type == SASkuData.Type.AVATARPACK)
            dialog.SetAvatar(avatar);
         if (sku.type == SASkuData.Type.CUP)
            dialog.SetCup(sku.item_type, sku.amount);
         if (sku.type == SASkuData.Type.FLAG)
            dialog.SetFlag(sku.item_type);
         if (sku.type == SASkuData.Type.FLAGPACK)
            dialog.SetFlag(flag);
         if (sku.type == SASkuData.Type.SMARTRIFLE)
            dialog.SetSmartWeapon(sku.item_type);
         if (sku.type == SASkuData.Type.SMARTHELMET)
            dialog.SetSmartHelmet(sku.item_type);
      }

      // A positive sender_id marks the item as a gift, and the sender's avatar, flag, squad name
      // and name are added to the dialog.
      if (response != null && response.GetInt("sender_id") > 0) {
         dialog.SetGift(response.GetInt("sender_avatar"), response.GetInt("sender_flag"), response.GetUtfString("sender_squad_name"), response.GetUtfString("sender_name"));
      }

      dialog.Show();
      dialog.getButton.OnClickUIItem += BonusClick;

      dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
      dialog.facebookButton.OnClickUIItem += OnFacebookClick;
   }

   /// <summary>
   /// Each handler removed here stops calling into this component once it is destroyed.
   /// </summary>
   void OnDestroy()
   {
      SocketServer.Instance.OnPlatoonReward -= OnPlatoonReward;
      SocketServer.Instance.OnSquadReward -= OnSquadReward;
      SocketServer.Instance.OnTournamentReward -= OnTournamentReward;
      SocketServer.Instance.OnAllianceReward -= OnAllianceReward;
      SocketServer.Instance.OnRatingReward -= OnRatingReward;
      SocketServer.Instance.OnSpecialReward -= OnSpecialReward;
      SocketServer.Instance.OnWarBidReturned -= OnWarBidReturned;
      SocketServer.Instance.OnChangeLeague -= OnChangeLeague;
      SocketServer.Instance.OnSquadChangeLeague -= OnSquadChangeLeague;
      SocketServer.Instance.OnGiftRewardDollars -= OnGiftRewardDollars;
      SocketServer.Instance.OnGiftRewardCrystals -= OnGiftRewardCrystals;
      SocketServer.Instance.OnServerRestart -= OnServerRestart;
      SocketServer.Instance.OnCommanderPromotion -= OnCommanderPromotion;
      SocketServer.Instance.OnVIPPromotion -= OnVIPPromotion;
      SocketServer.Instance.OnDailyReward -= OnDailyReward;
      SocketServer.Instance.OnMercHireError -= OnMercHireError;
      SocketServer.Instance.OnMercHireOk -= OnMercHireOk;
      SocketServer.Instance.OnMercReward -= OnMercReward;
      SocketServer.Instance.OnMercEmployerReward -= OnMercEmployerReward;
      SocketServer.Instance.OnMercEmployerRefund -= OnMercEmployerRefund;
      SocketServer.Instance.OnMercContractInfo -= GetContractRating;
      SocketServer.Instance.OnSkuItemReceived -= OnSkuItemReceived;
      SocketServer.Instance.OnError -= OnError;
      StopCoroutine("CheckConnection");
   }

   public void GoToSquadMenu()
   {
      // Started by its string name, so it can also be stopped by that name.
      StartCoroutine("GoToSquadMenuC");
   }

   IEnumerator GoToSquadMenuC()
   {
      // After the short delay the static MenuSquad fields are assigned to the player's squad and
      // the squad section, and only then is ShowMenu called.
      yield return new WaitForSeconds(0.1f);

      MenuSquad.squadID = SAUser.squad_id;
      MenuSquad.currentSection = MenuSquad.Sections.squad;
      MenuNavigateRequest.ShowMenu("SquadMenu");
   }

   public void GoToMapMenu()
   {
      StartCoroutine("GoToMapMenuC");
   }

   IEnumerator GoToMapMenuC()
   {
      // Waits half a second before asking for the map select menu.
      yield return new WaitForSeconds(0.5f);

      MenuNavigateRequest.ShowMenu("MapSelectMenu");
   }

   void OnError(string text, int code)
   {
      // Duplicate platoon name errors are dropped without any dialog.
      if (text == "ERROR_PLATOON_DUPLICATE_NAME")
         return;

      MessageGirl02Dialog message = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
      message.SetHeader(Localization.GetTranslationForWordIndex("ERROR_HEADER"));
      // The error text itself is used as the localization key; high priority and animation are set
      // before Show.
      message.SetMessage(Localization.GetTranslationForWordIndex(text));
      message.priority = DialogBasic.priorityHigh;
      message.animation = true;
      message.Show();
   }
}
