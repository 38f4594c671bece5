/*
 * Pushes alpha onto every child text mesh only when it changed; oldalpha starts at 0, so the
 * default alpha of 1 is applied on the first frame.
 */
using UnityEngine;

public class ChatMessage : MonoBehaviour
{
    public tk2dTextMesh namemesh;
    public tk2dTextMesh messagemesh;
    public float alpha = 1f;
    private float oldalpha;
    void Update()
    {
        if (alpha != oldalpha)
        {
            tk2dTextMesh[] textmeshes = GetComponentsInChildren<tk2dTextMesh>();
            foreach (tk2dTextMesh mesh in textmeshes)
            {
                mesh.color = new Color(mesh.color.r, mesh.color.g, mesh.color.b, alpha);
                mesh.Commit();
            }
            oldalpha = alpha;
        }
    }
}
