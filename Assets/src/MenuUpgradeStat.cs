/*
 * Each frame the row is redrawn: when apply is set, the previewed value becomes the installed one.
 * The bars scale against max_current, or against the largest of the two values and 1 when
 * max_current is zero or less.
 */
using UnityEngine;

// One stat row: the installed value's bar, the previewed value's bar and its text
public class MenuUpgradeStat : MonoBehaviour
{
    public tk2dUIProgressBar bar;
    public tk2dUIProgressBar changeBar;
    public tk2dTextMesh valueText;
    public tk2dTextMesh headshotText;
    public float current;
    public float max_current;
    public bool apply;
    public int headshot;
    private float permanent;

    public void ApplyChangesPermanent()
    {
        permanent = current;
        apply = false;
    }

    void Update()
    {
        if (apply)
            ApplyChangesPermanent();
        float max = max_current > 0 ? max_current : Mathf.Max(current, permanent, 1f);
        // Takes the lower of the two values, so changeBar shows any gain above it: permanent 4,
        // current 6 and max 10 give 0.4 and 0.6.
        bar.Value = Mathf.Min(current, permanent) / max;
        changeBar.Value = current / max;
        valueText.text = current.ToString("0.##");
        if (headshotText != null)
            headshotText.text = headshot > 0 ? "+" + headshot + "%" : string.Empty;
    }
}
