/*
 * Fills a profile statistics panel from PlayerProfile: plain counters, rating places, a column of
 * cup rows and a separate shame cup block. Awake clones cup1 to make the rows for cups 22 to 26
 * and attaches click handlers, which open localized description dialogs. OnEnable refills every
 * text on each activation, decides which cup rows are shown and stacks the visible ones from the
 * top of the scroll area. Start runs once, after the first OnEnable, and places the label columns
 * from the GUI camera width. Clicking the shame cup on the user's own profile offers a paid
 * removal, which charges crystals, notifies the server and re-initializes ProfileMenuElement.
 */
using UnityEngine;

public class ProfileStatisticMenu : MonoBehaviour
{

	
	public tk2dTextMesh battles;
	public tk2dTextMesh wins;
	public tk2dTextMesh kills;
	public tk2dTextMesh shots;
	public tk2dTextMesh accuracy;
	public tk2dTextMesh battlesText;
	public tk2dTextMesh winsText;
	public tk2dTextMesh killsText;
	public tk2dTextMesh shotsText;
	public tk2dTextMesh accuracyText;
	public tk2dTextMesh achievements;
   
	public GameObject achievementsText;
	
	public tk2dTextMesh current_place;
	public tk2dTextMesh best_place;
	public tk2dTextMesh profile_views;
	
	/// <summary>
	/// Shown instead of rightPanel whenever the profile's goose count is non-zero.
	/// </summary>
	public GameObject shame_cup;
	public GameObject rightPanel;
	
	public tk2dTextMesh shame_cupText;
	public tk2dTextMesh shame_cup_value;
	public tk2dUIItem shame_cup_btn;
	
	

    /// <summary>
    /// Localization keys for cup descriptions, indexed by cup number; slot 0 is empty so that
    /// CupDescription[n] belongs to cupN. Each get builds a new array.
    /// </summary>
    public static string[] CupDescription
    {
		get
		{
			return new string[]
			{
			string.Empty,
			"WORLD_CUP_DESCRIPTION",
			"SQUAD_CUP_DESCRIPTION",
			"CHAMPIONS_CUP_DESCRIPTION",
			"TOURNAMENT_CUP_DESCRIPTION",
			"MERC_CUP_DESCRIPTION",
			"SUPER_TOURNAMENT_CUP_DESCRIPTION",
			"TOURNAMENT_VETERAN_DESCRIPTION",
			"CUP8_DESCRIPTION",
			"CUP9_DESCRIPTION",
			"CUP10_DESCRIPTION",
			"CUP11_DESCRIPTION",
			"CUP3_1_DESCRIPTION",
			"CUP13_DESCRIPTION",
			"CUP14_DESCRIPTION",
			"CUP15_DESCRIPTION",
			"CUP16_DESCRIPTION",
			"CUP3_2_DESCRIPTION",
			"CUP18_DESCRIPTION",
			"CUP19_DESCRIPTION",
			"CUP20_DESCRIPTION",
			"CUP21_DESCRIPTION",
			"CUP22_DESCRIPTION",
			"CUP23_DESCRIPTION",
			"CUP24_DESCRIPTION",
			"CUP25_DESCRIPTION",
			"CUP26_DESCRIPTION"
			};
		}
    }

    /// <summary>
    /// Localization keys for cup titles, indexed by cup number like CupDescription. Awake only
    /// reads slots 22 to 26, for the cloned rows.
    /// </summary>
    public static string[] CupName
    {
		get
		{
		return new string[]
		{
		string.Empty,
		"WORLD_CUP_PLAYER_TOTAL",
		"SQUAD_CUP_PLAYER_TOTAL",
		"CHAMPIONS_CUP_PLAYER_TOTAL",
		"TOURNAMENT_CUP_PLAYER_TOTAL",
		"MERC_CUP_PLAYER_TOTAL",
		"SUPER_TOURNAMENT_CUP",
		"TOURNAMENT_VETERAN",
		"ALLIANCE_CUP_PLAYER_TOTAL",
		"CUP9_PLAYER_TOTAL",
		"CUP10_PLAYER_TOTAL",
		"CUP11",
		"VETERAN",
		"CUP13",
		"CUP14",
		"CUP15",
		"CUP16",
		"SUPER_VETERAN",
		"CUP18",
		"CUP19",
		"CUP20",
		"CUP21",
		"CUP22",
		"CUP23",
		"CUP24",
		"CUP25",
		"CUP26"
		};
		}
    }

