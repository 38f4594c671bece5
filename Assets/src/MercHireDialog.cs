/*
 * Dialog for hiring the merc whose profile is in PlayerProfile.Instance, or for prolonging a
 * contract once SetProlongContract has set contract_id. Hire mode runs SetHireContract and
 * MinTimeCheck from Start. GetMyMercs then either asks the server for the employer's contracts or
 * goes straight to MaxContractsCheck. Prolong mode waits for the profile reply, then runs
 * MinTimeCheck or MercIsOut. Both modes switch contentGO, loadingGO, the button and timeoutText
 * between the form and a blocking message. The price is recomputed every frame and charged in
 * OnHireMerc, which also updates the static lists in MercContractBtnControl.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using System.Collections.ObjectModel;

public class MercHireDialog : DialogBasic
{
	[SerializeField] private tk2dUIItem m_BackButton;
	[SerializeField] private tk2dCameraAnchor m_Anchor;
	
	public tk2dTextMesh header;
	public tk2dUIItem button;
	public GameObject buttonInactive;
	public tk2dTextMesh buttonText;
	public tk2dTextMesh pointsText;
	public tk2dTextMesh costText;
	public tk2dUIToggleButton cupOptionTrigger;
	public tk2dTextMesh commissionText;
	public GameObject contentGO;
	public GameObject loadingGO;
	public tk2dTextMesh timeoutText;
	public tk2dTextMesh noSquadText;

	/// <summary>
	/// Zero means hire mode; any other value is the contract to prolong. The same test decides
	/// whether OnDestroy removes the profile handler.
	/// </summary>
	public int contract_id = 0;
	public int contract_merc_id;
	
	private bool is_cup_enabled;
	private int points = 0;
	private int total_cost = 0;
	private Action onProlongOk = null;

	private NumberFormatInfo numberFormatInfo;
	
	/// <summary>
	/// The singleton subscriptions made here are removed in OnDestroy, so a destroyed dialog is no
	/// longer called back.
	/// </summary>
	void Awake()
	{
		m_BackButton.gameObject.SetActive(true);
		
		m_BackButton.OnClick += () =>
		{
			Hide();
			m_BackButton.gameObject.SetActive(false);
		};
		
		button.OnClick += OnHireMerc;
		SocketServerLink.Instance.OnGetMyMercs += OnGetMyMercs;
		cupOptionTrigger.OnToggle += OnToggle;
	}

	void OnToggle (tk2dUIToggleButton obj)
	{
		noSquadText.gameObject.SetActive(false);
		commissionText.gameObject.SetActive(true);
	}
	
	void OnDestroy() {

		if (contract_id != 0) {
			SocketServerLink.Instance.OnPlayerProfileReceived -= OnPlayerProfileReceived;
		}

		SocketServerLink.Instance.OnGetMyMercs -= OnGetMyMercs;
		cupOptionTrigger.OnToggle -= OnToggle;
	}

	/// <summary>
	/// Adds the merc_id of each IN_PROGRESS contract to the shared my_active_mercs list, skipping
	/// ids already present. A repeated reply therefore does not count twice toward
	/// MAX_CONTRACTS_PER_EMPLOYER.
	/// </summary>
	private void OnGetMyMercs(ReadOnlyCollection<Contract> contracts)
	{
		loadingGO.SetActive(false);
		contentGO.SetActive(true);
		button.gameObject.SetActive(true);

		foreach( Contract contract in contracts )
		{
			if( contract.result == (int)ServerData.AOResult.IN_PROGRESS && !MercContractBtnControl.my_active_mercs.Contains(contract.merc_id) )
				MercContractBtnControl.my_active_mercs.Add(contract.merc_id);
		}

		MaxContractsCheck();
	}

	private void GetMyMercs()
	{
		// The server is asked only for an employer with no cached active mercs and no blocking
		// message shown. Otherwise the cached count is checked directly.
		if( !timeoutText.gameObject.activeSelf && SAUser.is_employer && MercContractBtnControl.my_active_mercs.Count == 0 )
		{
			contentGO.SetActive(false);
			button.gameObject.SetActive(false);
			loadingGO.SetActive(true);
			SocketServerLink.Instance.MercGetMercs();
		}
		else
		{
			MaxContractsCheck();
		}
	}

	/// <summary>
	/// Must run before Start, because Start sets up hire mode whenever contract_id is still 0.
	/// </summary>
	public void SetProlongContract(int contractID, int mercID, bool squadCupOpt, Action prolongHandler) {

		contract_id = contractID;
		contract_merc_id = mercID;
		is_cup_enabled = squadCupOpt;
		this.onProlongOk = prolongHandler;

		header.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_PROLONG_HEADER"));
		buttonText.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_PROLONG_BUTTON"));

		SocketServerLink.Instance.OnPlayerProfileReceived += OnPlayerProfileReceived;
		SocketServerLink.Instance.GetPlayerProfile (contract_merc_id);

		contentGO.SetActive(false);
		loadingGO.SetActive(true);
	}

	private void OnPlayerProfileReceived() 
	{
		if( PlayerProfile.Instance.is_merc_active )
		{
			MinTimeCheck( PlayerProfile.Instance.merc_league );
		}
		else
		{
			MercIsOut();
		}

		// In prolong mode, the cup option is fixed to the contract's setting and its toggle is
		// hidden.
		if (is_cup_enabled) cupOptionTrigger.IsOn = true;
		else cupOptionTrigger.IsOn = false;
		
		cupOptionTrigger.uiItem.gameObject.SetActive(false);
	}

	private void SetHireContract()
	{
		MinTimeCheck( PlayerProfile.Instance.merc_league );
		points = ServerData.merc_leagues[PlayerProfile.Instance.merc_league].points;

		pointsText.text = points.ToString("n", numberFormatInfo);

		header.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_HIRE_HEADER"));
		buttonText.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_HIRE_BUTTON"));

		if( SAUser.squad_id != 0 )
		{
			cupOptionTrigger.uiItem.gameObject.SetActive(true);
		}
		else
		{
			cupOptionTrigger.uiItem.gameObject.SetActive(false);
		}

		cupOptionTrigger.IsOn = false;
	}

	public override void Start()
	{
		base.Start();
		m_Anchor.AnchorCamera = dialogCamera.GetComponent<Camera>();

		// InvariantCulture's NumberFormat is read-only, so it is cloned before being changed. With
		// "n", 1234567 then formats as "1 234 567".
		numberFormatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
		numberFormatInfo.NumberGroupSeparator = " ";
		numberFormatInfo.NumberDecimalDigits = 0;

		if( contract_id == 0 ) SetHireContract();
	}

	private void MercIsOut()
	{
		loadingGO.SetActive(false);
		button.gameObject.SetActive(false);
		timeoutText.gameObject.SetActive(true);
		timeoutText.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_IS_OUT_MESSAGE"));		
	}

	private void MaxContractsCheck()
	{
		if( MercContractBtnControl.my_active_mercs.Count < ServerData.MAX_CONTRACTS_PER_EMPLOYER )
		{
			contentGO.SetActive(true);
			button.gameObject.SetActive(true);
			timeoutText.gameObject.SetActive(false);
		}
		else
		{
			contentGO.SetActive(false);
			button.gameObject.SetActive(false);
			timeoutText.gameObject.SetActive(true);
			timeoutText.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_MAX_CONTRACTS_MESSAGE"));
		}
	}

	private void MinTimeCheck( int league_index )
	{
		loadingGO.SetActive(false);
		int unixTimeStamp = Util.GetUTCUnixTimeSecsLikeInt();
		int weekEndsUnixTS = Util.EndOfTheWeek();
		double durtionEnd = (weekEndsUnixTS - unixTimeStamp);
		
		// Dividing by 60 twice gives whole hours left until Util.EndOfTheWeek(); for example,
		// 90000 seconds gives 25. This is compared with the league's min_time.
		double remainingEndDays = Math.Floor((durtionEnd / 60) / 60);

		// time since the end of the hour
		double timeRemainingInHour = (unixTimeStamp % 3600) / 60;

        // Checked in order. Too few hours left blocks with the first message. Otherwise, minutes
        // below 60 - MERC_FISHING_TIME block with the second, so the form opens only in the hour's
        // last MERC_FISHING_TIME minutes; if that value were 15, this would be minutes 45 to 59.
        if (ServerData.merc_leagues[league_index].min_time > remainingEndDays) 
		{
			contentGO.SetActive(false);
			button.gameObject.SetActive(false);
			timeoutText.gameObject.SetActive(true);
			timeoutText.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_HIRE_TIMEOUT_MESSAGE"));
		} 
		else if (timeRemainingInHour < 60 - ServerData.MERC_FISHING_TIME) 
		{
			contentGO.SetActive(false);
			button.gameObject.SetActive(false);
			timeoutText.gameObject.SetActive(true);
			timeoutText.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_HIRE_TIMEOUT_MESSAGE_2"));
		}
		else 
		{
			contentGO.SetActive(true);
			button.gameObject.SetActive(true);
			timeoutText.gameObject.SetActive(false);

			// Only hire mode goes on to the contract count check.
			if( contract_id == 0 ) GetMyMercs();
		}
	}

	public void OnCalcTotalPrice()
	{
		int premium = 0;
		// Cleared on each call because Update calls this every frame and the rank branch appends
		// to it.
		commissionText.text = string.Empty;

		// The premium is a sum of percentages: the cup option, a charge for each Title image index
		// step the merc's rank is above Rankpoints.Value, and auto-prolong.
		if (cupOptionTrigger.IsOn || is_cup_enabled) 
		{
			premium += ServerData.MERC_SQUAD_CUP;
		}
		if (Title.GetImageIndex (PlayerProfile.Instance.rankpoints) > Title.GetImageIndex (Rankpoints.Value)) 
		{
			premium += ServerData.MERC_RANK_DIFF * (Title.GetImageIndex (PlayerProfile.Instance.rankpoints) - Title.GetImageIndex (Rankpoints.Value));
			commissionText.text += Localization.GetTranslationForWord(Localization.GetWord("MERC_HIRE_LOWRANK_COMMISSION"));
		}
		if (contract_id != 0) 
		{
			premium += ServerData.MERC_AUTO_PROLONG;
		}	

		int base_cost = ServerData.merc_leagues[PlayerProfile.Instance.merc_league].cost;

		// Integer math truncates: a base of 999 with a premium of 25 gives 999 × 125 / 100 = 1248.
		total_cost = base_cost * (100 + premium) / 100;

		costText.text = total_cost.ToString("n", numberFormatInfo);
	}

	/// <summary>
	/// Checks run in order. The cup option without a squad shows a warning and keeps the dialog
	/// open. Enough Money.Cry for the last computed total_cost prolongs or hires, then closes.
	/// Otherwise the not-enough-crystals menu opens and the dialog hides.
	/// </summary>
	private void OnHireMerc()
	{
		if( cupOptionTrigger.IsOn && PlayerProfile.Instance.squad_id == 0 )
		{
			commissionText.gameObject.SetActive(false);
			noSquadText.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_IS_NO_SQUAD_MESSAGE"));
			noSquadText.gameObject.SetActive(true);
		}
		else if (Money.Cry >= total_cost)
		{	
			if( contract_id != 0 )
			{
				SocketServerLink.Instance.MercProlongContract (contract_id);
				if (onProlongOk!=null) onProlongOk();
				MercContractBtnControl.prolonged_contracts.Add(contract_id);
			}
			else 
			{
				if( !SAUser.is_employer )
				{
					SAUser.is_employer = true;
				}

				SocketServerLink.Instance.MercHire( PlayerProfile.Instance.user_id, cupOptionTrigger.IsOn );
				// Recording the merc locally makes GetMyMercs count it against
				// MAX_CONTRACTS_PER_EMPLOYER without asking the server.
				MercContractBtnControl.my_active_mercs.Add(PlayerProfile.Instance.user_id);
			}
			
			Close();

		} 
		else
		{
			MenuNotEnoughMoney.Instance.NotEnoughCrystals();
			Hide();
		}

	}
		
	protected override void Update()
	{
		base.Update();
		OnCalcTotalPrice();
	}

	public override void Show ()
	{
		base.Show ();
	}
	
	public override void SetShowed()
	{
		m_BackButton.gameObject.SetActive(true);
		base.SetShowed();
	}
	
}
