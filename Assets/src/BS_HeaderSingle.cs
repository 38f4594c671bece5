/*
 * Holds references to a single-result header's title text, win meshes and mask.
 */
using UnityEngine;

public class BS_HeaderSingle : MonoBehaviour
{
    public tk2dTextMesh titleMesh;
    public GameObject youwinmeshes;
    public tk2dUIMask winmask;
}
