using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using System.Diagnostics;
#endif

public class MenuSquadDiplomacy : MonoBehaviour
{
	public tk2dSprite SquadEmblem;
	public tk2dTextMesh allianceStatusTextMesh;
	public tk2dTextMesh allianceNameTextMesh;
	public tk2dUIItem allianceLeaderButton;
	public tk2dUIItem allianceInviteButton;
	public tk2dUIItem allianceDismissButton;
	public tk2dTextMesh allianceDismissText;
	public tk2dTextMesh WeeklyPointsTextMesh;
	public tk2dTextMesh TotalPointsTextMesh;
	public GameObject loadinggo;
	public GameObject contentgo;
	public GameObject playerPrefab;
	public GameObject seperatorPrefab;
	public tk2dUIScrollableArea scroll;
	private bool inprocess = false;
	private bool noInviteAccepted = true;

	private int userStatus;

	[HideInInspector] public int squadID = -1;
	public static Squad squad;

	void Awake()
	{
		allianceLeaderButton.OnClick += AllianceLeaderOnClick;
		allianceInviteButton.OnClick += AllianceInviteOnClick;
		allianceDismissButton.OnClick += AllianceDismissOnClick;
	}

	void OnDestroy()
	{
		allianceLeaderButton.OnClick -= AllianceLeaderOnClick;
		allianceInviteButton.OnClick -= AllianceInviteOnClick;
		allianceDismissButton.OnClick -= AllianceDismissOnClick;
		SocketServerLink.Instance.OnSquadAllianceOk -= OnSquadAllianceOk;
		SocketServerLink.Instance.OnSquadAllianceError -= OnSquadAllianceError;

		SocketServerLink.Instance.OnSquadDiplomacyOk -= On;
	}

