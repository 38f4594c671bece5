using System;
using UnityEngine;

// A tick box: a click toggles it and calls OnChange; SetCheck sets it quietly.
public class CheckBox : MonoBehaviour
{
    public GameObject checkMark;
    public Action<bool> OnChange;

    private bool isChecked;

    public bool IsChecked
    {
        get { return isChecked; }
    }

    void Start()
    {
        GetComponent<tk2dUIItem>().OnClick += Toggle;
    }

    /// <summary>
    /// Only clicks fire OnChange. SetCheck changes the state and the mark without notifying.
    /// </summary>
    void Toggle()
    {
        SetCheck(!isChecked);
        if (OnChange != null)
            OnChange(isChecked);
    }

    public void SetCheck(bool check)
    {
        isChecked = check;
        checkMark.SetActive(check);
    }

    public void SetEnabled(bool enabled)
    {
        // Disabling stops clicks. The checked state stays as it is.
        GetComponent<tk2dUIItem>().enabled = enabled;
    }
}