    /// <summary>
    /// Rows for cups 1 to 20 are assigned in the scene. There is no cup21 row, so arrays of rows go
    /// from cup20 straight to cup22.
    /// </summary>
    public ProfileCup cup1 = null;
    public ProfileCup cup2 = null;
    public ProfileCup cup3 = null;
    public ProfileCup cup4 = null;
    public ProfileCup cup5 = null;
    public ProfileCup cup6 = null;
    public ProfileCup cup7 = null;
    public ProfileCup cup8 = null;
    public ProfileCup cup9 = null;
    public ProfileCup cup10 = null;
    public ProfileCup cup11 = null;
    public ProfileCup cup12 = null;
    public ProfileCup cup13 = null;
    public ProfileCup cup14 = null;
    public ProfileCup cup15 = null;
    public ProfileCup cup16 = null;
    public ProfileCup cup17 = null;
    public ProfileCup cup18 = null;
    public ProfileCup cup19 = null;
    public ProfileCup cup20 = null;
    /// <summary>
    /// cup22 to cup26 start null and are created in Awake, so they can only be used after Awake has
    /// run.
    /// </summary>
    public ProfileCup cup22 = null;
    public ProfileCup cup23 = null;
    public ProfileCup cup24 = null;
    public ProfileCup cup25 = null;
    public ProfileCup cup26 = null;
    public tk2dUIScrollableArea scroll;
	public GameObject line;

	public tk2dTextMesh current_placeText;
	public tk2dTextMesh best_placeText;
	public tk2dTextMesh profile_viewsText;

    /// <summary>
    /// Scales the offset of the label columns in Start; see the worked example there.
    /// </summary>
    public float Multiplier;

    public Renderer MedalOfEpic;

