/*
 * Extension method copying a Transform's world and local position and rotation, local scale and
 * parent reference into a new TransformData.
 */
using UnityEngine;
using SimpleJSON;

public static class TransformUtils
{
    public static TransformData Clone(this Transform transform)
    {
        return new TransformData()
        {
            position = transform.position,
            localPosition = transform.localPosition,
            rotation = transform.rotation,
            localRotation = transform.localRotation,
            localScale = transform.localScale,
            parent = transform.parent,
        };
    }
}
