/*
 * A plain data component holding a 2D offset for other code to read.
 */
using UnityEngine;

public class OffPositionCameraAnchor : MonoBehaviour
{
    public Vector2 offset;
}
