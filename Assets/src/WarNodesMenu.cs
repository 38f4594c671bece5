/*
 * Shows one war territory, or the tournament territory, as a map of node buttons joined by
 * connection sprites. It also shows the two squads with their emblems, a countdown to prime time,
 * and timers and icons for each node. Enabling the menu subscribes to the socket's node-update
 * event and requests the nodes. Each update rebuilds every node and connection, then starts the
 * one-second Tick chain, or refreshes node states directly if Tick is already running. Clicking a
 * node sends an attack request and locks input. On success the menu sets the map and battle mode,
 * spends stamina and loads Matchmaking.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class WarNodesMenu : MonoBehaviour
{
	Color color_red;
	Color color_blue;
	UnityEngine.Object warNode;
	UnityEngine.Object warConnection;
	GameObject[] warNodes;
	GameObject[] warConnections;

	/// <summary>
	/// Time in Unix milliseconds of the last node update received; UpdateNodes compares it with the
	/// current time to decide whether to request nodes again.
	/// </summary>
	long last_update = 0;
	/// <summary>
	/// True while the Tick chain runs, so OnNodesUpdate never starts a second chain.
	/// </summary>
	bool is_ticking = false;

	public int territory_id;
	/// <summary>
	/// Encoded as HHMM, which Tick splits with /100 and %100; for example 2030 plus 45 gives 2075,
	/// read as 20 h 75 min, which is 21:15.
	/// </summary>
	public int prime_time;
	public tk2dTextMesh territory_name;
	public tk2dTextMesh timer;
	public tk2dTextMesh teamBlue;
	public tk2dTextMesh teamRed;
	public tk2dUIItem blueButton;
	public tk2dUIItem redButton;
	public tk2dSprite blueIcon;
	public tk2dSprite redIcon;
	/// <summary>
	/// Squad ids filled by OnNodesUpdate from the owner (blue) and attacker (red), read by
	/// BlueSquad and RedSquad.
	/// </summary>
	private int blueID;
	private int redID;



	public Transform WarNodesTransform;
	public bool is_tournament;
	public GameObject loadinggo;
	public Transform spiner;
	public float angle;

	public bool loadstarted = false;
	public MenuStamina menuStamina = null;

	public WarNodesMenu()
	{
		// Channels are in the 0–1 range, so byte-style values are divided by 255.
		color_red = new Color(255f / 255f, 0f / 255f, 0f / 255f, 1);
		color_blue = new Color(0f / 255f, 0.73f, 255f / 255f, 1);
	}

	void Start()
	{
		// The loaded prefabs are instantiated for each node and connection in OnNodesUpdate.
		warNode = Resources.Load("Prefabs/WarNode");
		warConnection = Resources.Load("Prefabs/WarConnection");
	}

	/// <summary>
	/// Stores the owner squad id in the static MenuSquad.squadID before navigating, so the squad
	/// menu opens on that squad.
	/// </summary>
	void BlueSquad()
	{
		MenuSquad.squadID = blueID;
		MenuNavigator navg = (MenuNavigator)FindObjectOfType(typeof(MenuNavigator));
		MenuElements squadmenu = GameObject.Find("SquadMenu").GetComponent<MenuElements>();
		navg.SetNextmenu(squadmenu);
	}

	void RedSquad()
	{
		MenuSquad.squadID = redID;
		MenuNavigator navg = (MenuNavigator)FindObjectOfType(typeof(MenuNavigator));
		MenuElements squadmenu = GameObject.Find("SquadMenu").GetComponent<MenuElements>();
		navg.SetNextmenu(squadmenu);
	}


	void OnEnable()
	{
		WarTerritory wt;
		if (is_tournament)
		{
			prime_time = Tournament.registration + 45;
			territory_name.text = Localization.GetTranslationForWord(Localization.GetWord("TOURNAMENT_SLIDER"));
			wt = Tournament.territory;
		}
		else
		{
			// With no territory set, the menu falls back to the current territory; if there is
			// none, it returns before subscribing or requesting anything.
			if (territory_id == 0)
			{
				if (SniperArena.current_territory_id != 0)
					territory_id = SniperArena.current_territory_id;
				else
					return;
			}

			wt = War.territories[territory_id];
			prime_time = wt.prime_time + 45;
			territory_name.text = Localization.GetTranslationForWord(Localization.GetWord("SQUAD_WAR_" + wt.name));
			teamBlue.text = wt.owner_squad_name;
		}

		// Subscribes before sending the request, so the reply cannot arrive before the handler is
		// attached.
		SocketServerLink.Instance.OnNodesUpdate += OnNodesUpdate;
		SocketServerLink.Instance.WarGetNodes(territory_id, is_tournament ? Tournament.instance_id : 0);

		blueButton.OnDown += BlueSquad;
		redButton.OnDown += RedSquad;
	}

	void OnDisable()
	{
		SocketServerLink.Instance.OnNodesUpdate -= OnNodesUpdate;
		// Tick was started by name, so it is stopped by name.
		StopCoroutine("Tick");
		is_ticking = false;
		// The tournament flag is cleared here, so it must be set again before every enable.
		is_tournament = false;

		blueButton.OnDown -= BlueSquad;
		redButton.OnDown -= RedSquad;
	}

	void Update()
	{
		spiner.Rotate(new Vector3(0, 0, angle * Time.deltaTime));
	}

	void OnNodesUpdate()
	{
		last_update = Util.GetUTCUnixTimeMSecs();

		MenuStamina stamina_menu = (MenuStamina)FindObjectOfType(typeof(MenuStamina));

		// Removes the previous build's nodes and connections before the new ones are created.
		foreach (Transform child in WarNodesTransform)
		{
			Destroy(child.gameObject);
		}

		WarTerritory wt = is_tournament ? Tournament.territory : War.territories[territory_id];
		teamRed.text = wt.attacker_squad_name;

		teamBlue.text = wt.owner_squad_name.ToString();
		redID = wt.attacker_squad_id;
		blueID = wt.owner_squad_id;
		redIcon.spriteId = redIcon.GetSpriteIdByName(Shop.emblems[wt.attacker_squad_emblem_id].name);
		blueIcon.spriteId = blueIcon.GetSpriteIdByName(Shop.emblems[wt.owner_squad_emblem_id].name);
		

		// A winner of 1 labels the owner (blue) and 2 labels the attacker (red); any other value
		// adds no label.
		switch (wt.winner)
		{
			case 1:
				teamBlue.text += "\n" + Localization.GetTranslationForWord(Localization.GetWord("WAR_WINNER"));
				break;
			case 2:
				teamRed.text += "\n" + Localization.GetTranslationForWord(Localization.GetWord("WAR_WINNER"));
				break;
		}

		// Nodes are read with keys 1..n, while warNodes is zero-based, so node k lives in
		// warNodes[k-1].
		int n = wt.nodes.Count;
		warNodes = new GameObject[n];
		for (int i = 0; i < n; ++i)
		{
			warNodes[i] = Instantiate(warNode) as GameObject;
			warNodes[i].transform.parent = WarNodesTransform;
			warNodes[i].transform.localPosition = new Vector3(wt.nodes[i + 1].x, wt.nodes[i + 1].y, 0);
				
			LoadGameNodeButton lgnb = warNodes[i].GetComponent<LoadGameNodeButton>();
			lgnb.node_id = wt.nodes[i + 1].id;



			lgnb.PlayersBlue.text = wt.nodes[i + 1].defenders_count.ToString();
			lgnb.PlayersRed.text = wt.nodes[i + 1].attackers_count.ToString();

			var color = Color.grey;
			if (wt.nodes[i + 1].owner == 1) // Owner is not AttackingTeam
				color = color_blue;
			else if (wt.nodes[i + 1].owner == 2) // Owner is AttackingTeam
				color = color_red;

			lgnb.iconCircle.color = color;
			lgnb.iconPlay.color = color;
			lgnb.iconLock.color = color;
			lgnb.iconCooldown.color = color;

			lgnb.OnNodeClick = OnNodeClick;
			string map = wt.nodes[i + 1].map;
			lgnb.stamina_cost = ServerData.MATCH_ENERGY_COST;
			if (map != null)
				lgnb.stamina_cost = ServerData.GetStaminaCost(map);

			lgnb.iconFlag.color = color;
			lgnb.iconFlag.gameObject.SetActive(wt.nodes[i + 1].is_base);

			// Base flags of nodes with ids 1 to 7 are moved to x = -90.
			if (wt.nodes[i + 1].id >= 1
				&& wt.nodes[i + 1].id <= 7)
				lgnb.iconFlag.transform.localPosition = new Vector3(-90, lgnb.iconFlag.transform.localPosition.y, lgnb.iconFlag.transform.localPosition.z);

			// The sign of score picks the bar, and its length is |score|/10; for example 25 shows
			// a red bar at scale 2.5, and -5 shows a blue bar at 0.5.
			int score = wt.nodes[i + 1].score;
			if (score == 0)
			{
				lgnb.lineTeamRed.gameObject.SetActive(false);
				lgnb.lineTeamBlue.gameObject.SetActive(false);
			}
			else if (score > 0)
			{
				lgnb.lineTeamRed.gameObject.SetActive(true);
				lgnb.lineTeamBlue.gameObject.SetActive(false);
				lgnb.lineTeamRed.transform.localScale = new Vector3(Math.Abs(score) / 10f, 1f, 1f);
			}
			else
			{
				lgnb.lineTeamBlue.gameObject.SetActive(true);
				lgnb.lineTeamRed.gameObject.SetActive(false);
				lgnb.lineTeamBlue.transform.localScale = new Vector3(Math.Abs(score) / 10f, 1f, 1f);
			}
		}


		int m = wt.connections.Count;
		Debug.Log("nodes count:" + m);
		warConnections = new GameObject[m];

		for (int j = 0; j < m; j++)
		{
			// Connection endpoints are 1-based node ids, mapped to the zero-based array index.
			GameObject curNode1 = warNodes[wt.connections[j].node_1 - 1];
			GameObject curNode2 = warNodes[wt.connections[j].node_2 - 1];

			warConnections[j] = Instantiate(warConnection) as GameObject;
			warConnections[j].transform.parent = WarNodesTransform;
			// The connection sprite is centred on the midpoint of its two nodes.
			warConnections[j].transform.localPosition = new Vector3((curNode1.transform.localPosition.x + curNode2.transform.localPosition.x) / 2, (curNode1.transform.localPosition.y + curNode2.transform.localPosition.y) / 2, 0);
			Vector2 v1 = new Vector2(curNode2.transform.localPosition.x - curNode1.transform.localPosition.x, curNode2.transform.localPosition.y - curNode1.transform.localPosition.y);
			Vector2 v2 = new Vector2(1, 0);
			// Vector2.Angle is unsigned (0–180), so a downward vector is mirrored to 360 minus the
			// angle; for example (0,-10) gives 90, then 270.
			float angle = Vector2.Angle(v1, v2);
			if (v1.y < 0) angle = 360 - angle;
			warConnections[j].transform.localRotation = Quaternion.Euler(0, 0, angle);

			tk2dSlicedSprite sprite = warConnections[j].GetComponent<tk2dSlicedSprite>();
			float fullLength = Mathf.Sqrt(Mathf.Pow(curNode1.transform.localPosition.x - curNode2.transform.localPosition.x, 2) + Mathf.Pow(curNode1.transform.localPosition.y - curNode2.transform.localPosition.y, 2));
			// The line is shortened by 120 units, so nodes 300 apart get a sprite 180 long.
			fullLength -= 120f;
			sprite.dimensions = new Vector2(fullLength, sprite.dimensions.y);
		}

		// Tick already calls UpdateNodes on its next run, so only a stopped chain is restarted.
		if (!is_ticking)
			StartCoroutine("Tick");
		else
			UpdateNodes();
	}

	/// <summary>
	/// Each run reschedules itself through StartCoroutine after one second instead of looping, and
	/// it ends for good once the countdown reaches zero.
	/// </summary>
	IEnumerator Tick()
	{
		is_ticking = true;

		UpdateNodes();

		var now_msec = Util.GetUTCUnixTimeMSecs();
		// The ticks count from year 1 rather than 1970, but the two dates differ by whole days, so
		// the hour, minute and second still match UTC time of day.
		System.DateTime now = new System.DateTime(now_msec * System.TimeSpan.TicksPerMillisecond, System.DateTimeKind.Utc);
		int hourNow = now.Hour;
		int minuteNow = now.Minute;
		int secondNow = now.Second;

		int hourPT = prime_time / 100;
		int minutePT = prime_time % 100;

		// Seconds left until prime time today, clamped at zero; for example prime time 2045 at
		// 20:30:10 gives 74700 - 73810 = 890, shown as 0:14:50.
		int delta = hourPT * 3600 + minutePT * 60 - (hourNow * 3600 + minuteNow * 60 + secondNow);
		if (delta < 0)
			delta = 0;

		int hour = delta / 3600;
		int minute = (delta % 3600) / 60;
		int second = delta % 60;

		timer.text = string.Empty + hour + ":" +
					 string.Format("{0:00}", minute) + ":" +
					 string.Format("{0:00}", second);

		// At zero, every node is set to the locked state and the chain stops with is_ticking
		// cleared.
		if (delta <= 0)
		{
			DisableNodes();
			is_ticking = false;
			yield break;
		}

		yield return new WaitForSeconds(1);
		StartCoroutine("Tick");
	}

	private void UpdateNodes()
	{
		WarTerritory wt = is_tournament ? Tournament.territory : War.territories[territory_id];

		long now = Util.GetUTCUnixTimeMSecs();
		// Viewers outside both squads re-request the nodes once the data is over 60 s old; members
		// of either squad re-request once it is over 10 s old.
		if (now - last_update > 60 * 1000)
		{
			if (SAUser.squad == null ||
				(SAUser.squad.GetAllianceID() != wt.attacker_squad_id && SAUser.squad.GetAllianceID() != wt.owner_squad_id))
				SocketServerLink.Instance.WarGetNodes(territory_id, is_tournament ? Tournament.instance_id : 0);
		}
		if (now - last_update > 10 * 1000)
		{
			if (SAUser.squad != null)
			{
				if (SAUser.squad.GetAllianceID() == wt.attacker_squad_id ||
					SAUser.squad.GetAllianceID() == wt.owner_squad_id)
					SocketServerLink.Instance.WarGetNodes(territory_id, is_tournament ? Tournament.instance_id : 0);
			}
		}

		int n = wt.nodes.Count;
		for (int i = 0; i < n; i++)
		{
			LoadGameNodeButton lgnb;
			// If warNodes has no entry for this index, or is null, the exception ends the loop
			// instead of updating the node.
			try
			{
				 lgnb = warNodes[i].GetComponent<LoadGameNodeButton>();
			}
			catch (System.Exception)
			{
				break;
			}
			int t1 = wt.nodes[i + 1].GetBattleTimeLeft();
			int t2 = wt.nodes[i + 1].GetCooldownTimeLeft();

			// A running battle timer wins over the cooldown; when neither is running the time
			// stays 0.
			int time = 0;
			if (t1 >= 0)
				time = t1;
			else if (t2 >= 0)
				time = t2;

			// Seconds are shown as mm:ss by adding them to the epoch; for example 125 becomes
			// 02:05.
			System.DateTime curTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
			curTime = curTime.AddSeconds(time);

			bool visibleTimer = t1 > 0 || t2 > 0;
			lgnb.timer.gameObject.SetActive(visibleTimer);
			if (visibleTimer)
				lgnb.timer.text = string.Format("{0:00}", curTime.Minute)
								   + ":" + string.Format("{0:00}", curTime.Second);

			int score = wt.nodes[i + 1].score;

			lgnb.PlayersBlue.gameObject.SetActive(visibleTimer);
			lgnb.PlayersRed.gameObject.SetActive(visibleTimer);
			lgnb.lineTeamRed.gameObject.SetActive(visibleTimer && score > 0);
			lgnb.lineTeamBlue.gameObject.SetActive(visibleTimer && score < 0);

			// The play icon shows when the node can be attacked; otherwise the cooldown icon shows
			// while the cooldown runs, and the lock icon shows when it does not.
			bool can_attack = wt.CanAttackNode(i + 1);
			lgnb.iconPlay.gameObject.SetActive(can_attack);
			lgnb.iconLock.gameObject.SetActive(!can_attack && !(t2 > 0));
			lgnb.iconCooldown.gameObject.SetActive(!can_attack && t2 > 0);
		}
	}

	/// <summary>
	/// Repeats UpdateNodes with both timers at zero and no attack allowed, so every node hides its
	/// timer, counts and bars and shows the lock icon.
	/// </summary>
	void DisableNodes()
	{
		for (int i = 0; i < warNodes.Length; i++)
		{
			LoadGameNodeButton lgnb = warNodes[i].GetComponent<LoadGameNodeButton>();
			int t1 = 0;
			int t2 = 0;
			int time = 0;
			if (t1 >= 0)
				time = t1;
			else if (t2 >= 0)
				time = t2;

			System.DateTime curTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
			curTime = curTime.AddSeconds(time);

			bool visibleTimer = t1 > 0 || t2 > 0;
			lgnb.timer.gameObject.SetActive(visibleTimer);
			if (visibleTimer)
				lgnb.timer.text = string.Format("{0:00}", curTime.Minute)
								   + ":" + string.Format("{0:00}", curTime.Second);

			int score = 0;

			lgnb.PlayersBlue.gameObject.SetActive(visibleTimer);
			lgnb.PlayersRed.gameObject.SetActive(visibleTimer);
			lgnb.lineTeamRed.gameObject.SetActive(visibleTimer && score > 0);
			lgnb.lineTeamBlue.gameObject.SetActive(visibleTimer && score < 0);

			bool can_attack = false;
			lgnb.iconPlay.gameObject.SetActive(can_attack);
			lgnb.iconLock.gameObject.SetActive(!can_attack && !(t2 > 0));
			lgnb.iconCooldown.gameObject.SetActive(!can_attack && t2 > 0);
		}
	}

	int attack_node_id;
	/// <summary>
	/// Set as each node's click callback. It shows the loading overlay, blocks input and leaves a
	/// running game. It then subscribes to the result events for this request.
	/// </summary>
	public void OnNodeClick(int node_id)
	{
		loadstarted = true;
		attack_node_id = node_id;
		InputEnabled(false);
		if (SniperArena.currentSceneName == SniperArena.SceneNames.Game)
			SocketServerLink.Instance.ForceLeaveGame();
		SocketServerLink.Instance.OnWarAttackOk += OnAttackOk;
		SocketServerLink.Instance.OnWarAttackError += OnAttackError;

		Debug.Log(territory_id.ToString());
		Debug.Log(territory_name.text.ToString());

		SocketServerLink.Instance.WarAttackNode(territory_id, node_id, is_tournament ? Tournament.instance_id : 0);
	}

	void InputEnabled(bool inputEnabled)
	{
		tk2dUIManager.Instance.InputEnabled = inputEnabled;
		loadinggo.SetActive(!inputEnabled);
	}

	/// <summary>
	/// Both handlers are removed, so the next click subscribes them again exactly once.
	/// </summary>
	void OnAttackOk(string map)
	{
		Sounds.gameMenu.PlaySound("button_battle");
		SocketServerLink.Instance.OnWarAttackOk -= OnAttackOk;
		SocketServerLink.Instance.OnWarAttackError -= OnAttackError;

		StartCoroutine("load", map);
	}

	void OnAttackError()
	{
		SocketServerLink.Instance.OnWarAttackOk -= OnAttackOk;
		SocketServerLink.Instance.OnWarAttackError -= OnAttackError;

		loadstarted = false;
		InputEnabled(true);
		// Show error message.
		MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
		dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("ATTACK_ERROR_DIALOG_HEADER")));
		dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("ATTACK_ERROR_DIALOG_TEXT")));
		dialog.Show();
	}

	/// <summary>
	/// After half a second, this uses the node's own map unless the server sent a non-empty one.
	/// Stamina is charged for whichever map is chosen.
	/// </summary>
	IEnumerator load(string map)
	{
		yield return new WaitForSeconds(0.5f);
		War.territory_id = territory_id;
		WarTerritory wt = is_tournament ? Tournament.territory : War.territories[territory_id];

		// Here attack_node_id is used directly as the node key, unlike the i + 1 indexing above.
		SniperArena.gametoload = wt.nodes[attack_node_id].map;
		if (map != string.Empty)
			SniperArena.gametoload = map;
		SniperArena.battle_mode = is_tournament ?
								  (int)SniperArena.BattleMode.SquadTournament : (int)SniperArena.BattleMode.SquadWar;

		loadstarted = false;
		Stamina.Use(ServerData.GetStaminaCost(SniperArena.gametoload));
		InputEnabled(true);
		SceneManager.LoadScene("Matchmaking");
	}
}
