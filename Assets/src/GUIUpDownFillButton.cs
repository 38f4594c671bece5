/*
 * Shows the fill object's renderer while the required UI item is held down and hides it on
 * release; the fill is left as it is until the first press or release.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUIItem))]
public class GUIUpDownFillButton : MonoBehaviour
{

    public GameObject fill;

    private tk2dUIItem btn;

    void Start ()
    {
        btn = GetComponent<tk2dUIItem>();
        btn.OnUp += OnUp;
        btn.OnDown += OnDown;
    }

    void OnUp ()
    {
        fill.GetComponent<Renderer>().enabled = false;
    }

    void OnDown ()
    {
        fill.GetComponent<Renderer>().enabled = true;
    }
}
