using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
#endif

public class MenuSquadPlayers : MonoBehaviour
{
	public MenuSquad.Sections section;
	public tk2dSprite SquadEmblem;
	public tk2dTextMesh PlayerCountTextMesh;
	public tk2dTextMesh OnlineCountTextMesh;
	public tk2dTextMesh SquadNameTextMesh;
	public tk2dTextMesh SquadMembershipTextMesh;
	public tk2dTextMesh SquadWeeklyPointsTextMesh;
	public tk2dTextMesh SquadPointsTextMesh;
	public tk2dTextMesh minScoreCup;
	public GameObject squadJoinButton;
	public tk2dUIItem buySlotsButton;
	public tk2dTextMesh squadDesc;
	[SerializeField] private tk2dSlicedSprite m_squadJoinButtonBack;
	public GameObject squadJoinButtonGlow;
	public GameObject squadInfoButton;
	public GameObject loadinggo;
	public GameObject contentgo;
	public GameObject playerPrefab;
	public GameObject seperatorPrefab;
	public tk2dUIScrollableArea scroll;
	private bool inprocess = false;
	public tk2dTextMesh squadJoinText;

	private int userStatus;

	[HideInInspector] public int squadID = -1;
	public static Squad squad;

	void Awake()
	{
		squadJoinText = squadJoinButton.GetComponentInChildren<tk2dTextMesh>();
		buySlotsButton.OnClick += BuySlots;
	}

	void BuySlots()
	{
		YesNoDialog dialog = DialogCamera.Instance.CreateDailog<YesNoDialog>();
		dialog.resources = true;
		dialog.crystalsValue.text = ServerData.EXPAND_SQUAD_COST.ToString();
		dialog.Init(Localization.GetTranslationForWord(Localization.GetWord("SQUAD_SLOTS_BUY")), "5 " + Localization.GetTranslationForWord(Localization.GetWord("SQUAD_SLOTS")), () => SquadExpand(), null);
				
		dialog.Show();
	}

	void SquadExpand() {
		bool buy_ok = Money.Pay(ServerData.EXPAND_SQUAD_COST, Money.MoneyTypes.Crystals);
		if (buy_ok)
		{
			SocketServerLink.Instance.SquadExpand(squadID);
			OnEnable();
		}
		else
		{
			MenuNotEnoughMoney.Instance.NotEnoughCrystals();
		}
	}

	void OnEnable()
	{
		loadinggo.SetActive(true);
		contentgo.SetActive(false);
		if (MenuSquad.squadID > 0)
		{
			squad = null;
			squadID = MenuSquad.squadID;
			SocketServerLink.Instance.SquadGetData(squadID);
		}
		SocketServerLink.Instance.OnSquadDataOk -= On;
		SocketServerLink.Instance.OnSquadError -= OnError;
		SocketServerLink.Instance.OnSquadDataOk += On;
		SocketServerLink.Instance.OnSquadError += OnError;
	}

	void On(Squad squad)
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
		
