/*
 * Fills the squad wars panel. It shows a header for a given squad or the user's own squad, a
 * current-war block, and a scrolled list of previous wars. Both On overloads clear the list and
 * start GetSquadInfo. While inprocess is set, a second call does nothing. Otherwise it waits 0.25
 * s and builds the panel. The panel also listens to SocketServerLink.OnSquadDataOk while enabled,
 * so squad data arriving from the server rebuilds it. The war rows are filled from values set
 * inside OnGetSquadInfo.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

public class MenuSquadBattles : MonoBehaviour
{
	public tk2dSprite SquadEmblem;
	public tk2dTextMesh PlayersTextMesh;
	public tk2dTextMesh WinsTextMesh;
	public tk2dTextMesh SquadNameTextMesh;
	public SquadWarElement CurrentWar;
	public Transform PreviousWarsAnchor;

	public GameObject loadinggo;
	public GameObject contentgo;
	public GameObject warPrefab;
    public GameObject seperatorPrefab;
	public tk2dUIScrollableArea scroll;
	private bool inprocess;

	public GameObject WarRulesGO;
	public GameObject FindEnemyBlock;
	public tk2dUIItem FindEnemyButton;
	public tk2dUIItem WarRulesButton;
	public tk2dUIItem WarRulesCloseButton;
	[HideInInspector]
	public int squadID;

	public int MaxWars = 20;

	private void Awake()
	{
		// The rules panel opens and closes on press-down of its buttons.
		FindEnemyButton.OnDown += FindEnemy;
		WarRulesButton.OnDown += WarRules;
		WarRulesCloseButton.OnDown += WarRulesClose;
	}

	private void OnEnable()
	{
		loadinggo.SetActive(true);
		contentgo.SetActive(false);

		On();

		// The subscription is made after the first build, and OnDisable removes it. The On
		// overload that matches the event's delegate type is the one bound.
		SocketServerLink.Instance.OnSquadDataOk += On;

		WarRulesGO.SetActive(false);
	}

	public void On(Squad squad)
	{
		Reset();
		StartCoroutine(GetSquadInfo(squad));
	}

	public void On()
	{
		Reset();
		StartCoroutine(GetSquadInfo());
	}

	public void Reset()
	{
		System.Collections.Generic.List<GameObject> children = new System.Collections.Generic.List<GameObject>();
		foreach (Transform child in scroll.contentContainer.transform)
		{
			children.Add(child.gameObject);
		}
		children.ForEach(child => Destroy(child));
	}

	private void OnDisable()
	{
		// Clearing inprocess lets the next enable start a new build.
		StopCoroutine("GetSquadInfo");
		inprocess = false;
		if (SocketServerLink.Instance != null)
			SocketServerLink.Instance.OnSquadDataOk -= On;
	}

	private IEnumerator GetSquadInfo(Squad otherSquad = null)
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

	private void OnGetSquadInfo(Squad otherSquad = null)
	{
		int pos = 0;
		
		#region Current war
		// A passed squad takes precedence over SAUser.squad. When both are null, the header is
		// left as it was.
		if (otherSquad != null || SAUser.squad != null)
		{

			Squad squad = otherSquad ?? SAUser.squad;
			// Records the shown squad's id in squadID.
			squadID = squad.id;
			SquadEmblem.gameObject.SetActive(true);
			// The emblem sprite is found by the name of the Shop.emblems entry at the squad's
			// emblem_id.
			SquadEmblem.spriteId = SquadEmblem.GetSpriteIdByName(Shop.emblems[squad.emblem_id].name);



			PlayersTextMesh.text = squad.members.Count + " " + Localization.GetTranslationForWord(Localization.GetWord("TOTAL_SQUAD_PLAYERS"));
			WinsTextMesh.text = Localization.GetTranslationForWord(Localization.GetWord("TOTAL_WAR_WINS")) + ": " + squad.wins;
			SquadNameTextMesh.text = squad.name;

		}

		bool hasWar = true;
		if (hasWar)
		{
			CurrentWar.gameObject.SetActive(true);

			// move down scroll
			scroll.transform.position = PreviousWarsAnchor.position;

			// The date is formatted with the culture of the current language and uppercased. In an
			// English culture this gives "01 MAY 2014".
			string dateString = string.Format(CultureInfo.CreateSpecificCulture(Localization.currentLanguage.ToString()),
				"{0:dd MMM yyyy}", new System.DateTime(2014, 5, 1)).ToUpper();


			CurrentWar.Init(
				dateString,
				"ULTRA SQUAD", //their squad name
				100, //players
				1, //wins
				1, //points
				100, //points needed
				2,
				true); //state

		}
		else
		{

			CurrentWar.gameObject.SetActive(false);

			// move down scroll
			scroll.transform.position = CurrentWar.transform.position;
		}

		#endregion

		#region previous wars
		// get history
		int count = 30;
		// The row count is capped by MaxWars. With the default of 20, 30 becomes 20.
		if (count > MaxWars)
			count = MaxWars;

		// Seperator
		if (count > 0)
		{
			// One separator heads the list, placed only when there is at least one row.
			GameObject seperatorElement = (GameObject)Instantiate(seperatorPrefab);
			seperatorElement.transform.parent = scroll.contentContainer.transform;
			seperatorElement.transform.localPosition = new Vector3(338, -17.74453f, 0);
		}

		for (int i = 0; i < count; i++)
		{
			GameObject squadElement = (GameObject)Instantiate(warPrefab);
			squadElement.transform.parent = scroll.contentContainer.transform;
			// Rows are 99.9 units apart, going down, so pos 3 sits at y = -299.7.
			squadElement.transform.localPosition = new Vector3(0, pos * 99.9f * -1, 0);

			SquadWarElement se = squadElement.GetComponent<SquadWarElement>();

			pos++;

			string dateString = string.Format(CultureInfo.CreateSpecificCulture(Localization.currentLanguage.ToString()),
				"{0:dd MMM yyyy}", new System.DateTime(2014, 4, 15)).ToUpper();

			string dateString2 = string.Format(CultureInfo.CreateSpecificCulture(Localization.currentLanguage.ToString()),
				"{0:dd MMM yyyy}", new System.DateTime(2014, 6, 30)).ToUpper();

			// Random.Range with integer bounds excludes the upper one, so the last flag is true or
			// false with equal chance.
			se.Init(
				dateString + " - " + dateString2,
				"ENEMY SQUAD", //their squad name
				22, //players
				100, //wins
				300, //points
				124, //points needed
				3,
				(Random.Range(0, 2) == 0)); //state
		}
		#endregion


		loadinggo.SetActive(false);
		contentgo.SetActive(true);

		if (pos > 0)
		{
			// Without a current war, the content length is cut by one row height.
			scroll.ContentLength = scroll.MeasureContentLength();
			if (!hasWar)
				scroll.ContentLength -= 99.9f;
			scroll.Value = 1;
			scroll.contentContainer.transform.localPosition = new Vector3(0, 0, 0);
		}

		// Releases the guard so the next On call can rebuild.
		inprocess = false;
	}

	private void FindEnemy()
	{

	}

	private void WarRules()
	{
		WarRulesGO.SetActive(true);
	}

	private void WarRulesClose()
	{
		WarRulesGO.SetActive(false);
	}
}
