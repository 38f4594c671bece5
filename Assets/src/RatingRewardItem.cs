/*
 * Holds the reward and position text meshes of one rating reward entry.
 */
using UnityEngine;

public class RatingRewardItem : MonoBehaviour {
    public tk2dTextMesh reward;
    public tk2dTextMesh position;
}
