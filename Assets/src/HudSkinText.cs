/*
 * Tints the text mesh opaque white in the standard skin and white at alpha 154 otherwise.
 * checkerSkin remembers the last skin seen, so Update recolours only when HudSkin.current changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HudSkinText : MonoBehaviour
{
    StateChecker<HudSkin.Skin> checkerSkin;

    void Start()
    {
        checkerSkin = new StateChecker<HudSkin.Skin>(HudSkin.current);
        SetColor();
    }

    // Update is called once per frame
    void Update()
    {
        if (checkerSkin.IsChanged(HudSkin.current))
        {
            SetColor();
        }
    }

    void SetColor()
    {
        if (HudSkin.current == HudSkin.Skin.standart)
        {
            GetComponent<tk2dTextMesh>().color = new Color32(255, 255, 255, 255);
        }
        else
        {
            GetComponent<tk2dTextMesh>().color = new Color32(255, 255, 255, 154);
        }
    }
}
