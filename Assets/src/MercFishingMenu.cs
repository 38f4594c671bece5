/*
 * Employer screen for hiring mercenaries. Four league checkboxes build a bit mask, a scrollbar
 * picks an extra rank difference, and an optional squad-cup toggle raises the price. Each frame,
 * Update rewrites the cheapest and dearest cost label. It enables the hire button only when the
 * fishing timer allows, a league is chosen, the contract limit isn't reached and no request is
 * pending. OnEnable starts a fishing session and listens for free-merc counts and hire replies,
 * OnDisable ends it, and OnHire checks crystals before sending one request.
 */
using System;    
using UnityEngine;    
    
using System.Globalization;    
    
public class MercFishingMenu : MonoBehaviour {    
    public tk2dTextMesh[] mercs_league;    
    public tk2dTextMesh[] free_mercs;    
    public LocalizationTextMeshWithArgs my_merc_count_args;    
    public CheckBox league1, league2, league3, league4;    
    /// <summary>
    /// Bit i set means checkbox i+1 is chosen; leagues one to four use bits 1, 2, 4 and 8.
    /// </summary>
    int league_mask;    
    int title_diff;    
    public tk2dTextMesh title_diff_text;    
    public tk2dTextMesh max_cost;    
    public tk2dUIScrollbar bar;    
    public tk2dUIToggleButton cupOptionTrigger;    
    public MercFishingTimer timer;    
    public tk2dUIItem hireButton;    
    /// <summary>
    /// Set while a hire request awaits a reply; either server reply clears it.
    /// </summary>
    bool lockButton;    
    int title_diff_max;    
    void Start() {    
        SocketServerLink.Instance.MercGetMercs();    
        cupOptionTrigger.OnToggle += OnToggle;    
        league_mask = 0;    
  
        // A league can be ticked only while more than its min_time hours remain before the week
        // ends; otherwise the box is reset and an alert is shown.
        league1.OnChange = (val) => {    
            if (isLeagueAccepted(0)) {    
                league_mask = (val ? league_mask | 1 : league_mask & ~1);    
            } else {    
                league1.SetCheck(false);    
                LeagueAcceptedAlert();    
            }    
        };    
  
        league2.OnChange = (val) => {    
            if (isLeagueAccepted(1)) {    
                league_mask = (val ? league_mask | 2 : league_mask & ~2);    
            } else {    
                league2.SetCheck(false);    
                LeagueAcceptedAlert();    
            }    
        };    
 
        league3.OnChange = (val) => {    
            if (isLeagueAccepted(2)) {    
                league_mask = (val ? league_mask | 4 : league_mask & ~4);    
            } else {    
                league3.SetCheck(false);    
                LeagueAcceptedAlert();    
            }    
        };    
  
        league4.OnChange = (val) => {    
            if (isLeagueAccepted(3)) {    
                league_mask = (val ? league_mask | 8 : league_mask & ~8);    
            } else {    
                league4.SetCheck(false);    
                LeagueAcceptedAlert();    
            }    
        };    
 
        int unow = Util.GetUTCUnixTimeSecsLikeInt();    
        int fin = Util.EndOfTheWeek();    
        int s = fin - unow; // sec left    
        CheckBox[] leagues = { league1, league2, league3, league4 };    
        // Preselects the first league whose min_time still fits before the week ends, calling
        // OnChange directly so its bit is set; the loop stops at the shortest of the three arrays.
        for(int i = 0, l = mercs_league.Length; (i < ServerData.merc_leagues.Length) && (i < l) && (i < leagues.Length); i++) {    
            MercLeague league = ServerData.merc_leagues[i];    
            if(s > league.min_time * 60 * 60) {    
                leagues[i].SetCheck(true);    
                leagues[i].OnChange(true);    
                break;    
            }    
        }    
  
        bar.OnScroll += delegate(tk2dUIScrollbar obj) {    
            // The scrollbar value from 0 to 1 maps to a whole rank difference: with title_diff_max
            // 5, a value of 0.5 gives 2.
            title_diff = (int)(obj.Value * title_diff_max);    
            title_diff_text.text = title_diff.ToString();    
        };    
  
        bar.Value = 0;    
    }    
  
