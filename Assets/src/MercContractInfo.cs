/*
 * Shows the player's active mercenary contract: employer name, rank and avatar, a task title and
 * message, a progress bar with points, and a countdown. Start fills the block if a contract
 * already exists and subscribes to the server's contract-info event. That event pops a notice and
 * fills the block for a new, non-prolonged contract; OnDestroy removes the subscription. While a
 * contract is active, Update refreshes the timer at most once per whole second. Holding the points
 * button reveals the exact point count.
 */
using System; 
using System.Collections.Generic; 
 
using UnityEngine; 
using System.Globalization; 
 
public class MercContractInfo : MonoBehaviour { 
 
	public GameObject block; 
	public tk2dTextMesh timer; 
	public tk2dUIItem profileBtn; 
	public tk2dTextMesh employerName; 
	public tk2dSprite employerRank; 
	public tk2dSprite employerAvatar; 
 
	public tk2dTextMesh title; 
	public tk2dTextMesh message; 
 
	public tk2dSprite cupIcon; 
 
	public tk2dSprite profileIcon; 
 
	public tk2dSlicedSprite progressBar; 
	public tk2dUIItem pointsBtn; 
	public GameObject pointsGO; 
	public tk2dTextMesh progressPoints; 
	 
	public GameObject borderX; 
	public tk2dSlicedSprite bkgd; 
	/// <summary>
	/// Last seen X of borderX, so SetBorder resizes the background only when that position changes.
	/// </summary>
	private float borderX_oldPos; 
	private NumberFormatInfo numberFormatInfo; 
 
	void Start() { 
		pointsGO.SetActive(false); 
		// The block stays hidden until a contract exists; OnMercContractInfo can show it later.
		block.SetActive(ServerData.HasActiveContract()); 
		if(ServerData.HasActiveContract())  
			OnActiveContract(); 
 
		if(pointsBtn != null) { 
			pointsBtn.OnDown += OnDown; 
			pointsBtn.OnRelease += OnRelease; 
		} 
 
		if(profileBtn != null) 
			profileBtn.OnClick += OnProfileBtn; 
 
		SocketServerLink.Instance.OnMercContractInfo += OnMercContractInfo; 
	} 
	 
	void OnDestroy() { 
		SocketServerLink.Instance.OnMercContractInfo -= OnMercContractInfo; 
	} 
 
