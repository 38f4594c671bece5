/*
 * Fills a scrollable list with achievement rows for one category, for either the local user or a
 * viewed profile, and keeps a completion counter and the VIP progress current. OnEnable picks the
 * category from currentSection, clears the list and chooses the user id from the navigator
 * history. It then either uses the local achievements at once, or requests another player's and
 * waits for OnPlayerProfileAchievements. Both paths reach On, which runs GetAchivements. The
 * inprocess flag lets only one build run until OnGetAchivements finishes or the component is
 * disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuAchivements : MonoBehaviour
{
	public AchivementsMenuBase.Sections currentSection;
	public GameObject achivementsTabs;
	public GameObject achivementsHeader;
	public GameObject loadinggo;
	public GameObject contentgo;
	public tk2dUIScrollableArea scroll;
	public float angle;
	public Transform spiner;
	public tk2dTextMesh outOfLabel;
	public tk2dTextMesh currentVIP;
	public tk2dTextMesh nextVIP;
	public tk2dUIProgressBar progressBarVIP;
	public tk2dTextMesh progressLabel;
	public GameObject achivementrowprefab;
	public int maxCharValue;

	private GameObject myrowinlistgo;
	private bool inprocess = false;
	private Achievements achievements;

	/// <summary>
	/// Static, so the chosen user id is shared by every instance and kept across disables.
	/// </summary>
	public static long id;
	public MenuNavigator menuNavigator;
	public BoxCollider boxColliderFix;
	public tk2dSlicedSprite BG;

	/// <summary>
	/// 0 for the achievements section and 1 for VIP. Only rows whose category matches are listed.
	/// </summary>
	public int ordered_category = 0;

	public static MenuAchivements Instance;

	/// <summary>
	/// When it matches a listed row, that row's y is recorded and the field is cleared, so it is
	/// used at most once.
	/// </summary>
	public static AchievementStages NavigateTo = null;

	private void Awake ()
	{
		Instance = this;
	}

	/// <summary>
	/// Destroys every row under the scroll content and shows the loading view in place of the list.
	/// </summary>
	public void Reset ()
	{
		var objectsToDelete = new List<GameObject> ();
		foreach (Transform tform in scroll.contentContainer.transform) {
			objectsToDelete.Add (tform.gameObject);
		}
		objectsToDelete.ForEach (child => {
			Destroy (child);
		});

		myrowinlistgo = null;

		loadinggo.SetActive (true);
		contentgo.SetActive (false);	
	}

	public void OnGetAchivements ()
	{
		float yPos = 0;
		int count = 0;
		float scrollToPos = -1;

		// yPos starts at 100 and each row is placed after its height is subtracted, so the first
		// row sits at -94 (short text) or -152.2 (tall text).
		yPos -= 100;
		yPos *= -1;

		foreach (AchievementStages currItem in achievements.sorted_achievements) {
			if (ordered_category == currItem.Current.category) {
				GameObject obj = (GameObject)Instantiate (achivementrowprefab);
				obj.transform.parent = scroll.contentContainer.transform;
	
				AchivementItemRow row = obj.GetComponent<AchivementItemRow> ();
	
				string value = Localization.GetTranslationForWord (Localization.GetWord (currItem.Current.name + "_NAME")) +  " / " + Localization.GetTranslationForWord (Localization.GetWord (currItem.Current.name + "_DESC"));
				row.achivName.text = value;
				row.achivName.Commit ();
					
				// Rows whose estimated text height is under 60 take 194 units, and taller ones
				// take 252.2.
				float achivementHeight = row.achivName.GetEstimatedMeshBoundsForString (value).size.y;
				if (achivementHeight < 60) {
					yPos -= 194;
				} else { 
					yPos -= 252.2f;
				}
					
				obj.transform.localPosition = new Vector3 (0, yPos, 0);
					
				if (NavigateTo != null && NavigateTo == currItem) {
					scrollToPos = obj.transform.localPosition.y;
					NavigateTo = null;
				}

				// The separator is dropped from the row whose running count within this category
				// equals the last index of the full achievements list.
				if (count == achievements.achievements.Count - 1) {
					row.RemoveSeparator ();
				}
					
				row.Init (currItem);
				count++;
			}
		}

		//we are inside VIP category
		if (currentSection == AchivementsMenuBase.Sections.vip) {
			currentVIP.text = Localization.GetTranslationForWord (Localization.GetWord ("VIP")) + " " + SAUser.vip_status;
			nextVIP.text = Localization.GetTranslationForWord (Localization.GetWord ("VIP")) + " " + (SAUser.vip_status + 1);
			// At status 10, the maximum, the next-level label is hidden.
			nextVIP.gameObject.SetActive (!(SAUser.vip_status == 10));
			
			//10 == max vip status
			if (SAUser.vip_status == 10) {
				// At the top level the bar shows the last threshold over itself, so it is always
				// full.
				progressLabel.text = "" + ServerData.vip_status [SAUser.vip_status] + " / " + ServerData.vip_status [SAUser.vip_status];
				progressBarVIP.Value = (float)ServerData.vip_status [SAUser.vip_status] / ServerData.vip_status [SAUser.vip_status];
			} else {
				// Below the top level, progress is measured against the next level's threshold.
				// Status 3 with progress 150 and a threshold of 300 reads 150 / 300 and fills half
				// the bar.
				progressLabel.text = "" + SAUser.vip_progress + " / " + ServerData.vip_status [SAUser.vip_status + 1];
				progressBarVIP.Value = (float)SAUser.vip_progress / ServerData.vip_status [SAUser.vip_status + 1];
			}
		}
		
		UpdateCounter ();
		
		// The content length is measured again after the rows are added, plus 2.2 units.
		scroll.ContentLength = scroll.MeasureContentLength () + 2.2f;
		loadinggo.SetActive (false);
		contentgo.SetActive (true);
		// Clearing inprocess lets the next On call rebuild the list.
		inprocess = false;
	}

	private void OnPlayerProfileAchievements (Achievements a)
	{
		achievements = a;
		On ();
	}

	/// <summary>
	/// The maximum always comes from the local user's stage totals. The current value comes from
	/// the local user when viewing oneself, and otherwise from the profile's VIP or general count.
	/// </summary>
	private void UpdateCounter ()
	{
		int currVal;
		int maxVal = SAUser.achievements.GetTotalNumberOfStages (ordered_category);

		if (SAUser.USER_DB_ID == id) {
			currVal = SAUser.achievements.GetCompletedStages (ordered_category);
		} else if (currentSection == AchivementsMenuBase.Sections.vip) {
			currVal = PlayerProfile.Instance.achievements_vip;
		} else {
			currVal = PlayerProfile.Instance.achievements;
		}

		outOfLabel.text = string.Format (Localization.GetTranslationForWord (Localization.GetWord ("ACHIVEMENT_COUNTER")), currVal, maxVal);
	}

	private void OnEnable ()
	{

		if (currentSection == AchivementsMenuBase.Sections.achivements) {
			ordered_category = 0;
		} else if (currentSection == AchivementsMenuBase.Sections.vip) {
			ordered_category = 1;
		}

		Reset ();

		// Arriving from ProfileMenu means showing that profile's user. Any other way in shows the
		// local user.
		if (menuNavigator.history [(menuNavigator.history.Count - 1)].name == "ProfileMenu") {
			id = PlayerProfile.Instance.user_id;
		} else {
			id = SAUser.USER_DB_ID;
		}
		
		if (currentSection == AchivementsMenuBase.Sections.achivements) {
			// The achievements section shows tabs for the local user and a header for anyone else.
			achivementsTabs.gameObject.SetActive (id == SAUser.USER_DB_ID);
			achivementsHeader.gameObject.SetActive (!(id == SAUser.USER_DB_ID));
		} else {
			achivementsTabs.gameObject.SetActive (true);
		}
		
		if (id == SAUser.USER_DB_ID) {
			SAUser.achievements.SortAchievements ();
			achievements = SAUser.achievements;
		} else {
			// For another player, the list is built only when the server answers. The handler is
			// removed in OnDisable.
			SocketServerLink.Instance.OnPlayerProfileAchievements += OnPlayerProfileAchievements;
			SocketServerLink.Instance.GetPlayerProfileAchievements ((int)id);
		}

		if (id == SAUser.USER_DB_ID) On ();

		// Matches the collider width to the background width one second later.
		Invoke ("FixCollider", 1);
	}

	private void FixCollider ()
	{
		boxColliderFix.size = new Vector3 (BG.dimensions.x, boxColliderFix.size.y, boxColliderFix.size.z);
	}

	private void On ()
	{
		// If a build is still running, inprocess makes the new coroutine exit without doing
		// anything.
		StopCoroutine ("GetAchivements");
		StartCoroutine (GetAchivements ());
	}

	private void OnDisable ()
	{
		SocketServerLink.Instance.OnPlayerProfileAchievements -= OnPlayerProfileAchievements;
		// Clearing inprocess here lets the next OnEnable build, even if a build was cut short.
		StopCoroutine ("GetAchivements");
		inprocess = false;
	}

	private IEnumerator GetAchivements ()
	{
		if (!inprocess) {
			inprocess = true;
	
			loadinggo.SetActive (true);
			contentgo.SetActive (false);
	
			// The loading view stays up for a quarter second before the rows are built.
			yield return new WaitForSeconds (0.25f);
	
			OnGetAchivements ();
		}
	}

	private void Update ()
	{
		GA.LogScreen ("Achievements");
		
		// The counter is refreshed every frame, and the spinner turns at angle degrees per second.
		UpdateCounter ();
		spiner.Rotate (new Vector3 (0, 0, angle * Time.deltaTime));
	}	
}
