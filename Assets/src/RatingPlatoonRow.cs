/*
 * One row of a platoon rating list. Setup and OnEnable size the border, the optional button
 * collider, the background and the fill to twice borderX, the camera's right extent minus 272.
 * OnEnable also moves the Data block 65 units inside the left edge. Pressing the row, when
 * MenuRating.canPress allows it, opens PlatoonMenu with this row's id as platoon_id. The
 * not-in-platoon label is retranslated whenever localization refreshes, and Reset destroys the cup
 * objects tracked in cups.
 */
using UnityEngine;
using System.Collections.Generic;

public class RatingPlatoonRow : MonoBehaviour {
	public tk2dTextMesh Name;
	public tk2dSprite Icon;
	public tk2dTextMesh Status;
	public tk2dTextMesh wins;
	public tk2dTextMesh members;
	public tk2dSprite membersIcon;
	public tk2dTextMesh rank;
	public tk2dSprite rankIcon;
	public bool isFirstPlace;
	public Color goodcolor;

	public tk2dTextMesh posemesh;
	public tk2dSlicedSprite border;
	public GameObject fill;

	public int id;

	public Button Button;

	public Transform Data;

	public float borderX;
	public BoxCollider buttonCol;
	public GameObject BlackBG;

	public GameObject cup;
	public tk2dSprite cupIcon;
	public tk2dTextMesh cupValue;

	public bool ismyself;
	public List<GameObject> cups= new List<GameObject>();

	private tk2dCamera guicamera;

	public MenuRatingPersonal.Areas area;

	public bool foundonserver = true;
	// Use this for initialization
	public void Setup () {


		guicamera = tk2dCamera.Instance;

		borderX = guicamera.ScreenExtents.xMax - 272f;
		// The collider is optional; when present, its clickable width matches the stretched
		// border.
		if (buttonCol!=null) buttonCol.size = new Vector3(borderX*2f,buttonCol.size.y,buttonCol.size.z);
		border.dimensions = new Vector2(borderX*2f,border.dimensions.y);
		if (isFirstPlace)
		{
			Name.color=goodcolor;
			members.color=goodcolor;
			rank.color=goodcolor;
			posemesh.color=goodcolor;
		}

		if (!foundonserver)
		{
			posemesh.text = Localization.GetTranslationForWord (Localization.GetWord ("NOT_IN_PLATOON"));
			posemesh.maxChars = posemesh.text.Length;
			posemesh.Commit();
		}
		// The highlight shows for the player's own row, or stays on when fill is already active;
		// each sprite is widened to the row width.
		if (ismyself || fill.activeInHierarchy)
		{
			BlackBG.SetActive(true);
			BlackBG.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(borderX*2f,BlackBG.GetComponent<tk2dSlicedSprite>().dimensions.y);
			fill.SetActive(true);
			fill.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(borderX*2f,fill.GetComponent<tk2dSlicedSprite>().dimensions.y);
		}
	}

	void OnEnable()
	{
		// Removing the handler before adding it keeps repeated enables from stacking duplicates,
		// because removing an absent C# handler does nothing.
		Localization.OnRefresh-=OnRefreshLocalization;
		Localization.OnRefresh+=OnRefreshLocalization;
		
		if (this.Button != null)
		{
			this.Button.OnPressed -= OnButton;
			this.Button.OnPressed += OnButton;
		}

		guicamera = tk2dCamera.Instance;

		// The width is recalculated on each enable, so the row follows the current screen extents.
		borderX = guicamera.ScreenExtents.xMax - 272f;
		
		Data.localPosition = new Vector3(-borderX+65f,
		                                       Data.localPosition.y,
		                                       Data.localPosition.z);


		if (buttonCol!=null) buttonCol.size = new Vector3(borderX*2f,buttonCol.size.y,buttonCol.size.z);
		border.dimensions = new Vector2(borderX*2f,border.dimensions.y);
		if (ismyself || fill.activeInHierarchy)
		{
			BlackBG.SetActive(true);
			BlackBG.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(borderX*2f,BlackBG.GetComponent<tk2dSlicedSprite>().dimensions.y);
			fill.SetActive(true);
			fill.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(borderX*2f,fill.GetComponent<tk2dSlicedSprite>().dimensions.y);
		}
	}
	
	private void OnButton()
	{
		if (MenuRating.canPress)
		{
			MenuNavigator navigator = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
			MenuElements nextMenu = GameObject.Find("PlatoonMenu").GetComponent<MenuElements>();
			// The target menu receives the platoon through this parameter dictionary under the key
			// platoon_id.
			Dictionary<string, object> Params = new Dictionary<string, object>{{"platoon_id",id}};
			navigator.SetNextmenu(nextMenu, Params);
		}
	}

	public void OnRefreshLocalization()
	{
		if (!foundonserver)
		{
			posemesh.text = Localization.GetTranslationForWord (Localization.GetWord ("NOT_IN_PLATOON"));
			posemesh.maxChars = posemesh.text.Length;
			posemesh.Commit();
		}
	}


	/// <summary>
	/// Nothing is removed on disable, so both handlers added in OnEnable are removed only here.
	/// </summary>
	void OnDestroy()
	{
		Localization.OnRefresh-=OnRefreshLocalization;
		if (this.Button != null)
		{
			this.Button.OnPressed -= OnButton;
		}
	}

	/// <summary>
	/// Destroys every tracked cup and then empties the list, so cups never refers to destroyed
	/// objects.
	/// </summary>
	public void Reset()
	{
		foreach(GameObject cup in cups)
		{
			Destroy(cup);
		}
		cups.Clear();
	}
}
