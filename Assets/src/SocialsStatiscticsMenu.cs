/*
 * On start, places the squads and recruits captions around a point set by Multiplier across the
 * usable GUI width. On each enable, fills the counters from the player's platoon history, squad
 * history and invited-member lists.
 */
using UnityEngine;

public class SocialsStatiscticsMenu : MonoBehaviour
{
	public string[] friendsName;
	public string[] squadsName;
	public tk2dTextMesh scuads;
	public tk2dTextMesh recruits;
	public tk2dTextMesh platoons;
	public tk2dTextMesh scuadsText;
	public tk2dTextMesh recruitsText;
	public float Multiplier;
	
	private void Start()
	{
		
		
		
		tk2dCamera guicamera = GameObject.FindGameObjectWithTag("GuiCamera").GetComponent<tk2dCamera>();
		// Usable width is twice xMax minus four 24-unit margins. With xMax 512 and Multiplier 0.5,
		// usable width is 928 and width is 232, so the squads caption goes to -464 and the
		// recruits caption to 0.
		float width = (guicamera.ScreenExtents.xMax * 2f - 24f * 4f)*Multiplier/2f;
		
		scuadsText.transform.localPosition = new Vector3( -width - ((guicamera.ScreenExtents.xMax * 2f - 24f * 4f))/4f , 
		                                                      scuadsText.transform.localPosition.y, 
		                                                      scuadsText.transform.localPosition.z);
		recruitsText.transform.localPosition = new Vector3( -width + ((guicamera.ScreenExtents.xMax * 2f - 24f * 4f))/4f, 
		                                                      recruitsText.transform.localPosition.y, 
		                                                      recruitsText.transform.localPosition.z);
	}
	
	void OnEnable()
	{
        // platoons and scuads are optional, but recruits has no null check and must be assigned.
        if (platoons != null) platoons.text = PlayerProfile.Instance.platoon_history.Count.ToString();
        if (scuads != null) scuads.text = PlayerProfile.Instance.squad_history.Count.ToString();

        recruits.text = PlayerProfile.Instance.invited_members.Count.ToString();
	}
}
