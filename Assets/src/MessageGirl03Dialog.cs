/// <summary>
/// A message dialog whose ok button label is set from a localization word index.
/// </summary>
public class MessageGirl03Dialog : MessageDialog
{
    public tk2dTextMesh okbuttonLabel;

    public void SetOkButton(string wordIndex)
    {
        okbuttonLabel.text = Localization.GetTranslationForWordIndex(wordIndex);
        okbuttonLabel.Commit();
    }
}
