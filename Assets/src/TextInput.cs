/*
 * Polls the wrapped input every frame and raises OnTextChange when its text differs from the last
 * value seen.
 */
using System;
using UnityEngine;

// A text field (over a tk2dUITextInput) that tells when its text changes.
public class TextInput : MonoBehaviour
{
    public tk2dUITextInput input;
    public event Action<TextInput> OnTextChange;

    private string lastText = string.Empty;

    public string Text
    {
        get { return input.Text; }
        // Setting the text records it as seen, so changes made by code raise no OnTextChange; only
        // edits do.
        set { input.Text = value; lastText = input.Text; }
    }

    public string emptyText
    {
        get { return input.emptyDisplayText; }
        set { input.emptyDisplayText = value; }
    }

    void Update()
    {
        if (input.Text != lastText)
        {
            lastText = input.Text;
            if (OnTextChange != null)
                OnTextChange(this);
        }
    }
}
