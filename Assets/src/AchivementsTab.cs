/*
 * Holds which section the achievements screen opens on; AchivementsMenuBase reads it on enable.
 */
using UnityEngine;

public class AchivementsTab : MonoBehaviour
{
	public static AchivementsMenuBase.Sections tabWhenAchivementsOpen;
}