	void AllianceInviteOnClick()
	{
		if (userStatus == (int)SquadMember.STATUS.LEADER)
		{
			SocketServerLink.Instance.SquadAllianceInvite(squadID);
			
			SocketServerLink.Instance.OnSquadAllianceOk += OnSquadAllianceOk;
			SocketServerLink.Instance.OnSquadAllianceError += OnSquadAllianceError;
		}
		else
		{
			MessageGirl02Dialog dialog =	DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
			dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")));										
			dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("ALLIANCE_INVITE_MESSAGE_NOT_COMMANDER")));
			dialog.Show();
		}
	}

	void AllianceDismissOnClick()
	{
		if (userStatus == (int)SquadMember.STATUS.LEADER)
		{
			if (SAUser.squad.alliance_id > 0 && SAUser.squad.alliance_id == squad.alliance_id)
			{
				YesNoDialog dialog = DialogCamera.Instance.CreateDailog<YesNoDialog>();					
				dialog.Init(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")), Localization.GetTranslationForWord(Localization.GetWord("LEAVE_ALLIANCE_DIALOG")), () => AllianceDismiss(), null);
				dialog.Show();
			}
			else
			{
				YesNoDialog dialog =   DialogCamera.Instance.CreateDailog<YesNoDialog>();					
				dialog.Init(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")), Localization.GetTranslationForWord(Localization.GetWord("ALLIANCE_DISMISS_MESSAGE_1")) + " " + squad.name + " " + Localization.GetTranslationForWord(Localization.GetWord("ALLIANCE_DISMISS_MESSAGE_2")), () => AllianceDismiss(), null);
				dialog.Show();
			}
		}
		else
		{
			MessageGirl02Dialog dialog =	DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
			dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")));										
			dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("ALLIANCE_DISMISS_MESSAGE_NOT_COMMANDER")));
			dialog.Show();
		}
	}

	void AllianceDismiss()
	{
		if (SAUser.squad_id == squad.alliance_id)
		{
			// squad is leaving emself from alliance
			SocketServerLink.Instance.SquadAllianceBreak(squadID);
		}
		else
		{
			// squad is dismissing another squad
			SocketServerLink.Instance.SquadAllianceBreak(squad.alliance_id);
		}

		SocketServerLink.Instance.OnSquadAllianceOk += OnSquadAllianceOk;
		SocketServerLink.Instance.OnSquadAllianceError += OnSquadAllianceError;
	}

	void AllianceLeaderOnClick()
	{
		if (MenuSquadPlayers.squad.alliance_id > 0)
		{
			if (MenuSquad.prev_squadID == 0)
			{
				MenuSquad.prev_squadID = MenuSquad.squadID;
			}

			MenuSquad.squadID = MenuSquadPlayers.squad.alliance_id;

			MenuNavigator navigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
			MenuElements squad_menu = GameObject.Find("SquadMenu").GetComponent<MenuElements>();

			navigator.SetNextmenu(squad_menu);
		}
	}

	void OnSquadAllianceOk()
	{
		SocketServerLink.Instance.OnSquadAllianceOk -= OnSquadAllianceOk;

		ResetDiplomacy();
	}
	void OnSquadAllianceError()
	{
		SocketServerLink.Instance.OnSquadAllianceError -= OnSquadAllianceError;
	}

	void OnSquadDataOk(Squad squad)
	{
		ResetDiplomacyInternal(squad);
	}

	public void ResetDiplomacy()
	{
		ResetDiplomacyInternal(MenuSquadPlayers.squad);
	}

	void ResetDiplomacyInternal(Squad _squad)
	{
		loadinggo.SetActive(true);
		contentgo.SetActive(false);
		WeeklyPointsTextMesh.text = "0";
		TotalPointsTextMesh.text = "0";
		squad = _squad;
		SocketServerLink.Instance.OnSquadDataOk -= OnSquadDataOk;
		if (squad == null)
		{
			SocketServerLink.Instance.OnSquadDataOk += OnSquadDataOk;
			return;
		}
		if (MenuSquad.squadID > 0)
		{ 
			squadID = MenuSquad.squadID;
			if (squad.IsAllianceMember())
			{
				SocketServerLink.Instance.SquadGetDiplomacy(squad.alliance_id);
			}
			else if (squad.pending_alliance_id > 0)
			{
				SocketServerLink.Instance.SquadGetDiplomacy(squad.pending_alliance_id);
			}
			else
			{
				SocketServerLink.Instance.SquadGetDiplomacy(squadID);
			}
		}
		SocketServerLink.Instance.OnSquadDiplomacyOk -= On;
		SocketServerLink.Instance.OnSquadDiplomacyOk += On;
		
		if(SAUser.squad != null && squad == null)
		{
			LogCallback.Instance.Trace("ResetDiplomacy squad == null", MenuSquad.squadID.ToString());
		}
		allianceInviteButton.gameObject.SetActive((SAUser.squad != null && (SAUser.squad.IsAllianceLeader() || SAUser.squad.IsFreeFromAlliance()) && squad.IsFreeFromAlliance() && !(SAUser.squad == squad) && SAUser.squad.CanBeLeaderOfAlliance()));
		allianceDismissButton.gameObject.SetActive((SAUser.squad != null && ((SAUser.squad.IsAllianceLeader() && SAUser.squad_id == squad.alliance_id) || (SAUser.squad.alliance_id > 0 && SAUser.squad == squad))));
		
		if (SAUser.squad != null && SAUser.squad.alliance_id > 0 && SAUser.squad.alliance_id == squad.alliance_id) {
			allianceDismissText.text = Localization.GetTranslationForWord(Localization.GetWord("LEAVE_SQUAD"));
		} else {
			allianceDismissText.text = Localization.GetTranslationForWord(Localization.GetWord("DISMISS_MEMBER"));
		}
	}

	void OnEnable()
	{
		ResetDiplomacy();
	}

	public void On()
	{
		Reset();
		StartCoroutine(GetSquadInfo(squad));
	}

	public void Reset()
	{
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in scroll.contentContainer.transform)
		{
			children.Add(child.gameObject);
		}
		children.ForEach(child => Destroy(child));
	}

	void OnDisable()
	{
		StopCoroutine("GetSquadInfo");
		inprocess = false;

		SocketServerLink.Instance.OnSquadDiplomacyOk -= On;
		SocketServerLink.Instance.OnSquadDataOk -= OnSquadDataOk;
	}

	IEnumerator GetSquadInfo(Squad otherSquad = null)
	{
		if (!inprocess)
		{
			inprocess = true;
			loadinggo.SetActive(true);
			contentgo.SetActive(false);
			
			yield return new WaitForSeconds(0.25f);

			OnGetSquadInfo(otherSquad);
		}
	}

	void OnGetSquadInfo(Squad otherSquad = null)
	{
		noInviteAccepted = true;

		int iter = 0;
		if (squadID == -1 && SAUser.squad != null)
		{
			squad = SAUser.squad;
		}
		else if (otherSquad != null && squadID == otherSquad.id)
		{
			squad = otherSquad;
		}
		else
		{
			return;
		}

		if (SAUser.squad != null)
			userStatus = SAUser.squad.FindMember(SAUser.USER_DB_ID).status;

		if((userStatus != (int)SquadMember.STATUS.LEADER) || (squad.pending_alliance_id > 0))
		{
			allianceInviteButton.gameObject.SetActive(false);
			allianceDismissButton.gameObject.SetActive(false);
		}

		GameObject separatorGO = Instantiate(seperatorPrefab) as GameObject;
		separatorGO.SetActive(true);
		separatorGO.transform.parent = scroll.contentContainer.transform;
		separatorGO.transform.localPosition = new Vector3(0, -17.74453f,-1.0f);

		if (SAUser.diplomacy.alliances.Count > 0)
		{
			// first own squad
			GameObject diplomacy = Instantiate(playerPrefab) as GameObject;
			diplomacy.transform.parent = scroll.contentContainer.transform;
			diplomacy.transform.localPosition = new Vector3(0f, iter * (99.9f) * -1f, 0f);
			SquadDiplomacyElement diplomacy_elem = diplomacy.GetComponent<SquadDiplomacyElement>();
			iter++;

			//own alliance backup:
			//faking alliance for own squad
			SquadAlliance own_alliance = new SquadAlliance();
			own_alliance.squad_name = squad.alliance_name;
			own_alliance.squad_id = squad.GetAllianceID();
			own_alliance.emblem_id = squad.alliance_emblem_id;
			own_alliance.week_rankpoints = SAUser.diplomacy.am_rankpoints;
			own_alliance.total_rankpoints = SAUser.diplomacy.am_total_rankpoints;
			own_alliance.status = -1;
			own_alliance.max_members = SAUser.diplomacy.max_members;
			own_alliance.member_count = SAUser.diplomacy.member_count;

			diplomacy_elem.Init(own_alliance, iter, false); //own squad
		}

		//other alliances
		foreach (SquadAlliance alliance in SAUser.diplomacy.alliances)
		{
			//hiding buttons
			if (alliance.squad_id == SAUser.squad_id)
			{
				if (alliance.status == (int)SquadAlliance.STATUS.ACCEPTED)
				{
					allianceDismissButton.gameObject.SetActive(false);
				}
				else
				{
					allianceInviteButton.gameObject.SetActive(false);
				}        
			}
			else if (alliance.squad_id == squad.id)
			{
				if (alliance.status == (int)SquadAlliance.STATUS.ACCEPTED)
				{
					allianceDismissButton.gameObject.SetActive(false);
				}
			}
			else if (alliance.status == (int)SquadAlliance.STATUS.INVITED)
			{
				noInviteAccepted = false;
				allianceInviteButton.gameObject.SetActive(false);
			}

			GameObject diplomacy = Instantiate(playerPrefab) as GameObject;
			diplomacy.transform.parent = scroll.contentContainer.transform;
			diplomacy.transform.localPosition = new Vector3(0f, iter * (99.9f) * -1f, 0f);
			SquadDiplomacyElement diplomacy_elem = diplomacy.GetComponent<SquadDiplomacyElement>();
			iter++;

			diplomacy_elem.Init(alliance, iter, noInviteAccepted && userStatus == (int)SquadMember.STATUS.LEADER && squad.IsFreeFromAlliance() && SAUser.squad_id == MenuSquad.squadID && squad.pending_alliance_id == 0 && !alliance.is_leader);
		}

		SquadEmblem.gameObject.SetActive(!squad.IsFreeFromAlliance() || squad.pending_alliance_id > 0);
		allianceNameTextMesh.gameObject.SetActive(!squad.IsFreeFromAlliance() || squad.pending_alliance_id > 0);

		// SQUAD ALLIANCE STATUS:
		if (!squad.IsFreeFromAlliance() && squad.pending_alliance_id == 0) 
		{
			// show alliance of squad
			allianceStatusTextMesh.text = "^C666666FF"+Localization.GetTranslationForWord(Localization.GetWord("MENU_MAIN_SQUAD")) + " ^Cbbc5c8FF" + squad.name + "^C666666FF " + Localization.GetTranslationForWord(Localization.GetWord("IN_ALLIANCE"));
			SquadEmblem.spriteId = SquadEmblem.GetSpriteIdByName(Shop.emblems[squad.alliance_emblem_id].name);
			allianceNameTextMesh.text = squad.alliance_name;
		} 
		else if (squad.pending_alliance_id > 0)
		{
			allianceStatusTextMesh.text = "^C666666FF"+Localization.GetTranslationForWord(Localization.GetWord("MENU_MAIN_SQUAD")) + " ^Cbbc5c8FF" + squad.name + "^C666666FF " + Localization.GetTranslationForWord(Localization.GetWord("PENDING_ALLIANCE"));
			SquadEmblem.spriteId = SquadEmblem.GetSpriteIdByName(Shop.emblems[SAUser.diplomacy.alliance_emblem_id].name);			
			allianceNameTextMesh.text = SAUser.diplomacy.alliance_name;
		}
		else 
		{
			allianceStatusTextMesh.text = "^C666666FF"+Localization.GetTranslationForWord(Localization.GetWord("MENU_MAIN_SQUAD")) + " ^Cbbc5c8FF" + squad.name + "^C666666FF " + Localization.GetTranslationForWord(Localization.GetWord("NOT_IN_ALLIANCE"));
		}

		WeeklyPointsTextMesh.text = SAUser.diplomacy.alliance_rp.ToString();
		TotalPointsTextMesh.text = SAUser.diplomacy.alliance_trp.ToString();


		loadinggo.SetActive(false);
		contentgo.SetActive(true);

		if (iter > 0)
		{
			scroll.ContentLength = scroll.MeasureContentLength();
			scroll.Value = 1.0f;
			scroll.contentContainer.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		}

		inprocess = false;
	}
}
