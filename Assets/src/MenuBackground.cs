/*
 * Registers this transform with the shared Backgrounds list when the object starts.
 */
using UnityEngine;

public class MenuBackground : MonoBehaviour
{
    void Start()
    {
        Backgrounds.Instance.Add(transform);
    }
}
