/*
 * Holds the scene references for one node's on-screen widget: its timer, blue and red player
 * counts, and icon.
 */
using UnityEngine;

public class WarNodeMenu:MonoBehaviour
{
    public tk2dTextMesh timer;
    public tk2dTextMesh PlayersBlue;
    public tk2dTextMesh PlayersRed;
    public int node_id;

    public tk2dSprite icon;
}