	void OnMercContractInfo() { 
		// A prolonged contract neither triggers the notice nor refreshes the block here.
		if(ServerData.HasActiveContract() && !ServerData.ProlongedContract()) { 
			MessageGirl02Dialog msgdlg = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>(); 
			msgdlg.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("MERC_NEW_CONTRACT_HEADER"))); 
			msgdlg.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("MERC_NEW_CONTRACT_TEXT"))); 
			msgdlg.Show(); 
			 
			OnActiveContract(); 
			block.SetActive(true); 
		} 
	} 
	 
	void OnProfileBtn() { 
		MenuNavigator menunavigator = (MenuNavigator)FindObjectOfType(typeof(MenuNavigator)); 
		MenuElements profilemenu = GameObject.Find("ProfileMenu").GetComponent<MenuElements>(); 
		// Opens the profile menu for the contract's employer, passed under the user_id key.
		menunavigator.SetNextmenu(profilemenu, new Dictionary<string, object>() { {"user_id", ServerData.contract.employer_id } }); 
	} 
 
	void OnDown() { 
		pointsGO.SetActive(true); 
	} 
 
	void OnRelease() { 
		pointsGO.SetActive(false); 
	} 
 
	void OnActiveContract() { 
		employerName.text = ServerData.contract.employer_name; 
		 
		employerRank.SetSprite(Title.GetImageName(ServerData.contract.employer_rankpoints)); 
		int avatar_id = ServerData.contract.employer_avatar_id;		 
		// An employer with goose above zero gets the Goose avatar; otherwise the avatar id indexes
		// Shop.avatars.
		employerAvatar.spriteId = employerAvatar.GetSpriteIdByName(ServerData.contract.employer_goose > 0 ? "Goose" : Shop.avatars[avatar_id].name); 
		 
		// Squad-cup contracts show the cup icon and the second title and message pair; others show
		// the profile icon and the first pair.
		cupIcon.gameObject.SetActive(ServerData.contract.squad_cup); 
		profileIcon.gameObject.SetActive(!ServerData.contract.squad_cup); 
		if(ServerData.contract.squad_cup) { 
			title.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_CONTRACT_INFO_TITLE_2")); 
			message.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_CONTRACT_INFO_MESSAGE_2")); 
		} else { 
			title.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_CONTRACT_INFO_TITLE_1")); 
			message.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_CONTRACT_INFO_MESSAGE_1")); 
		} 
		 
		// The bar is scaled as a fraction of its current width. A ratio between 0.98 and 1 is held
		// at 0.98, while exactly 1 is kept, so 99 of 100 points draws a bar 98 percent wide.
		float x = progressBar.dimensions.x; 
		float px = (float)ServerData.contract.progress / (float)ServerData.contract.goal; 
		if(px > 0.98f && px < 1)  
			px = 0.98f;		 
		progressBar.dimensions = new Vector2(x * px, progressBar.dimensions.y); 
		 
		// Invariant-culture clone with space group separators and no decimals, so 12345 shows as
		// 12 345.
		numberFormatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone(); 
		numberFormatInfo.NumberGroupSeparator = " "; 
		numberFormatInfo.NumberDecimalDigits = 0; 
		progressPoints.text = ServerData.contract.progress.ToString("n", numberFormatInfo) + "/ " + ServerData.contract.goal.ToString("n", numberFormatInfo); 
	} 
 
	float oldtime = 0; 
 
	/// <summary>
	/// Counts down to the earlier of two deadlines: the league's max_time hours after
	/// GetUTCUnixTimeSecsLikeIntDay, or the end of the week. With a day or more left it shows days
	/// and hours, otherwise h:mm:ss.
	/// </summary>
	void SetTimer() 
	{ 
		if(oldtime != Mathf.Ceil(Time.time)) 
		{ 
			oldtime = Mathf.Ceil(Time.time); 
			int max_time = ServerData.merc_leagues[ServerData.mercenary.league].max_time*60*60; 
			
			int unow = Util.GetUTCUnixTimeSecsLikeInt(); 
			int fin1 = max_time + Util.GetUTCUnixTimeSecsLikeIntDay(); 
			
			double d = fin1 - unow; 
			
			int fin2 = Util.EndOfTheWeek();
			double s = fin2 - unow; 
			
			if (s < d) 
			{ 
				d = s;
				fin1 = fin2;
			} 
 
			double days = System.Math.Floor(d / 60.0 / 60.0 / 24.0); 
			// With 90000 seconds left, days is 1 and the remaining 3600 seconds give hours 1, so
			// the day-hours text is used.
			d -= days * 86400.0; 
			double hours = System.Math.Floor(d / 60.0 / 60.0); 
			 
			if(days > 0) { 
				timer.text = string.Format(Localization.GetTranslationForWord(Localization.GetWord("DAY_HOURS")), days, hours); 
			} else { 
				int t = fin1 - unow;  // we don't need a milliseconds 
 
				// Minutes and seconds come from t modulo 3600: for t of 3725, hours is 1, mm is 2
				// and ss is 5, which shows as 1:02:05.
				int mm = (t % 3600) / 60; 
				int ss = (t % 3600) % 60; 
 
				timer.text = string.Empty + hours + ":" + string.Format("{0:00}", mm) + ":" + string.Format("{0:00}", ss); 
			} 
		} 
	} 
 
	/// <summary>
	/// Stretches the background's width to borderX's local X whenever that value changes.
	/// </summary>
	void SetBorder() 
	{ 
		if(borderX_oldPos != borderX.transform.localPosition.x) { 
			borderX_oldPos = borderX.transform.localPosition.x; 
			bkgd.dimensions = new Vector2(borderX.transform.localPosition.x, bkgd.dimensions.y);  
		} 
	} 
 
	void Update() { 
 
		if(ServerData.HasActiveContract()) 
			SetTimer(); 
	} 
} 
