/*
 * A platoon (squad) screen that shows either the current platoon's member list or, for a player
 * with no platoon, the pending invites for this section's platoon type. On enable it subscribes to
 * the socket server's platoon updates and picks one of three paths: render cached membership, list
 * invites, or request data and show the loading indicator. The same screen lets the player create
 * a platoon after checking requirements, the name and crystals. Leaders (member status 4) can also
 * rename it through a dialog. Create and rename requests subscribe their reply handlers only while
 * a request is in flight, and each handler unsubscribes itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MenuPlatoon : MonoBehaviour 
{	
	public MenuPlatoons.Sections section;
	
	public tk2dTextMesh PlayerCountTextMesh;
	public tk2dTextMesh OnlineCountTextMesh;
	public tk2dTextMesh SquadNameTextMesh;
	public tk2dTextMesh SquadWeeklyPointsTextMesh;
	public tk2dTextMesh SquadPointsTextMesh;
	public tk2dTextMesh minScoreCup;
	public GameObject acceptButton;
	public GameObject createButton;
	public tk2dTextMesh createCost;
	public GameObject loadinggo;
	public GameObject contentgo;
	public GameObject InPlatoon;
	public GameObject OutPlatoon;
	public GameObject editBtn;
	
	public GameObject playerPrefab;
	public GameObject platoonPrefab;
	public GameObject sectionPrefab;
	public GameObject seperatorPrefab;
	public tk2dUIScrollableArea scroll;
	public LocalizationTextMesh title;
	public GameObject footer;
	
	/// <summary>
	/// Equal to Platoon.default_id when the player is not in a platoon of this type; any other
	/// value selects the platoon to display.
	/// </summary>
	public int platoon_id;
	private Platoon platoon;
	
	public tk2dTextMesh errormesh;
	public TextInput SquadName;

	/// <summary>
	/// Holds the validated name between the crystal check and the create or rename request that
	/// sends it.
	/// </summary>
	private string currentSquadName;
	
	private ChangePlatoonDialog nicknameDialog;
	
	private void Awake () 
	{
		// Creating and name validation are wired once here, while socket subscriptions are added
		// in OnEnable and removed in OnDisable.
		createButton.GetComponent<tk2dUIItem>().OnClick += () => { PayAndSave(); };
		SquadName.OnTextChange += obj => { CheckEnteredName(); };
	}
	
	/// <summary>
	/// The current user may edit only when they belong to this platoon and their member status is
	/// 4; FindMember is called twice, and both results must be non-null.
	/// </summary>
	private bool CanEdit(){
		var group = SAUser.MemberOfPlatoon(platoon_id);
		return group != null
		&& group.FindMember(SAUser.USER_DB_ID) != null
		&& group.FindMember(SAUser.USER_DB_ID).status == 4;
	}

	private void UpdateUI(){
		var in_sqyad = platoon_id != Platoon.default_id;
		InPlatoon.SetActive(in_sqyad);
		OutPlatoon.SetActive(!in_sqyad);
		editBtn.SetActive(CanEdit());
		// Clears the name input each time the layout is refreshed, so a half-typed name does not
		// survive a platoon switch.
		SquadName.Text = string.Empty;
	}
	
	private void OnEnable () 
	{		
		title.setWordIndex( string.Empty );
		var pc = PlatoonTournament.GetPlatoonsConditions(MenuPlatoons.SectionToType(section));
		createCost.text = pc.cost.ToString() + "  " + Localization.GetTranslationForWordIndex("CREATE");
		
		// Paired with the removal in OnDisable, so a disabled screen receives no platoon pushes.
		SocketServer.Instance.OnPlatoon += OnPlatoon;
		
		var platoon = SAUser.MemberOfPlatoon(platoon_id);
		var in_sqyad = platoon_id != Platoon.default_id;

		UpdateUI();

		// Known membership renders at once; the default id means no platoon, so invites are listed
		// instead; otherwise data is requested and the loading view stays up until OnPlatoon
		// answers.
		if(platoon != null){
			OnPlatoon(platoon);
		}else if(!in_sqyad){
			OnPlatoonInvites(platoon_id);
		}else{
			SocketServer.Instance.PlatoonGetData(platoon_id);
			loadinggo.SetActive(true);
			contentgo.SetActive(false);
		}
	}
	
	/// <summary>
	/// Rebuilds the scroll content as an optional header row plus one row per invite of this
	/// section's type, all 113.4 units tall.
	/// </summary>
	public void OnPlatoonInvites(int platoon_id){
		UpdateUI();
		Reset();

		var index = 0;
		var type = MenuPlatoons.SectionToType(section);
		var invites = PlatoonTournament.invites.Where(invite => invite.type == type).ToList();
		var cam = GameObject.FindGameObjectWithTag("GuiCamera").GetComponent <tk2dCamera>();
		var rate = (cam.ScreenExtents.xMax * 2 - 96) / 1900;
		float offsetY = 0;

		if(invites.Count > 0){
			var prefab = Instantiate (sectionPrefab) as GameObject;
			prefab.transform.parent = scroll.contentContainer.transform;
			// With index still 0, the header is centred at -56.7, and every following row is moved
			// down by one row height through offsetY.
			prefab.transform.localPosition = new Vector3(0,(index * 113.4f) * -1f - 56.7f, 0);
			prefab.GetComponentInChildren<tk2dTextMesh>().text = Localization.GetTranslationForWordIndex("PLATOON_INVITES_HEADER");
			offsetY = offsetY - 113.4f;
		}
		
		foreach (var invite in invites) 
		{
			var prefab = Instantiate (platoonPrefab) as GameObject;
			prefab.transform.parent = scroll.contentContainer.transform;
			// With a header, offsetY is -113.4, so invite 0 sits at -170.1 and invite 1 at -283.5;
			// with no invites, nothing is placed.
			prefab.transform.localPosition = new Vector3(0,offsetY + (index * 113.4f) * -1f - 56.7f, 0);
			var row = prefab.GetComponent<PlatoonInviteShortRow>();
			row.platoon_id = invite.platoon_id;
			row.type = invite.type;
			row.Emblem.spriteId = row.Emblem.GetSpriteIdByName(Shop.emblems[invite.emblem_id].name);
			row.Name.text = invite.platoon_name;
			row.userBadge.spriteId = row.userBadge.GetSpriteIdByName(Title.GetImageName(invite.rankpoints));
			row.userFlag.spriteId = row.userFlag.GetSpriteIdByName(ServerData.flagInfo[invite.flag_id].name);
			// A positive goose value overrides the invite's avatar id with the "Goose" sprite.
			row.userAvatar.spriteId = row.userAvatar.GetSpriteIdByName(invite.goose > 0 ? "Goose" : Shop.avatars[invite.avatar_id].name);
			row.userName.text = invite.name;
			++index;
		}
			
		
		loadinggo.SetActive(false);
		contentgo.SetActive(true);
		
		// Scrolling is re-measured only when at least one invite row was created.
		if(index > 0){
			scroll.ContentLength = scroll.MeasureContentLength();
			scroll.Value = 1f;
			scroll.contentContainer.transform.localPosition = new Vector3(0, 0, 32);
		}
	}
	
	public void OnPlatoon(Platoon platoon) 
	{	
		// Pushes for other platoons are ignored, so platoon_id must already hold the new id before
		// a created platoon is passed in.
		if(platoon_id == platoon.id){
			this.platoon = platoon;
			// For example, type 5 gives the word index "MENU_5X5".
			title.setWordIndex( "MENU_" + platoon.type + "X" + platoon.type );
			acceptButton.GetComponent<PlatoonJoinButton>().platoon_id = platoon.id;
			UpdateUI();
			Reset ();
			OnGetPlatoonInfo();
		}
	}
	
	/// <summary>
	/// Children are first collected into a list and then destroyed, so the transform hierarchy is
	/// not changed while it is being enumerated.
	/// </summary>
	public void Reset()
	{
		var children = new List<GameObject>();
		foreach(Transform child in scroll.contentContainer.transform){
			children.Add( child.gameObject ) ;
		}
		children.ForEach( child => Destroy( child ) );
	}
	
	private void OnDisable () 
	{
		SocketServer.Instance.OnPlatoon -= OnPlatoon;
	}
	
	/// <summary>
	/// Lays out one member row per platoon member below a separator and fills in the header texts.
	/// It needs this.platoon to be set, which OnPlatoon does first.
	/// </summary>
	private void OnGetPlatoonInfo()
	{
		var index = 0;
		
		// The viewer's own status stays 0 when they are not among the members; every row receives
		// it.
		var status = 0;
		foreach (var group in platoon.members) {
			if(group.user_id == SAUser.USER_DB_ID){
				status = group.status;
				break;
			}
		}
		
		var seperator = Instantiate(seperatorPrefab) as GameObject;
		seperator.SetActive(true);
		seperator.transform.parent = scroll.contentContainer.transform;
		seperator.transform.localPosition = new Vector3(0,-17.74453f, -1);

		foreach (var group in platoon.members)
		{
			var prefab = Instantiate (playerPrefab) as GameObject;
			prefab.transform.parent = scroll.contentContainer.transform;
			// Rows are 99.9 units apart, starting at 0.
			prefab.transform.localPosition = new Vector3(0,(index * 99.9f) * -1f, 0);
			var row = prefab.GetComponent<PlatoonPlayerElement>();			
			++index;
			
			row.LoadingGO = loadinggo;
			
			int rankpoints;
			rankpoints = group.p_rankpoints;
			
			// index is incremented before Init, so rows are numbered from 1.
			row.Init(group, status, index, rankpoints);
		}
		
		// The footer stays visible only while the member count is below the platoon type, so a
		// full platoon hides it.
		footer.SetActive(platoon.members.Length < platoon.type);
		
		PlayerCountTextMesh.text = Localization.GetTranslationForWord(Localization.GetWord("TOTAL_SQUAD_PLAYERS")) + " " + platoon.members.Length + " " + string.Format(Localization.GetTranslationForWord(Localization.GetWord("ACHIVEMENT_COUNTER")), string.Empty, platoon.type);
		SquadNameTextMesh.text = platoon.name;
		SquadWeeklyPointsTextMesh.text = platoon.rankpoints.ToString();
		minScoreCup.text = platoon.min_score_cup.ToString();
		SquadPointsTextMesh.text = platoon.rankpoints.ToString();
		
		loadinggo.SetActive(false);
		contentgo.SetActive(true);
		
		if(index > 0){
			scroll.ContentLength = scroll.MeasureContentLength();
		}
	}

	private void Update () 
	{
		// The accept button appears only once platoon data has loaded and an invite for that
		// platoon exists.
		acceptButton.SetActive(platoon != null && PlatoonTournament.HasInvite(platoon.id));
	}
	
	/// <summary>
	/// Shows a generic join-failure dialog; it takes no error text, unlike the two-argument
	/// overload.
	/// </summary>
	private void OnError(){
		var dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
		
		dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("SQUAD_JOIN_ERROR_HEADER")));
		dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("SQUAD_JOIN_ERROR_TEXT")));
		dialog.Show();
	}
	
	/// <summary>
	/// Validates the squad name and shows or clears the error text to match. It accepts 1 to 11
	/// characters with at most one space.
	/// </summary>
	public bool CheckEnteredName()
	{
		if (SquadName.Text.Length == 0)
		{
			SetError("NICKNAME_ERROR_EMPTY");
			return false;
		}
		else if (SquadName.Text.Length > 11)
		{
			SetError("NICKNAME_ERROR_MAX");
			return false;
		}
		else
		{
			int indexFound = SquadName.Text.IndexOf(' ');
			int lastFound = SquadName.Text.LastIndexOf(' ');
			
			// With no space, both searches return -1 and the name passes; "A B C" gives 1 and 3,
			// which differ, so it is rejected.
			if (indexFound!=lastFound)
			{
				SetError("NICKNAME_ERROR_SPACE");
				return false;
			}
			else
			{
				OffError();
			}
		}
		
		return true;
	}
	
	public void SetError(string textkey)
	{
		errormesh.GetComponent<Renderer>().enabled = true;
		errormesh.text = Localization.GetTranslationForWord(Localization.GetWord(textkey));
		
        errormesh.Commit();
	}
	
	private void OffError(){
		errormesh.GetComponent<Renderer>().enabled = false;
		errormesh.text = string.Empty;
		errormesh.Commit();
	}
	
	/// <summary>
	/// Stops at the first failed check, in this order: the conditions dialog for rank points, owned
	/// weapon types and cups, then the name, then crystals.
	/// </summary>
	private void PayAndSave()
	{
		var type = MenuPlatoons.SectionToType(section);
		var ps = PlatoonTournament.GetPlatoonsConditions(type);
		if(!ps.Dialog(Localization.GetTranslationForWordIndex("REQUIRED_PLATOON_HELP"), Rankpoints.Value, Weapons.weapons.Where(wp => wp.IsOwned()).Select(wp => wp.type).ToArray(), SAUser.cups)){
			return;
		}
		
		if(!CheckEnteredName()){
			return;
		}
		
		// A player with no platoon of this type pays the creation cost; one who already has one is
		// charged the rename cost.
		var cost = SAUser.MemberOfPlatoonType(type) == null 
			? ps.cost
				: ServerData.RENAME_PLATOON_COST;
		
		if(Money.Cry >= cost)
		{
			currentSquadName = SquadName.Text;
			OnSave();
		}
		else
		{
			MenuNotEnoughMoney.Instance.NotEnoughCrystals();
		}
	}
	
	/// <summary>
	/// The create request is sent before the reply handlers are subscribed. OnPlatoonCreate and the
	/// duplicate-name branch of OnError each remove them again.
	/// </summary>
	private void OnSave()
	{
		PlayerProfile.need_refresh = true; 
		loadinggo.SetActive(true);
		OffError();
		// The name is upper-cased here, so the name the user typed is only validated, never sent
		// as typed.
		SocketServer.Instance.PlatoonCreate(currentSquadName.ToUpper(), MenuPlatoons.SectionToType(section));
		SocketServer.Instance.OnPlatoonCreate += OnPlatoonCreate;
		SocketServer.Instance.OnError += OnError;
	}
	
	/// <summary>
	/// Rename path: OnPlatoonUpdate is added next to the OnPlatoon handler from OnEnable, and
	/// OnErrorChange handles a duplicate name.
	/// </summary>
	private void OnSaveChange()
	{
		PlayerProfile.need_refresh = true; 
		loadinggo.SetActive(true);

		SocketServer.Instance.PlatoonChangeData(platoon_id, currentSquadName.ToUpper());
		SocketServer.Instance.OnPlatoon += OnPlatoonUpdate;
		SocketServer.Instance.OnError += OnErrorChange;
	}
	
	/// <summary>
	/// Only the duplicate-name error is handled; any other error text leaves both rename handlers
	/// subscribed.
	/// </summary>
	private void OnErrorChange( string text, int code ){
		if(text == "ERROR_PLATOON_DUPLICATE_NAME")
		{
			loadinggo.SetActive(false);
			if(nicknameDialog != null)
			{
				nicknameDialog.SetError("PLATOON_ERROR_DUPLICATE_NAME");
			}
			SocketServer.Instance.OnError -= OnErrorChange;
			SocketServer.Instance.OnPlatoon -= OnPlatoonUpdate;
		}
	}
	
	private void OnPlatoonUpdate(Platoon platoon)
	{
		SocketServer.Instance.OnPlatoon -= OnPlatoonUpdate;
		SocketServer.Instance.OnError -= OnErrorChange;
		
		OnPlatoon(platoon);
		
		if(nicknameDialog != null)
		{
			nicknameDialog.Hide();
		}
	}
	
	/// <summary>
	/// Handles a duplicate name during creation by showing the error inline and removing all three
	/// reply handlers; other error texts are ignored.
	/// </summary>
	private void OnError( string text, int code ){
		if(text == "ERROR_PLATOON_DUPLICATE_NAME")
		{
			loadinggo.SetActive(false);
			SetError("PLATOON_ERROR_DUPLICATE_NAME");
			SocketServer.Instance.OnError -= OnError;
			SocketServer.Instance.OnPlatoonCreate -= OnPlatoonCreate;
			SocketServer.Instance.OnPlatoon -= OnPlatoonUpdate;
		}
	}
	
	private void OnPlatoonCreate(Platoon platoon)
	{
		loadinggo.SetActive(false);
		SquadName.Text = string.Empty;
		SocketServer.Instance.OnError -= OnError;
		SocketServer.Instance.OnPlatoonCreate -= OnPlatoonCreate;
		
		var dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
		dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("PLATOON_CREATED_HEADER")));
		dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("PLATOON_CREATED_TEXT")));
		dialog.Show();
		
		// Must come before OnPlatoon, whose id check would otherwise drop the new platoon.
		this.platoon_id = platoon.id;
		OnPlatoon(platoon);
	}
	
	/// <summary>
	/// Opens the rename dialog for leaders only; its button repeats the validation and crystal
	/// check against the rename cost before OnSaveChange.
	/// </summary>
	private void OnPlatoonChange()
	{		
		if (CanEdit())
		{				
			nicknameDialog = DialogCamera.Instance.CreateDailog<ChangePlatoonDialog>();
			nicknameDialog.SetCrystallsCount(ServerData.RENAME_PLATOON_COST);
			nicknameDialog.Show();
			nicknameDialog.button.OnClick += ()=> {
				if(!nicknameDialog.CheckEnteredName())
				{
					return;
				}
				if(Money.Cry >= ServerData.RENAME_PLATOON_COST)
				{
					currentSquadName = nicknameDialog.nameinput.Text.ToUpper();
					OnSaveChange();
				}
				else
				{
					MenuNotEnoughMoney.Instance.NotEnoughCrystals();
				}
			};
			
			// Pre-fills the current platoon name only when the input is still empty.
			nicknameDialog.OnDialogOpened += () => {
				if(string.IsNullOrEmpty(nicknameDialog.nameinput.Text))
				{
					nicknameDialog.SetDefaultName(platoon.name);
					nicknameDialog.SetDisplayName(platoon.name);
				};
			};
		}
	}
}
