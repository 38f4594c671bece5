/*
 * Each frame, adds a lock overlay to this button while the helmet item is selected, or while no
 * item is selected and SAUser.goose is above 0, and removes it otherwise. The overlay reuses this
 * button's icon, label and fill, and this button's tk2dUIItem stays disabled while it exists.
 */
using UnityEngine;
public class LockBtnForHelmetNone : MonoBehaviour {
	public GameObject lockBtn;
	public tk2dSprite icon;
	public tk2dTextMesh label;
	public tk2dSlicedSprite fill;
	public bool isPaintBtn;
	
	private MenuBottomLockBtn lockBtnComp;
	
	void Update () {
		if (SniperArena.currentItem == SniperArena.Items.helmet  
|| (SniperArena.currentItem == SniperArena.Items.NONE 
&& 	SAUser.goose > 0))

{
			if (lockBtnComp == null) {
				if(Helmets.GetActiveHelmet().type == 0 ||
				   isPaintBtn || SAUser.goose > 0) {
					var obj = GameObject.Instantiate(lockBtn) as GameObject;
					lockBtnComp = obj.GetComponent<MenuBottomLockBtn>();
					lockBtnComp.transform.parent = transform;
					lockBtnComp.transform.localPosition = new Vector3(
							lockBtnComp.transform.localPosition.x,
							lockBtnComp.transform.localPosition.y,
							transform.localPosition.z - 1);
					lockBtnComp.icon = icon;
					lockBtnComp.text = label;
					lockBtnComp.Setup();
					foreach(Transform t in lockBtnComp.transform) {
						if (t.name == "Fill") {
							t.GetComponent<GUISlicedSpriteCopyDimension>().example = fill;
							break;
						}
					}
					GetComponent<tk2dUIItem>().enabled = false;
				}
			} else {
				// The overlay is removed once the active helmet is no longer type 0, but never on
				// a paint button or while goose is above 0.
				if(!isPaintBtn && 
				   Helmets.GetActiveHelmet().type != 0 && SAUser.goose == 0) {
					// The destroyed component then compares equal to null under Unity's equality,
					// so a later frame can build a new overlay.
					Destroy(lockBtnComp.gameObject);
					GetComponent<tk2dUIItem>().enabled = true;
				}
			}
		} else {
			if(lockBtnComp != null) {
				Destroy(lockBtnComp.gameObject);
				GetComponent<tk2dUIItem>().enabled = true;
			}
		}
	}
}
