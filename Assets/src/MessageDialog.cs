using UnityEngine;

// A message with a header and an ok button that closes it.
public class MessageDialog : DialogBasic
{
    public tk2dTextMesh header;
    public tk2dTextMesh message;
    public tk2dUIItem okbutton;

    public override void Start()
    {
        base.Start();
        okbutton.OnClick += Hide;
    }

    public void SetHeader(string text)
    {
        // maxChars follows the text length so the whole string is shown; a null text throws here.
        header.maxChars = text.Length;
        header.text = text;
        header.Commit();
    }

    public void SetMessage(string text)
    {
        message.maxChars = text.Length;
        message.text = text;
        message.Commit();
    }
}
