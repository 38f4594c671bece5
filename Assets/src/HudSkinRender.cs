using UnityEngine;

[ExecuteInEditMode]
public class HudSkinRender : HudSkin
{
    /// <summary>
    /// Applies the skin once, to this object's renderer only. Its Update does nothing, so later
    /// skin changes are not applied here.
    /// </summary>
    void Start()
    {
        GetComponent<Renderer>().enabled = (skin == HudSkin.current);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
