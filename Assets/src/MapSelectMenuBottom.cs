/*
 * Holds inspector references to nine bottom-bar objects of the map selection screen; it has no
 * logic of its own.
 */
using UnityEngine;

public class MapSelectMenuBottom:MonoBehaviour
{
	public GameObject dailyQuests;
	public GameObject warBid;
	public GameObject platoonBid;
	public GameObject checkIn;
	public GameObject noTeamDeathmatch;
	public GameObject chatBtn;
    public GameObject infoWarBtn;
    public GameObject infoTournnamentBtn;
    public GameObject infoPlatoonBtn;
}