		SocketServerLink.Instance.OnSquadDataOk -= On;
		SocketServerLink.Instance.OnSquadError -= OnError;
	}

	private bool SetSquad(Squad otherSquad = null)
	{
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
			return false;
		}
		return true;
	}

	IEnumerator GetSquadInfo(Squad otherSquad = null)
	{
		if (!inprocess)
		{
			inprocess = true;
			loadinggo.SetActive(true);
			contentgo.SetActive(false);

			var result = SetSquad(otherSquad);

			yield return new WaitForSeconds(0.25f);

			if (result)
			{
				OnGetSquadInfo();
			}
			else
			{
				inprocess = false;
			}
		}
	}

	void OnGetSquadInfo(Squad otherSquad = null)
	{
		int iter = 0;
		foreach (SquadMember member in squad.members)
		{
			if (member.user_id == SAUser.USER_DB_ID)
			{
				userStatus = member.status;
				break;
			}
		}

		GameObject separatorGO = Instantiate(seperatorPrefab) as GameObject;
		separatorGO.SetActive(true);
		separatorGO.transform.parent = scroll.contentContainer.transform;
		separatorGO.transform.localPosition = new Vector3(0, -17.74453f,-1.0f);
		
		foreach (SquadMember member in squad.members)
		{
			GameObject squadMember = Instantiate(playerPrefab) as GameObject;
			squadMember.transform.parent = scroll.contentContainer.transform;
			squadMember.transform.localPosition = new Vector3(0f, iter * (99.9f) * -1f, 0f);
			SquadPlayerElement player = squadMember.GetComponent<SquadPlayerElement>();
			iter++;

			player.LoadingGO = loadinggo;
			int rankpoints;
			if (section == MenuSquad.Sections.tournament) {
				rankpoints = member.t_rankpoints;
			} else if (section == MenuSquad.Sections.territory) {
				rankpoints = member.a_rankpoints;
			} else {
				rankpoints = member.week_rankpoints_squad;
			}
			player.Init(member, userStatus, iter, rankpoints);
		}

		SquadEmblem.gameObject.SetActive(true);
		SquadEmblem.spriteId = SquadEmblem.GetSpriteIdByName(Shop.emblems[squad.emblem_id].name);

		PlayerCountTextMesh.text = Localization.GetTranslationForWord(Localization.GetWord("TOTAL_SQUAD_PLAYERS")) + " " + squad.members.Count + " " + string.Format(Localization.GetTranslationForWord(Localization.GetWord("ACHIVEMENT_COUNTER")), string.Empty, squad.max_members);
		OnlineCountTextMesh.text = string.Format(Localization.GetTranslationForWord(Localization.GetWord("ONLINE")), squad.GetOnlineMembersCount());
		SquadNameTextMesh.text = squad.name;
		SquadMembershipTextMesh.text = Localization.GetTranslationForWord(Localization.GetWord(squad.GetStatusText()));
		if (section == MenuSquad.Sections.tournament) {
			SquadWeeklyPointsTextMesh.text = squad.t_rankpoints.ToString();
			minScoreCup.text = squad.min_score_t.ToString();
		} else if (section == MenuSquad.Sections.territory) {
			SquadWeeklyPointsTextMesh.text = squad.am_rankpoints.ToString();
			minScoreCup.text = squad.min_score_a.ToString();
		} else {
			SquadWeeklyPointsTextMesh.text = squad.week_rankpoints.ToString();
			minScoreCup.text = squad.min_score_cup.ToString();
		}
		SquadPointsTextMesh.text = squad.rankpoints.ToString();
		squadDesc.text = squad.description;


		loadinggo.SetActive(false);
		contentgo.SetActive(true);

		if (iter > 0) {
			scroll.ContentLength = scroll.MeasureContentLength();
		
			if (triger.Iterate())
			{
				scroll.Value = 1.0f;
				scroll.contentContainer.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			}
		}
		
		inprocess = false;
	}

	public struct Triger
	{
		int counter;

		public void Reset()
		{
			counter = 1;
		}

		public bool Iterate()
		{
			counter--;
			return counter < 0;
		}
	}

	public Triger triger;
	void Update() 
	{
		squadInfoButton.SetActive(!squadJoinButton.activeSelf);
        buySlotsButton.gameObject.SetActive(false);
		if (squad != null && SAUser.squad_id == squad.id)
		{
			buySlotsButton.gameObject.SetActive(squad.max_members < 50);
		} 

		if (squad != null && SAUser.squad_id == 0)
		{
			squadJoinButton.SetActive(true);
			squadJoinButtonGlow.SetActive(true);
            tk2dUIItem collider = squadJoinButton.GetComponent<tk2dUIItem>();
			collider.enabled = true;

			if (squad.members.Count == squad.max_members)
			{
				m_squadJoinButtonBack.SetSprite("BtnUnactive");
				squadJoinText.text = Localization.GetTranslationForWord(Localization.GetWord("SQUAD_IS_FULL"));
				squadJoinButtonGlow.SetActive(false);
				collider.enabled = false;
				squadJoinButton.SetActive(false);
			} 
			else if (SAUser.HasInvite(squad.id))
			{
				m_squadJoinButtonBack.SetSprite("BtnOrange");
				squadJoinText.text = Localization.GetTranslationForWord(Localization.GetWord("SQUAD_ACCEPT_INVITE"));
			}
			else if (squad.status == (int)MenuSquadCreateSetName.SquadStatus.PUBLIC)
			{
				if (SAUser.HasRequest(squad.id))
				{
					m_squadJoinButtonBack.SetSprite("BtnUnactive");
					squadJoinText.text = Localization.GetTranslationForWord(Localization.GetWord("SQUAD_REQUEST_SENT"));
					squadJoinButtonGlow.SetActive(false);
					collider.enabled = false;
				}
				else
				{
					m_squadJoinButtonBack.SetSprite("BtnOrange");
					squadJoinText.text = Localization.GetTranslationForWord(Localization.GetWord("SQUAD_JOIN_PUBLIC"));
				}
			}
			else if (squad.status == (int)MenuSquadCreateSetName.SquadStatus.PROTECTED) //protected
			{
				if (SAUser.HasRequest(squad.id))
				{
					m_squadJoinButtonBack.SetSprite("BtnUnactive");
					squadJoinText.text = Localization.GetTranslationForWord(Localization.GetWord("SQUAD_REQUEST_SENT"));
					squadJoinButtonGlow.SetActive(false);
					collider.enabled = false;
				}
				else
				{
					m_squadJoinButtonBack.SetSprite("BtnOrange");
					squadJoinText.text = Localization.GetTranslationForWord(Localization.GetWord("SQUAD_SEND_REQUEST"));
				}
			}
			else
			{
				m_squadJoinButtonBack.SetSprite("BtnUnactive");
				squadJoinText.text = Localization.GetTranslationForWord(Localization.GetWord("SQUAD_IS_CLOSED"));
				squadJoinButtonGlow.SetActive(false);
				collider.enabled = false;
			}
		}
		else
		{
			squadJoinButton.SetActive(false);
		}
	}

	void OnError()
	{
		MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
		dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("SQUAD_JOIN_ERROR_HEADER")));										
		dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("SQUAD_JOIN_ERROR_TEXT")));
		dialog.Show();
	}
}
