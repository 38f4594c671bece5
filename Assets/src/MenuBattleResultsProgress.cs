/*
 * Each frame it checks whether the rankpoints icon, label and offset fit inside the progress fill.
 * If they do not fit, the label turns outColor, anchors left, the icon is hidden and the parent's
 * position correction is inverted. Once they fit again, all of this is undone.
 */
using UnityEngine;

public class MenuBattleResultsProgress : MonoBehaviour
{
	public tk2dTextMesh rp_label;

	public tk2dSprite rp_icon;

	public tk2dSlicedSprite progress_fill;

	public float offset;

	public Color inColor;

	public Color outColor;

	private void Update()
	{
		float x = rp_icon.GetBounds().size.x + rp_label.GetEstimatedMeshBoundsForString(rp_label.text).size.x + offset;
		if (x >= progress_fill.dimensions.x)
		{
			// The label colour doubles as the current mode, so the switch runs only when the mode
			// changes.
			if (rp_label.color != outColor)
			{
				GUISlicesSpritePosCorrection posCorrection = rp_icon.transform.parent.GetComponent<GUISlicesSpritePosCorrection>();
				posCorrection.inverted = true;
				rp_label.color = outColor;
				rp_label.anchor = TextAnchor.MiddleLeft;
				rp_icon.gameObject.SetActive(false);
			}
		}
		else if (rp_label.color != inColor)
		{
			GUISlicesSpritePosCorrection posCorrection2 = rp_icon.transform.parent.GetComponent<GUISlicesSpritePosCorrection>();
			posCorrection2.inverted = false;
			rp_label.color = inColor;
			rp_label.anchor = TextAnchor.MiddleRight;
			rp_icon.gameObject.SetActive(true);
		}
	}
}
