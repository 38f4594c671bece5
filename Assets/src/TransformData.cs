using UnityEngine;

// A transform's values kept aside (TransformUtils.Clone) to be put back later.
public class TransformData
{
    public Vector3 position;
    public Vector3 localPosition;
    public Quaternion rotation;
    public Quaternion localRotation;
    public Vector3 localScale;
    /// <summary>
    /// Both world and local values are kept. The parent is kept as a reference to the live
    /// Transform.
    /// </summary>
    public Transform parent;
}
