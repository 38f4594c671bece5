/*
 * Shifts this object by tween while its UI item is pressed and shifts it back on release; each
 * down must be matched by one up, or the offsets accumulate.
 */
using UnityEngine;

public class GUITweenGlowButton : MonoBehaviour
{

    public Vector3 tween;

    private tk2dUIItem button;

    void Start ()
    {
        button = GetComponent<tk2dUIItem>();
        button.OnDown += OnDown;
        button.OnUp += OnUp;
    }

    void OnDown ()
    {
        transform.localPosition += tween;
    }

    void OnUp ()
    {
        transform.localPosition -= tween;
    }
}
