/*
 * Sets a squad row's name and date texts and spreads the two labels horizontally by the GUI
 * camera's width and Multiplier.
 */
using UnityEngine;

public class ProfileSocialsSquadsElement : MonoBehaviour {
	public tk2dTextMesh squadName;
	public tk2dTextMesh squadDate;
	public float Multiplier;
	
	public void Init(string name, string date) {
		tk2dCamera tkc = GameObject.FindGameObjectWithTag("GuiCamera").GetComponent<tk2dCamera>();
		
		float w = (tkc.ScreenExtents.xMax * 2f - 96f) * Multiplier / 2f;
		// For example, xMax 480 and Multiplier 0.5 give a usable width of 864 and w = 216, so the
		// name sits at x -432 and the date at x 0.
		squadName.transform.localPosition = new Vector3(-w - (tkc.ScreenExtents.xMax * 2f - 96f) / 4f, squadName.transform.localPosition.y, squadName.transform.localPosition.z);
		squadDate.transform.localPosition = new Vector3(w - (tkc.ScreenExtents.xMax * 2f - 96f) / 4f, squadDate.transform.localPosition.y, squadDate.transform.localPosition.z);
		
		squadName.text = name;
		squadDate.text = date;
	}
}
