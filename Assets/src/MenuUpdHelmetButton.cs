/*
 * Carries a helmet part type, set on the button in the editor.
 */
using UnityEngine;

public class MenuUpdHelmetButton : MonoBehaviour
{
    public HelmetPart.HelmetPartType helmetPart;
}
