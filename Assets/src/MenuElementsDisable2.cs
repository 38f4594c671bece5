/*
 * Shows or hides a menu's parts. With a MenuElements component it toggles the optional background
 * and every element; otherwise it toggles every element of the MenuPoseControl. Awake hides them
 * all, so callers must call Enable(true) to show them.
 */
using UnityEngine;

public class MenuElementsDisable2 : MonoBehaviour
{
    void Awake()
    {
        Enable(false);
    }

    public void Enable(bool val)
    {
        var test = GetComponent<MenuElements>();
        if (test)
        {
            if (test.background)
            {
                test.background.gameObject.SetActive(val);
            }

            foreach (var element in test.elements)
            {
                element.gameObject.SetActive(val);
            }
        }
        else
        {
            var menuPoseControl = GetComponent<MenuPoseControl>();
            foreach (var element in menuPoseControl.elements)
            {
                element.gameObject.SetActive(val);
            }
        }
    }
}
