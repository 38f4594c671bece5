/*
 * Holds references for a team header; size reads and writes the background's dimensions.
 */
using UnityEngine;

public class BS_HeaderTeam : MonoBehaviour
{
    public tk2dTextMesh teamName;
    public tk2dTextMesh teamRankpoints;
    public tk2dSlicedSprite background;
    public GameObject youwinmeshes;
    public LocalizationTextMesh title;

    /// <summary>
    /// Resizing goes through the sliced background only.
    /// </summary>
    public Vector2 size
    {
        get
        {
            return background.dimensions;
        }
        set
        {
            background.dimensions = value;
        }
    }
}
