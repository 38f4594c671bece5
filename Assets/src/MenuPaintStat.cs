/*
 * Pairs an icon sprite with a text mesh for one paint stat.
 */
using UnityEngine;

public class MenuPaintStat : MonoBehaviour {
	public tk2dSprite icon;
	public tk2dTextMesh textMesh;
}
