/*
 * Each frame, enables only those renderers under this object, inactive ones included, whose skin
 * matches the shared current skin. This also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HudSkin : MonoBehaviour
{
    public enum Skin
    {
        standart,
        custom
    }
    public Skin skin;

    public static Skin current = Skin.standart;

    void Awake()
    {

    }

    void Start()
    {

    }

    void Update()
    {
        Renderer[] cs = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < cs.Length; ++i)
        {
            cs[i].enabled = (skin == current);
        }
    }
}
