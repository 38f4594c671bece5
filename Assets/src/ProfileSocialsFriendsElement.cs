/*
 * Sets a friend row's name and shifts its label horizontally by the GUI camera's width and
 * Multiplier.
 */
using UnityEngine;

public class ProfileSocialsFriendsElement : MonoBehaviour {
	public tk2dTextMesh friendName;
	public float Multiplier;
	
	public void Init(string name) {
		tk2dCamera tkc = GameObject.FindGameObjectWithTag("GuiCamera").GetComponent<tk2dCamera>();
		float w = (tkc.ScreenExtents.xMax * 2f - 96f) * Multiplier / 2f;
		// For example, xMax 480 and Multiplier 0.5 give w = 216, so x = -216 + 864/4 = 0.
		friendName.transform.localPosition = new Vector3(-w + (tkc.ScreenExtents.xMax * 2f - 96f) / 4f, friendName.transform.localPosition.y, friendName.transform.localPosition.z);
		
		friendName.text = name;
	}
}
