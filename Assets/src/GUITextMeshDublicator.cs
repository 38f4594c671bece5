/*
 * Creates a copy of this text mesh as a child, offset and tinted black by default, to draw behind
 * or beside the original. The source mesh's change events keep the copy's text and alpha in step,
 * and Update holds the copy at offset each frame.
 */
using UnityEngine;
using System.Collections;

public class GUITextMeshDublicator : MonoBehaviour
{
    private tk2dTextMesh currentMesh;
    private tk2dTextMesh dublicatedMesh;

    public Vector3 offset = new Vector3 (2f ,-2f ,1f);

    public Color dublicatedColor = new Color (0f ,0f ,0f ,1f);

    public bool waitframe = true;

    IEnumerator Start ()
    {
        // With waitframe set, cloning is delayed until the end of the first frame.
        if(waitframe)
            yield return new WaitForEndOfFrame();

        currentMesh = GetComponent<tk2dTextMesh>();
        currentMesh.OnTextChange += OnTextChange;
        currentMesh.OnColorChange += OnColorChange;

        // Instantiating clones the whole object, including this component, so the copy's component
        // is disabled to stop it cloning itself again.
        dublicatedMesh = GameObject.Instantiate(currentMesh) as tk2dTextMesh;
        dublicatedMesh.transform.parent = currentMesh.transform;
        dublicatedMesh.transform.localPosition = offset;
        dublicatedMesh.transform.rotation = currentMesh.transform.rotation;
        dublicatedMesh.transform.localScale = Vector3.one;
        dublicatedMesh.color = dublicatedColor;
        dublicatedMesh.text = currentMesh.text;
        dublicatedMesh.Commit();
        dublicatedMesh.GetComponent<GUITextMeshDublicator>().enabled = false;
        
        // Any GUITextPosCorrection on the copy is disabled; the catch covers the case where there
        // is none.
        try
        {
            dublicatedMesh.GetComponent<GUITextPosCorrection>().enabled = false;
        } catch {}

        OnTextChange();
        OnColorChange();
    }

    void Update ()
    {
        if(dublicatedMesh != null)
            dublicatedMesh.transform.localPosition = offset;
    }

    void OnTextChange ()
    {
        dublicatedMesh.text = currentMesh.text;
        dublicatedMesh.Commit();
    }

    void OnColorChange ()
    {
        // Only the alpha follows the source; the copy keeps its own RGB.
        dublicatedMesh.color = new Color(dublicatedMesh.color.r, dublicatedMesh.color.g, dublicatedMesh.color.b, currentMesh.color.a);
        dublicatedMesh.Commit();
    }

    void OnDestroy ()
    {
        // Unsubscribes the text handler from the source mesh if that mesh still exists.
        if(currentMesh != null)
            currentMesh.OnTextChange -= OnTextChange;

    }

}
