/*
 * One row of a player rating list, sized to the screen. Setup and OnEnable stretch the border,
 * background and fill to twice borderX, the GUI camera's right extent minus 272, and place the
 * player data and rank points 65 units inside the edges. Setup also colours first place. When the
 * player was not found on the server, Setup fills the row from the local user's name, rank points
 * and flag. The not-found label is retranslated on each localization refresh.
 */
using UnityEngine;

public class RatingCupRow : MonoBehaviour {
	public tk2dTextMesh posemesh;
	public tk2dSprite flagicon;
	public tk2dTextMesh flagname;
	public tk2dTextMesh rankpoints;
	public bool isFirstPlace;
	public Color goodcolor;
	public GameObject fill;
	public int user_id;
	public GameObject cup1;
	public tk2dSprite cup1Icon;
	public tk2dTextMesh cup1Value;
	
	public GameObject cup2;
	public tk2dSprite cup2Icon;
	public tk2dTextMesh cup2Value;
	public tk2dSlicedSprite border;

	public float borderX;

	public Transform playerData;
	public GameObject BlackBG;
	public bool ismyself;

	private tk2dCamera guicamera;

	public bool foundonserver = true;
	// Use this for initialization
	void Start () {
		Localization.OnRefresh+=OnRefreshLocalization;
	}
	
	
	public void Setup()
	{
		guicamera = tk2dCamera.Instance;

		// For example, an xMax of 512 gives a borderX of 240 and a border width of 480.
		borderX = guicamera.ScreenExtents.xMax - 272f;
		border.dimensions = new Vector2(borderX*2f,border.dimensions.y);

		if (isFirstPlace)
		{
			flagname.color=goodcolor;
			rankpoints.color=goodcolor;
			posemesh.color=goodcolor;
		}

		if (!foundonserver)
		{
			posemesh.text = Localization.GetTranslationForWord (Localization.GetWord ("RATING_NOTFOUND"));
			// The character limit is raised to the translated length before Commit, so the full
			// text fits in the mesh.
			posemesh.maxChars = posemesh.text.Length;
			posemesh.Commit();
			
			flagname.text = SAUser.GetFullName();
			rankpoints.text = Rankpoints.Value.ToString();
			flagicon.SetSprite(ServerData.flagInfo[SAUser.flag_id].name);

		}
		if (ismyself)
		{
			fill.SetActive(true);
		}
	}


	void OnEnable()
	{

		guicamera = tk2dCamera.Instance;

		borderX = guicamera.ScreenExtents.xMax - 272f;
		rankpoints.transform.localPosition = new Vector3(borderX-65f,
		                                                 rankpoints.transform.localPosition.y,
		                                                 rankpoints.transform.localPosition.z);

		playerData.localPosition = new Vector3(-borderX+65f,
		                                       playerData.localPosition.y,
		                                       playerData.localPosition.z);
		border.dimensions = new Vector2(borderX*2f,border.dimensions.y);

		// The highlight shows for the player's own row, or stays on when fill is already active.
		if (ismyself || fill.activeInHierarchy)
		{
			BlackBG.SetActive(true);
			fill.SetActive(true);
		}
	
		BlackBG.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(borderX*2f,BlackBG.GetComponent<tk2dSlicedSprite>().dimensions.y);
		fill.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(borderX*2f,fill.GetComponent<tk2dSlicedSprite>().dimensions.y);
	}


	public void OnRefreshLocalization()
	{
		if (!foundonserver)
		{
			posemesh.text = Localization.GetTranslationForWord (Localization.GetWord ("RATING_NOTFOUND"));
			posemesh.maxChars = posemesh.text.Length;
			posemesh.Commit();
		}
	}

	void OnDestroy()
	{
		// Removes the handler added in Start, so a destroyed row gets no refresh calls.
		Localization.OnRefresh-=OnRefreshLocalization;

	}
}
