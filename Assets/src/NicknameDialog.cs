/*
 * A dialog for entering a nickname, with an error line below the field. On touch input it shifts
 * upward-offset while the text field has focus. Start caps the input length, records the resting
 * position and may show the current name as placeholder text. CheckEnteredName validates the typed
 * text and shows or hides a localized error through SetError and OffError. NicknameDialogControl
 * reads defflag and nameinput from it after the save button is clicked.
 */
using UnityEngine;

public class NicknameDialog : DialogBasic
{

    public tk2dTextMesh header;
    public tk2dUIItem button;
    public tk2dTextMesh buttonLabel;
    public tk2dUITextInput nameinput;
    public int maxNicknameLength = 10;
    public int defflag;
    public tk2dTextMesh errormesh;
    public Vector3 focusPosition;
    private Vector3 startPosition;

    public NicknameDialog()
        : base()
    {
        this.priority = DialogBasic.priorityNicknameDialog;
    }

    protected override void Update()
    {
        base.Update();
        if (SniperArena.inputType == SniperArena.InputType.touch)
        {
            // focusPosition is an offset from the recorded start. With a start of (0,0,0) and an
            // offset of (0,200,0), the dialog sits at (0,200,0) while focused and returns when
            // focus is lost. This relies on Start having set startPosition.
            if (this.nameinput.IsFocus)
                dialog.transform.localPosition = startPosition + focusPosition;
            else
                dialog.transform.localPosition = startPosition;
        }
    }

    public override void Start()
    {
        nameinput.maxCharacterLength = maxNicknameLength;
        startPosition = dialog.transform.localPosition;
        base.Start();
        this.OffError();

        // The current name becomes the placeholder when the user already has a non-default name or
        // the name mode is not 0.
        if (!SAUser.IsDefaultName || ServerData.START_ENTER_NAME_MODE != 0)
            nameinput.emptyDisplayText = SAUser.PLAYER_NAME;

    }

    public void SetDefaultFlag(int f)
    {
        this.defflag = f;
        // flag_region_id is copied from the user's current flag_id, not from f.
        SAUser.flag_region_id = SAUser.flag_id;
    }

    public void SetError(string textkey)
    {
        errormesh.GetComponent<Renderer>().enabled = true;
        errormesh.text = Localization.GetTranslationForWord(Localization.GetWord(textkey));
        errormesh.Commit();
    }

    public void OffError()
    {
        errormesh.GetComponent<Renderer>().enabled = false;
        errormesh.text = string.Empty;
        errormesh.Commit();
    }

    /// <summary>
    /// Checks run in order: empty, contains a space, longer than 10. The first failure sets its
    /// error and returns false, so "AB CDEFGHIJKL" reports the space error rather than the length
    /// error. Only the space character is tested.
    /// </summary>
    public bool CheckEnteredName()
    {
        if (nameinput.Text.Length == 0)
        {
            SetError("NICKNAME_ERROR_EMPTY");
            return false;
        }
        if (nameinput.Text.Contains(" "))
        {
            SetError("NICKNAME_ERROR_SPACE");
            return false;
        }
        if (nameinput.Text.Length > 10)
        {
            SetError("NICKNAME_ERROR_MAX");
            return false;
        }
        OffError();
        return true;
    }
}