    void LeagueAcceptedAlert() {    
        MessageGirl02Dialog msgdlg = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();    
        msgdlg.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("MERC_HIRE_ERROR_HEADER")));    
        msgdlg.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("MERC_HIRE_TIMEOUT_MESSAGE")));    
        msgdlg.Show();    
    }    
 
    /// <summary>
    /// The same remaining-time test as the preselection, indexing merc_leagues directly.
    /// </summary>
    bool isLeagueAccepted(int league) {    
        int unow = Util.GetUTCUnixTimeSecsLikeInt();    
        int fin = Util.EndOfTheWeek();    
        int s = fin - unow; // sec left    
        MercLeague league_data = ServerData.merc_leagues[league];    
        return s > league_data.min_time * 60 * 60;    
    }    
 
    void OnToggle(tk2dUIToggleButton obj) {    
    }    
 
    public bool getEnabled() {    
        return hireButton.GetComponent<Collider>().enabled;    
    }    
 
    public void setEnabled(bool enabled) {    
        hireButton.GetComponent<Collider>().enabled = enabled;    
        hireButton.GetComponent<GrayButton>().grayed = enabled;    
        // Glow runs at speed 15 while the button is enabled and stops at 0 otherwise.
        hireButton.GetComponent<MenuButtonGlowAnimate>().speed = enabled ? 15 : 0;    
    }    
 
    /// <summary>
    /// The league's base cost is raised by a percentage: MERC_SQUAD_CUP when the cup toggle is on,
    /// plus MERC_RANK_DIFF per rank step. With base 200, cup 20 and rank diff 5 over 2 steps, that
    /// is 200 * 130 / 100 = 260, and integer division truncates.
    /// </summary>
    int LeagueCost(int league, int title_diff) {    
        int cost = 0;    
        if(cupOptionTrigger.IsOn) cost += ServerData.MERC_SQUAD_CUP;    
        cost += ServerData.MERC_RANK_DIFF * title_diff;    
        int rcost = ServerData.merc_leagues[league].cost;    
        int total_cost = rcost * (100 + cost) / 100;    
        return total_cost;    
    }    
 
    string CostToString(int total_cost) {    
        NumberFormatInfo numberFormatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();    
        numberFormatInfo.NumberGroupSeparator = " ";    
        numberFormatInfo.NumberDecimalDigits = 0;    
        return total_cost.ToString("n", numberFormatInfo);    
    }    
 
    void Update() {    
        // league is the highest set bit, so mask 6 gives log2 of about 2.58, truncated to 2.
        // min_league counts zero bits from bit 0 and stops at 1 for mask 6. An empty mask leaves
        // both at 0.
        int league = league_mask > 0 ? (int)Mathf.Log((float)league_mask, 2f) : 0;    
        int min_league = 0;    
        for(; (league_mask > 0) && ((league_mask & (1 << min_league)) == 0) && (league >= min_league); min_league++);    
 
        int total_cost = LeagueCost(league, title_diff);    
        // Shows the cheapest selected league without extras against the highest selected league
        // with every extra.
        max_cost.text = CostToString(LeagueCost(min_league, 0)) + "/" + CostToString(total_cost);    
 
        if (timer.timeToFish) {    
            // The enabled state is changed only when it differs from the wanted one.
            bool disabled = (Contracts.CountActive() >= ServerData.MAX_CONTRACTS_PER_EMPLOYER) || league_mask == 0 || lockButton;    
            if (!getEnabled() && !disabled) {    
                setEnabled(true);    
            } else if (getEnabled() && disabled) {    
                setEnabled(false);    
            }    
        } else if(getEnabled()) {    
            setEnabled(false);    
        }    
        my_merc_count_args.args = new object[] { Contracts.CountActive(), ServerData.MAX_CONTRACTS_PER_EMPLOYER };    
    }    
 
    void OnHire() {    
        int league = league_mask > 0 ? (int)Mathf.Log((float)league_mask, 2f) : 0;    
        int total_cost = LeagueCost(league, title_diff);    
        // If Money.Cry is below the price of the highest selected league, the not-enough-crystals
        // screen is shown and nothing is sent.
        if(Money.Cry < total_cost) {    
            MenuNotEnoughMoney.Instance.NotEnoughCrystals();    
            return;    
        }    
        if(!SAUser.is_employer) {    
            SAUser.is_employer = true;    
        }    
        // lockButton lets only one request through until a reply arrives.
        if(!lockButton) {    
            lockButton = true;    
            SocketServer.Instance.MercFishingHire(cupOptionTrigger.IsOn, title_diff, league_mask);    
        }    
    }    
 
    void OnEnable() {    
        // The cup option appears only for players in a squad and always starts switched off.
        if(SAUser.squad_id != 0)    
            cupOptionTrigger.uiItem.gameObject.SetActive(true);    
        else    
            cupOptionTrigger.uiItem.gameObject.SetActive(false);    
        cupOptionTrigger.IsOn = false;    
        // The number of titles above the player's current title index, never negative.
        title_diff_max = Math.Max(Title.titles.Length - Title.GetImageIndex(Rankpoints.Value), 0);    
 
        my_merc_count_args.args = new object[] { Contracts.CountActive(), ServerData.MAX_CONTRACTS_PER_EMPLOYER };    
        for(int i = 0, l = mercs_league.Length; (i < ServerData.merc_leagues.Length) && (i < l) ; i++) {    
            mercs_league[i].text = ServerData.merc_leagues[i].cost.ToString();    
        }    
        // Writes free-merc counts into the labels up to the shorter array; assigning replaces any
        // earlier handler.
        SocketServer.Instance.OnMercFishingUpdate = delegate(int[] _free_mercs) {    
            for(int i = 0, l = free_mercs.Length; (i < _free_mercs.Length) && (i < l); i++) {    
                free_mercs[i].text = _free_mercs[i].ToString();    
            }    
        };    
        SocketServer.Instance.MercFishingStart();    
        SocketServerLink.Instance.OnMercHireError += OnMercHireError;    
        SocketServerLink.Instance.OnMercHireOk += OnMercHireOk;    
    }    
 
    void OnDisable() {    
        // Clears the handler before ending the session, so no count updates reach this hidden
        // menu.
        SocketServer.Instance.OnMercFishingUpdate = null;    
        SocketServer.Instance.MercFishingEnd();    
        SocketServerLink.Instance.OnMercHireError -= OnMercHireError;    
        SocketServerLink.Instance.OnMercHireOk -= OnMercHireOk;    
    }    
 
    void OnMercHireError(int code) {    
        // Any reply, success or error, unlocks the hire button for another attempt.
        lockButton = false;    
    }    
 
    void OnMercHireOk(Contract contract) {    
        lockButton = false;    
    }    
}    
