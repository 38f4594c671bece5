/*
 * Lays out a kill entry in one row (shooter flag, shooter name, action word, target flag, target
 * name), then shifts the whole entry left by half its computed width so the row centers on its
 * parent.
 */
using UnityEngine;

public class GameBattleLogKillElement : MonoBehaviour {

	public GameBattleLog.ElementTypes elementType;
	public tk2dTextMesh shooterText;
	public tk2dTextMesh targetText;
	public tk2dTextMesh actionText;
	public tk2dSprite shooterFlagSprt;
	public tk2dSprite targetFlagSprt;
	public float flagoffset = 17;
	public float actionoffset = 20;
	public float afteractionoffset = 3;
	public float leftaddoffset = 0;
	public float leftaddoncharacteroffset = 4.5f;

	/// <summary>
	/// Each element is placed at a running x offset, which then grows by that element's width plus
	/// a gap. A flag 20 wide with flagoffset 17 puts the shooter text at 37.
	/// </summary>
	public void SetupPosition(){
		float addoffset = 0;
		addoffset += shooterFlagSprt.GetBounds().size.x + flagoffset;
		shooterText.transform.localPosition = new Vector3(addoffset, shooterText.transform.localPosition.y, shooterText.transform.localPosition.z);
		addoffset += shooterText.GetEstimatedMeshBoundsForString(shooterText.text).size.x + actionoffset;
		actionText.transform.localPosition = new Vector3(addoffset, actionText.transform.localPosition.y, actionText.transform.localPosition.z);
		addoffset += actionText.GetEstimatedMeshBoundsForString(actionText.text).size.x + actionoffset + afteractionoffset;
		targetFlagSprt.transform.localPosition = new Vector3(addoffset, targetFlagSprt.transform.localPosition.y, targetFlagSprt.transform.localPosition.z);
		addoffset += targetFlagSprt.GetBounds().size.x + flagoffset;
		targetText.transform.localPosition = new Vector3(addoffset, targetText.transform.localPosition.y, targetText.transform.localPosition.z);
		addoffset += targetText.GetEstimatedMeshBoundsForString(targetText.text).size.x;
		addoffset += leftaddoffset;
		// The width used for centering also adds leftaddoncharacteroffset per character of the
		// three texts; 20 characters at 4.5 add 90.
		addoffset += (shooterText.text.Length * leftaddoncharacteroffset) + (actionText.text.Length * leftaddoncharacteroffset) + (targetText.text.Length * leftaddoncharacteroffset);
		transform.localPosition = new Vector3(addoffset / 2 * -1, transform.localPosition.y, transform.localPosition.z);
	}
}