    void Awake()
    {
		// Each clone is parented next to cup1 and gets its own sprite and title. It keeps cup1's
		// local position until OnEnable restacks the rows.
		cup22 = (ProfileCup)GameObject.Instantiate(cup1, cup1.transform.parent);
		cup22.icon.SetSprite("Cup_22");
		cup22.text.setWordIndex(CupName[22]);

		cup23 = (ProfileCup)GameObject.Instantiate(cup1, cup1.transform.parent);
		cup23.icon.SetSprite("Cup_23");
		cup23.text.setWordIndex(CupName[23]);

		cup24 = (ProfileCup)GameObject.Instantiate(cup1, cup1.transform.parent);
		cup24.icon.SetSprite("Cup_24");
		cup24.text.setWordIndex(CupName[24]);

		cup25 = (ProfileCup)GameObject.Instantiate(cup1, cup1.transform.parent);
		cup25.icon.SetSprite("Cup_25");
		cup25.text.setWordIndex(CupName[25]);

		cup26 = (ProfileCup)GameObject.Instantiate(cup1, cup1.transform.parent);
		cup26.icon.SetSprite("Cup_26");
		cup26.text.setWordIndex(CupName[26]);

		// Each row's handler shows the description under its own cup number, so cupN opens
		// CupDescription[N]. The clones are wired separately below.
		cup1.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[1]); });
        cup2.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[2]); });
        cup3.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[3]); });
        cup4.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[4]); });
        cup5.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[5]); });
        cup6.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[6]); });
        cup7.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[7]); });
        cup8.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[8]); });
        cup9.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[9]); });
        cup10.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[10]); });
        cup11.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[11]); });
        cup12.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[12]); });
        cup13.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[13]); });
        cup14.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[14]); });
        cup15.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[15]); });
        cup16.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[16]); });
        cup17.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[17]); });
        cup18.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[18]); });
        cup19.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[19]); });
        cup20.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[20]); });

        cup22.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[22]); });
        cup23.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[23]); });
        cup24.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[24]); });
        cup25.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[25]); });
        cup26.GetComponent<tk2dUIItem>().OnClick += (() => { OnClickCup(CupDescription[26]); });
		shame_cup_btn.OnClick += (() => 
		{
			// On the user's own profile the button offers paid removal; on anyone else's it only
			// shows the description.
			if (ProfileMenuElement.player == SAUser.USER_DB_ID) OnClickGoose();
			else OnClickCup("SHAME_CUP_DESCRIPTION");
		});
    }

	/// <summary>
	/// Set by OnClickGoose and read by UnGooseRequest, so the charge equals the price shown in the
	/// dialog.
	/// </summary>
	int unbanCost;
	/// <summary>
	/// Runs on every activation, so the panel shows the current PlayerProfile each time it is
	/// opened.
	/// </summary>
	void OnEnable()
	{
		battles.text = PlayerProfile.Instance.battles.ToString();
		wins.text    = PlayerProfile.Instance.wins.ToString();
		kills.text   = PlayerProfile.Instance.kills.ToString() + " / " + PlayerProfile.Instance.headkills.ToString();
		shots.text   = PlayerProfile.Instance.shots.ToString() + " / " + PlayerProfile.Instance.hits.ToString();
		  
		// Kills per shot as a truncated whole percent; for example, 30 kills from 200 shots gives
		// 100*30/200 = 15. The shots > 0 check leaves 0 instead of dividing by zero.
		int kills_by_shot = 0;
		if (PlayerProfile.Instance.shots > 0) kills_by_shot = 100 * PlayerProfile.Instance.kills / PlayerProfile.Instance.shots;
		
		// The cast drops the fraction, so an Accuracy of 87.9 shows as 87.
		accuracy.text = ((int)PlayerProfile.Instance.Accuracy).ToString() + "% / " + kills_by_shot.ToString()  + "%";
        // The translated counter text is a format string: the first placeholder takes the earned
        // achievement count and the second takes the total from GetTotalNumberOfStages(0).
        achievements.text = string.Format(Localization.GetTranslationForWord(Localization.GetWord("ACHIVEMENT_COUNTER")), PlayerProfile.Instance.achievements, SAUser.achievements.GetTotalNumberOfStages(0).ToString());
		current_place.text = PlayerProfile.Instance.rating_pos.ToString();
		best_place.text = PlayerProfile.Instance.best_rating_pos.ToString();
		
		// Rows in cup-number order, used only to fill the value texts. Position i holds cup i+1 up
		// to cup20, then cup i+2, because there is no cup21.
		ProfileCup[] tempCups = new ProfileCup[]
        {
            cup1,
            cup2,
            cup3,
            cup4,
            cup5,
            cup6,
            cup7,
            cup8,
            cup9,
            cup10,
            cup11,
            cup12,
            cup13,
            cup14,
            cup15,
            cup16,
            cup17,
            cup18,
            cup19,
            cup20,
            cup22,
            cup23,
            cup24,
            cup25,
            cup26
        };
		// With no cups data, the value texts keep whatever they showed before.
		if (PlayerProfile.Instance.cups != null ) 
		{
			for (int i = 0; i < Mathf.Min (tempCups.Length, PlayerProfile.Instance.cups.Length); ++i) 
			{
				// The index skips cup21: i = 19 reads Cups(20) for cup20, and i = 20 reads
				// Cups(22) for cup22.
				tempCups[i].value.text = ("^CFFB400FF" + PlayerProfile.Instance.Cups(i < 20 ? i + 1 : i + 2));
			}
		}
		
		// rightPanel is set first because the shame cup visibility is read back from it.
		rightPanel.SetActive(PlayerProfile.Instance.goose == 0);
		shame_cup.gameObject.SetActive(!rightPanel.activeSelf);

		shame_cup_value.text = PlayerProfile.Instance.goose.ToString();
		
		profile_views.text = PlayerProfile.Instance.profile_views.ToString();
		// Y of the first visible row; each further visible row goes 110 lower.
		float pos_y = -55;
		// Display order, top to bottom, for the layout loops below. It differs from cup-number
		// order.
		tempCups = new ProfileCup[]
		{
			cup1,
			cup3,
			cup12,
			cup17,
			cup2,
			cup9,
			cup11,
			cup16,
			cup4,
			cup6,
			cup13,
			cup18,
            cup8,
            cup14,
            cup19,
			cup5,
			cup10,
			cup15,
			cup20,
			cup7,
            
            cup22,
            cup23,
            cup24,
            cup25,
            cup26
		};
		// Every row is hidden and moved to the top position first, so the rules below start from a
		// known state.
		foreach (var item in tempCups)
		{
			item.gameObject.SetActive(false);
			item.transform.localPosition = new Vector3(item.transform.localPosition.x, pos_y, item.transform.localPosition.z);
		}
		
		// Cups 1 and 2 are always listed. Each other row appears when its own count is positive or
		// a listed related cup count is positive. cup4 and cup8 also appear for any squad member.
		cup1.gameObject.SetActive(true);
		cup2.gameObject.SetActive(true);

		cup3.gameObject.SetActive(PlayerProfile.Instance.Cups(1) > 0 || PlayerProfile.Instance.Cups(3) > 0);
        cup4.gameObject.SetActive(PlayerProfile.Instance.squad_id > 0 || PlayerProfile.Instance.Cups(4) > 0);
		cup5.gameObject.SetActive(PlayerProfile.Instance.Cups(1) > 0 || PlayerProfile.Instance.Cups(5) > 0);
        cup6.gameObject.SetActive(PlayerProfile.Instance.Cups(4) > 0 || PlayerProfile.Instance.Cups(6) > 0);
        cup7.gameObject.SetActive(PlayerProfile.Instance.Cups(7) > 0);
        cup8.gameObject.SetActive(PlayerProfile.Instance.squad_id > 0 || PlayerProfile.Instance.Cups(8) > 0);
        cup9.gameObject.SetActive(PlayerProfile.Instance.Cups(2) > 0 || PlayerProfile.Instance.Cups(9) > 0);
        cup10.gameObject.SetActive(PlayerProfile.Instance.Cups(5) > 0 || PlayerProfile.Instance.Cups(10) > 0);
        cup11.gameObject.SetActive(PlayerProfile.Instance.Cups(2) > 0 || PlayerProfile.Instance.Cups(9) > 0 || PlayerProfile.Instance.Cups(11) > 0);
        cup12.gameObject.SetActive(PlayerProfile.Instance.Cups(1) > 0 || PlayerProfile.Instance.Cups(12) > 0);
        cup13.gameObject.SetActive(PlayerProfile.Instance.Cups(4) > 0 || PlayerProfile.Instance.Cups(6) > 0 || PlayerProfile.Instance.Cups(13) > 0);
        cup14.gameObject.SetActive(PlayerProfile.Instance.Cups(8) > 0 || PlayerProfile.Instance.Cups(14) > 0);
        cup15.gameObject.SetActive(PlayerProfile.Instance.Cups(15) > 0);
        cup16.gameObject.SetActive(PlayerProfile.Instance.Cups(11) > 0 || PlayerProfile.Instance.Cups(16) > 0);
        cup17.gameObject.SetActive(PlayerProfile.Instance.Cups(12) > 0 || PlayerProfile.Instance.Cups(17) > 0);
        cup18.gameObject.SetActive(PlayerProfile.Instance.Cups(13) > 0 || PlayerProfile.Instance.Cups(18) > 0);
        cup19.gameObject.SetActive(PlayerProfile.Instance.Cups(14) > 0 || PlayerProfile.Instance.Cups(19) > 0);
        // cup20 appears when any count from Cups(15) to Cups(20) is positive.
        cup20.gameObject.SetActive(PlayerProfile.Instance.Cups(15) > 0 ||
                                   PlayerProfile.Instance.Cups(16) > 0 ||
                                   PlayerProfile.Instance.Cups(17) > 0 ||
                                   PlayerProfile.Instance.Cups(18) > 0 ||
                                   PlayerProfile.Instance.Cups(19) > 0 ||
                                   PlayerProfile.Instance.Cups(20) > 0);

        // One condition reveals all of cups 22 to 26: a Cups(1) or Cups(2) count, or rankpoints
        // above 817500.
        bool forvel = PlayerProfile.Instance.Cups(1) > 0 || PlayerProfile.Instance.Cups(2) > 0 || PlayerProfile.Instance.rankpoints > 817500;
		cup22.gameObject.SetActive(PlayerProfile.Instance.Cups(22) > 0 || forvel);
		cup23.gameObject.SetActive(PlayerProfile.Instance.Cups(23) > 0 || forvel);
		cup24.gameObject.SetActive(PlayerProfile.Instance.Cups(24) > 0 || forvel);
		cup25.gameObject.SetActive(PlayerProfile.Instance.Cups(25) > 0 || forvel);
		cup26.gameObject.SetActive(PlayerProfile.Instance.Cups(26) > 0 || forvel);

		// Only active rows take a slot. For example, three visible rows land at -55, -165 and
		// -275, while hidden rows stay at -55.
		foreach (var item in tempCups)
		{
			if (item.gameObject.activeSelf)
			{
				item.transform.localPosition = new Vector3(item.transform.localPosition.x, pos_y, item.transform.localPosition.z);
				pos_y -= 110;
			}
		}

		// Jumps back to the top without raising scroll events, then sets the content length. The
		// length has to be measured after the rows are repositioned, or it would reflect the old
		// layout.
		scroll.SetScrollPercentWithoutEvent(0);
		scroll.GetComponent<ScrollAnimation>().scrolling = true;
        scroll.ContentLength = scroll.MeasureContentLength();
        // The line is shown only when the content is longer than the visible area, that is, when
        // there is something to scroll.
        if (line != null)
			line.SetActive(scroll.ContentLength > scroll.VisibleAreaLength);
    }

    /// <summary>
    /// Needs an object tagged GuiCamera with a tk2dCamera. Only x positions change, and only once,
    /// so later screen size changes are not applied.
    /// </summary>
    void Start()
    {
		tk2dCamera tk2dCam = GameObject.FindGameObjectWithTag("GuiCamera").GetComponent<tk2dCamera>();

		// The usable width is twice ScreenExtents.xMax minus 96. For example, with xMax = 480 and
		// Multiplier = 0.5, the width is 864 and leftPos is 216. The left labels go to -216 - 216
		// = -432 and the right labels to -216 + 216 = 0.
		float leftPos = (tk2dCam.ScreenExtents.xMax * 2 - 96) * Multiplier/2;
        battlesText.transform.localPosition = new Vector3(-leftPos - (tk2dCam.ScreenExtents.xMax * 2 - 96) / 4, battlesText.transform.localPosition.y, battlesText.transform.localPosition.z);
		winsText.transform.localPosition = new Vector3(-leftPos - (tk2dCam.ScreenExtents.xMax * 2 - 96) / 4, winsText.transform.localPosition.y, winsText.transform.localPosition.z);
		killsText.transform.localPosition = new Vector3(-leftPos - (tk2dCam.ScreenExtents.xMax * 2 - 96) / 4, killsText.transform.localPosition.y, killsText.transform.localPosition.z);
		shotsText.transform.localPosition = new Vector3(-leftPos - (tk2dCam.ScreenExtents.xMax * 2 - 96) / 4, shotsText.transform.localPosition.y, shotsText.transform.localPosition.z);
		accuracyText.transform.localPosition = new Vector3(-leftPos - (tk2dCam.ScreenExtents.xMax * 2 - 96) / 4, accuracyText.transform.localPosition.y, accuracyText.transform.localPosition.z);

		current_placeText.transform.localPosition = new Vector3(-leftPos + (tk2dCam.ScreenExtents.xMax * 2 - 96) / 4, current_placeText.transform.localPosition.y, current_placeText.transform.localPosition.z);
		best_placeText.transform.localPosition = new Vector3(-leftPos + (tk2dCam.ScreenExtents.xMax * 2 - 96) / 4, best_placeText.transform.localPosition.y, best_placeText.transform.localPosition.z);
		profile_viewsText.transform.localPosition = new Vector3(-leftPos +(tk2dCam.ScreenExtents.xMax * 2 - 96) / 4, profile_viewsText.transform.localPosition.y, profile_viewsText.transform.localPosition.z);
    }

	/// <summary>
	/// message is a localization key: it is resolved with GetWord and then translated. The header
	/// key is the same for every cup.
	/// </summary>
	void OnClickCup(string message)
	{
		MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
		dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("OTHER_DELIVERY_HEADER")));
		dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord(message)));
		dialog.Show();
	}

	/// <summary>
	/// The price grows with the goose count. For example, 3 with a GOOSE_REMOVE_COST of 50 gives
	/// 150 crystals.
	/// </summary>
	void OnClickGoose() 
	{
		unbanCost = SAUser.goose * ServerData.GOOSE_REMOVE_COST;
				
		YesNoDialog dialog = DialogCamera.Instance.CreateDailog<YesNoDialog>("UnGooseDialog");
		dialog.resources = true;

		// The cancel button's LocalizationTextMesh is disabled and its label text is set directly
		// from the UNBAN_WAIT_BUTTON key.
		LocalizationTextMesh ltm = dialog.cancelbutton.GetComponentInChildren<LocalizationTextMesh>();
		ltm.enabled = false;
		tk2dTextMesh ttm = dialog.cancelbutton.GetComponentInChildren<tk2dTextMesh>();
		ttm.text = Localization.GetTranslationForWord(Localization.GetWord("UNBAN_WAIT_BUTTON"));


		dialog.crystalsValue.text = unbanCost.ToString();

		// The confirm action runs UnGooseRequest. The other action is null.
		dialog.Init(Localization.GetTranslationForWord( Localization.GetWord("SHAME_CUP_MESSAGE_HEADER")), Localization.GetTranslationForWord( Localization.GetWord("SHAME_CUP_MESSAGE_DESCRIPTION")),()=>{UnGooseRequest();}, null);
		dialog.Show();
	}
	
	/// <summary>
	/// Money.Pay decides the outcome. Only a successful payment sends the request and clears the
	/// state.
	/// </summary>
	void UnGooseRequest()
	{
		if (Money.Pay(unbanCost, Money.MoneyTypes.Crystals)) 
		{
			SocketServerLink.Instance.UnGoose();

			// Both copies of the goose count are zeroed before ProfileMenuElement.Init, so the
			// refreshed menu already sees the cleared value.
			SAUser.goose = 0;
			PlayerProfile.Instance.goose = 0;
			// Found by name, so an object named ProfileMenuElement with that component must exist
			// in the scene.
			ProfileMenuElement script = GameObject.Find("ProfileMenuElement").GetComponent<ProfileMenuElement>();
			script.Init();
		} else {
			MenuNotEnoughMoney.Instance.NotEnoughCrystals();
		}
	}
}
