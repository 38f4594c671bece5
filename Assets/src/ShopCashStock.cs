/*
 * Banner whose fill sprite stretches to the label's text width plus padding, with its left and
 * right caps moved to the new edges, plus a crown sprite toggled separately.
 */
using UnityEngine;

public class ShopCashStock : MonoBehaviour
{
    public string text;
    public float padding;
    public tk2dSprite crown;
    public tk2dSlicedSprite fill;
    public Transform left;
    public Transform right;
    public tk2dTextMesh label;

    public void OffSelf()
    {
        gameObject.SetActive(false);
    }

    public void OnSelf()
    {
        gameObject.SetActive(true);
    }

    public void SetText(string txt)
    {
        text = txt;
        label.text = text;
        label.Commit();
        CalculateMesh();
    }

    private void CalculateMesh()
    {
        float length = label.GetEstimatedMeshBoundsForString(label.text).size.x + padding;
        // Resizes only when the width actually changed; a length of 103 puts the caps at x = -50
        // and x = 50.
        if (fill.dimensions.x != length)
        {
            fill.dimensions = new Vector2(length, fill.dimensions.y);
            left.localPosition = new Vector3((length - 3) / 2 * (-1), left.localPosition.y, left.localPosition.z);
            right.localPosition = new Vector3((length - 3) / 2 , left.localPosition.y, left.localPosition.z);
        }
    }

    public void OffCrown()
    {
        crown.GetComponent<Renderer>().enabled = false;
    }

    public void OnCrown()
    {
        crown.GetComponent<Renderer>().enabled = true;
    }

}
