/*
 * Shows the qualification round of an alliance territory war. On enable it hides the content
 * behind a spinner, disables input and asks the socket server for the territory's qualification
 * data. OnAllianceQualification fills the two team panels and the round text, then rebuilds a row
 * of node buttons from the WarNode prefab. A Tick coroutine then runs once a second: it updates
 * the countdown, re-requests the data about every ten seconds and decides which nodes can be
 * entered. Clicking a node sends an enter request; success waits half a second, spends stamina and
 * loads Matchmaking, failure restores input and shows an error dialog.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
public class QualifyingRoundMenu : MonoBehaviour {
	/// <summary>
	/// Zero means unset: OnEnable then copies SniperArena.current_territory_id into it, so the
	/// value persists for later enables.
	/// </summary>
	public int territory_id;
	public tk2dTextMesh territory_name;
	public tk2dTextMesh qa_text;
	public tk2dTextMesh timer;
	public tk2dTextMesh teamBlue;
	public tk2dTextMesh teamRed;
	public tk2dTextMesh scoreBlue;
	public tk2dTextMesh scoreRed;
	public tk2dUIItem blueButton;
	public tk2dUIItem redButton;
	public tk2dSprite blueIcon;
	public tk2dSprite redIcon;
	/// <summary>
	/// Alliance ids of the player's pair, set from each response and handed to MenuSquad.squadID by
	/// the team buttons.
	/// </summary>
	int blueID;
	int redID;
	public Transform WarNodesTransform;
	public GameObject spiner;
	public GameObject content;
	public Transform pairsView;
	public Transform PlayerModeView;
	public GameObject UserModeView;
	Color color_red = new Color(1f, 0f, 0f, 1f);
	Color color_blue = new Color(0f, 0.73f, 1f, 1f);
	UnityEngine.Object warNode;
	GameObject[] warNodes;
	GameObject[] warConnections;
	/// <summary>
	/// Unix milliseconds snapped to a 10-second boundary plus 500, used to throttle refresh
	/// requests in UpdateNodes.
	/// </summary>
	long last_update = 0;
	/// <summary>
	/// Keeps each response after the first from starting another Tick chain.
	/// </summary>
	bool is_ticking = false;
	public bool loadstarted;
	public MenuStamina menuStamina;
	/// <summary>
	/// Latest server data; null until the first response, and UpdateNodes does nothing while it is
	/// null.
	/// </summary>
	AllianceQualification aq = null;
	void Start()
	{
		warNode = Resources.Load("Prefabs/WarNode");
	}
	void BlueSquad()
	{
		MenuSquad.squadID = blueID;
		MenuNavigator navigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
		MenuElements nextMenu = GameObject.Find("SquadMenu").GetComponent<MenuElements>();
		navigator.SetNextmenu(nextMenu);
	}
	void RedSquad()
	{
		MenuSquad.squadID = redID;
		MenuNavigator navigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
		MenuElements nextMenu = GameObject.Find("SquadMenu").GetComponent<MenuElements>();
		navigator.SetNextmenu(nextMenu);
	}
	void OnEnable()
	{
		aq = null;
		// With no territory from either source, it returns before subscribing or requesting
		// anything, so the menu shows no data.
		if (territory_id == 0)
		{
			if (SniperArena.current_territory_id != 0) territory_id = SniperArena.current_territory_id;
			else return;
		}

		WarTerritory wt = War.territories[territory_id];
		territory_name.text = Localization.GetTranslationForWord(Localization.GetWord("SQUAD_WAR_"+wt.name.ToString()));
		// The handler is registered before the request is sent, so the reply reaches
		// OnAllianceQualification.
		SocketServerLink.Instance.OnAllianceQualification += OnAllianceQualification;
		SocketServerLink.Instance.AllianceGetQualification(territory_id);
		blueButton.OnDown += BlueSquad;
		redButton.OnDown += RedSquad;
		InputEnabled(false);
	}
	
	void OnDisable()
	{
		InputEnabled(true);
		SocketServerLink.Instance.OnAllianceQualification -= OnAllianceQualification;
		StopCoroutine("Tick");
		is_ticking = false;
		blueButton.OnDown -= BlueSquad;
		redButton.OnDown -= RedSquad;
	}
	void SetNodeColor(LoadGameNodeButton warNodes_lgnb, Color color)
	{
		warNodes_lgnb.iconCircle.color = color;
		warNodes_lgnb.iconPlay.color = color;
		warNodes_lgnb.iconLock.color = color;
		warNodes_lgnb.iconCooldown.color = color;
	}
	
	/// <summary>
	/// Runs for the first response and for every refresh requested by UpdateNodes, each time
	/// rebuilding all node objects from scratch.
	/// </summary>
	void OnAllianceQualification(AllianceQualification _aq)
	{
		InputEnabled(true);
		aq = _aq;

		MenuStamina menuStamina = FindObjectOfType(typeof(MenuStamina)) as MenuStamina;
		
		// Destroy takes effect at the end of the frame; the warNodes array is replaced below, so
		// the old objects are no longer referenced.
		foreach (Transform c in WarNodesTransform) Destroy(c.gameObject);
		
		AllianceQualification.Pair p = aq.MyPair();
		int winner = 0;

		teamBlue.text = "TEAM BLUE";
		teamRed.text = "TEAM RED";
		scoreBlue.text = "0";
		scoreRed.text = "0";

		// When MyPair returns null the default labels and zero scores stay, and the user-mode view
		// replaces the player view.
		if (p != null)
		{
			teamBlue.text = p.name_1;
			teamRed.text  = p.name_2;
			blueID = p.id_1;
			redID  = p.id_2;
			blueIcon.spriteId = blueIcon.GetSpriteIdByName(Shop.emblems[p.emblem_1].name);
			redIcon.spriteId  = redIcon.GetSpriteIdByName(Shop.emblems[p.emblem_2].name);
			// Winner 1 marks the blue team and 2 the red team in the switch below; any other value
			// marks neither.
			winner = p.winner;
			scoreBlue.text = p.score_1.ToString();
			scoreRed.text  = p.score_2.ToString();
		}

		PlayerModeView.gameObject.SetActive(p != null);
		UserModeView.SetActive(p == null);

		PairsList[] pls = content.GetComponentsInChildren<PairsList>();
		if (pls != null) Array.ForEach(pls, (obj) => {
			obj.SetAllianceQualification(aq);
		});

		switch(winner)
		{
		case 1: teamBlue.text += "\n"+Localization.GetTranslationForWord (Localization.GetWord ("WAR_WINNER")); break;
		case 2: teamRed.text +=  "\n"+Localization.GetTranslationForWord (Localization.GetWord ("WAR_WINNER")); break;
		}

		// A positive qualify_winner shows the end text; otherwise the text gets the current round
		// and the maximum as arguments.
		if (aq.qualify_winner > 0)
		{
			qa_text.GetComponent<LocalizationTextMeshWithArgs>().SetWordIndex("QRM_END", null);
		}
		else
		{
			qa_text.GetComponent<LocalizationTextMeshWithArgs>().SetWordIndex("QRM_TEXT", new object[]{aq.qualify_round, aq.max_rounds});
		}

		List<WarNode> squads = new List<WarNode>();
		int warNodesCount = ServerData.TERRITORY_MAX_NODES(territory_id);
		
		for (int i = 0; i < warNodesCount; ++i)
		{
			WarNode wn = new WarNode();
			wn.id = i;
			wn.territory_id = territory_id;
			// Spreads nodes 200 apart around x = 0. With 3 nodes: -200, 0, 200. With 4 nodes the
			// extra 100 keeps them centred: -300, -100, 100, 300.
			wn.x = i*200 - 200*(warNodesCount/2) + (warNodesCount%2==0 ? 100 : 0);
			wn.y = 0;
			wn.owner = 0;
			wn.map = string.Empty;
			wn.is_base = false;
			wn.score = 0;
			wn.defenders_count = 0;
			wn.attackers_count = 0;
			squads.Add(wn);
		}
		
		// Rooms map to nodes by index; extra rooms are ignored and nodes without a room keep zero
		// counts and score.
		for (int i = 0; i < Mathf.Min(aq.rooms.Length, squads.Count); ++i)
		{
			WarNode wn = squads[i];
			AllianceQualification.Room r = aq.rooms[i];
			wn.score = r.score;
			wn.defenders_count = r.team_1;
			wn.attackers_count = r.team_2;
		}
		
		int cnt = squads.Count;
		warNodes = new GameObject[cnt];
		
		// The index i and id advance together, so both point at the same node.
		for (int i = 0, id = 0; i < cnt; ++i)
		{
			warNodes[i] = Instantiate(warNode) as GameObject;
			warNodes[i].transform.parent = WarNodesTransform;
			warNodes[i].transform.localPosition = new Vector3(squads[id].x, squads[id].y, 0);
			
			LoadGameNodeButton ok = warNodes[i].GetComponent<LoadGameNodeButton>();
			ok.node_id = squads[id].id;
			
			ok.lineTeamRed.transform.localPosition += new Vector3(0f, 45f, 0f);
			ok.lineTeamBlue.transform.localPosition += new Vector3(0f, 45f, 0f);
			
			ok.PlayersBlue.text = squads[id].defenders_count.ToString();
			ok.PlayersRed.text  = squads[id].attackers_count.ToString();
			
			// Owner is set to 0 above, so every node starts grey until UpdateNodes recolours it.
			Color color = Color.grey;
			if (squads[id].owner == 1)
				color = color_blue;
			else if (squads[id].owner == 2)
				color = color_red;
			
			ok.iconCircle.color = color;
			ok.iconPlay.color = color;
			ok.iconLock.color = color;
			ok.iconCooldown.color = color;
			
			ok.OnNodeClick = OnNodeClick;
			ok.stamina_cost = ServerData.GetStaminaCostForQA();
			ok.iconFlag.color = color;
			ok.iconFlag.gameObject.SetActive(squads[id].is_base);
			
			if (squads[id].id == 1)
				ok.iconFlag.transform.localPosition = new Vector3(-90, ok.iconFlag.transform.localPosition.y, ok.iconFlag.transform.localPosition.z);
			
			// The sign of the score picks the side: positive shows the red bar, negative the blue
			// one, with an x scale of abs(score)/10. For example, -35 gives a blue bar scaled 3.5.
			int percent = squads[id].score;
			
			if (percent == 0)
			{
				ok.lineTeamRed.gameObject.SetActive(false);
				ok.lineTeamBlue.gameObject.SetActive(false);
			}
			else
			{
				if (percent > 0)
				{
					ok.lineTeamRed.gameObject.SetActive(true);
					ok.lineTeamBlue.gameObject.SetActive(false);
					ok.lineTeamRed.transform.localScale = new Vector3(Math.Abs((float)percent) / 10f, 1.0f, 1.0f);
				}
				else
				{
					ok.lineTeamBlue.gameObject.SetActive(true);
					ok.lineTeamRed.gameObject.SetActive(false);
					ok.lineTeamBlue.transform.localScale = new Vector3(Math.Abs((float)percent)/10f, 1.0f, 1.0f);
				}
			}
			
			ok.timer.gameObject.SetActive(false);
			
			++id;
		}
		
		// The first response starts the ticking; later ones refresh the nodes at once instead.
		if (!is_ticking)
			StartCoroutine("Tick");
		else
			UpdateNodes();
	}
	
	/// <summary>
	/// Repeats by starting a new instance of itself after each one-second wait; OnDisable stops it
	/// by name and clears is_ticking.
	/// </summary>
	IEnumerator Tick()
	{
		is_ticking = true;
		UpdateNodes();
		yield return new WaitForSeconds(1.0f);
		StartCoroutine("Tick");
	}
	
	void UpdateNodes()
	{
		if (aq != null)
		{
			int next_qa = Util.ToSeconds(aq.round_start);
			int round_end = next_qa + ServerData.TERRITORY_QUALIFY_ROUND_INTERVAL;
			DateTime d = Util.Now();
			// Both values are measured against the current time of day in seconds. The timer
			// counts down to the round start while that is ahead, then to round_end, and then
			// shows nothing.
			int start = next_qa-(int)d.TimeOfDay.TotalSeconds;
			int end = round_end-(int)d.TimeOfDay.TotalSeconds;
			timer.text = start >= 0 ? Util.TimeToString(start) : end >= 0 ? Util.TimeToString(end) : string.Empty;
			long curr_time = Util.GetUTCUnixTimeMSecs();
			// Requests again once more than 10 s have passed since the snapped stamp. For example,
			// a request at 123456 ms stores 120500, so the next one goes out after 130500.
			if (curr_time - last_update > 10000)
			{
				SocketServerLink.Instance.AllianceGetQualification(territory_id);
				last_update = Util.GetUTCUnixTimeMSecs()/10000*10000 + 500;
			}
			int cnt = aq != null ? aq.rooms.Length : 0;
			for (int i = 0; i < cnt; ++i)
			{
				LoadGameNodeButton lgnb;
				
				// Stops at the first node whose lookup throws, for instance when rooms outnumber
				// the nodes that were built.
				try { lgnb = warNodes[i].GetComponent<LoadGameNodeButton>(); } catch (Exception) { break; }

				AllianceQualification.Room r = aq.rooms[i];
				AllianceQualification.Pair p = aq.MyPair();

				lgnb.timer.gameObject.SetActive(false);
				lgnb.lineTeamRed.gameObject.SetActive(r.score > 0);
				lgnb.lineTeamBlue.gameObject.SetActive(r.score < 0);

				// A node is playable only if the player's pair has no winner yet, the room has
				// free space, and end lies between INTERVAL - ROUND_TIME and INTERVAL. That is the
				// first ROUND_TIME seconds after the round start.
				bool isActive = p != null && p.winner == 0 && r.IsFreeSpace && end <= ServerData.TERRITORY_QUALIFY_ROUND_INTERVAL && end >= (ServerData.TERRITORY_QUALIFY_ROUND_INTERVAL-ServerData.TERRITORY_QUALIFY_ROUND_TIME);

				SetNodeColor(lgnb, isActive ? Color.white : Color.grey);

				lgnb.iconPlay.gameObject.SetActive(isActive);
				lgnb.iconLock.gameObject.SetActive(!isActive);
			}
		}
	}
	
	/// <summary>
	/// Assigned to every node button. loadstarted stays true until Load finishes or the error
	/// handler resets it.
	/// </summary>
	public void OnNodeClick(int node_id)
	{
		loadstarted = true;
		InputEnabled(false);
		SocketServerLink.Instance.OnAllianceEnterQualificationOk += OnAttackOk;
		SocketServerLink.Instance.OnAllianceEnterQualificationFailed += OnAttackError;

		Debug.Log(territory_id.ToString());
		Debug.Log(territory_name.text.ToString());
		SocketServerLink.Instance.AllianceEnterQualification(territory_id, node_id);
	}

	/// <summary>
	/// Toggles global tk2d input, the content and the spinner together, so the spinner shows
	/// exactly while input is blocked.
	/// </summary>
	void InputEnabled(bool inputEnabled)
	{
		tk2dUIManager.Instance.InputEnabled = inputEnabled;
		content.SetActive(inputEnabled);
		spiner.SetActive(!inputEnabled);
	}
	
	/// <summary>
	/// Both result handlers are removed before loading, so a later click subscribes fresh ones
	/// instead of stacking them.
	/// </summary>
	void OnAttackOk(string map)
	{

			Sounds.gameMenu.PlaySound("button_battle");
			
			SocketServerLink.Instance.OnAllianceEnterQualificationOk -= OnAttackOk;
			SocketServerLink.Instance.OnAllianceEnterQualificationFailed -= OnAttackError;
			StartCoroutine("Load", map);

	}
	
	/// <summary>
	/// Undoes the subscriptions and input block from OnNodeClick before showing the localized error
	/// dialog.
	/// </summary>
	void OnAttackError()
	{
		
		SocketServerLink.Instance.OnAllianceEnterQualificationOk -= OnAttackOk;
		SocketServerLink.Instance.OnAllianceEnterQualificationFailed -= OnAttackError;
		loadstarted = false;
		InputEnabled(true);
		MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
		dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("ATTACK_ERROR_DIALOG_HEADER")));
		dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("ATTACK_ERROR_DIALOG_TEXT")));
		dialog.Show();
	}
	
	/// <summary>
	/// After a half-second delay, it stores the map and battle mode 2 for the arena, spends the
	/// map's stamina cost and switches to the Matchmaking scene.
	/// </summary>
	IEnumerator Load(string map)
	{
		yield return new WaitForSeconds(0.5f);
		SniperArena.gametoload = map;
		SniperArena.battle_mode = 2;
		loadstarted = false;
		Stamina.Use(ServerData.GetStaminaCost(SniperArena.gametoload));
		InputEnabled(true);
		SceneManager.LoadScene("Matchmaking");
	}
}
