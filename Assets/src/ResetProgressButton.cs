/*
 * Asks for confirmation in a localized dialog before telling the socket server link to reset
 * progress; only the yes button triggers the reset.
 */
using UnityEngine;

public class ResetProgressButton : MonoBehaviour {
	public GameObject confirmDialogPrefab;
    private ConfirmDialog confirmDialog;

	private void Start () {
        GetComponent<tk2dUIItem>().OnClick += OnClick;
	}
	
    private void OnClick()
    {
		confirmDialog = ConfirmDialog.CreateConfirmDialog(Localization.GetTranslationForWord(Localization.GetWord("CONFIRM_DIALOG_HEADER")), Localization.GetTranslationForWord(Localization.GetWord("CONFIRM_RESET_PROGRESS")), confirmDialogPrefab);
        confirmDialog.yesbutton.OnClick += OnConfirmDialog;
        confirmDialog.Show();
    }

    /// <summary>
    /// Hides the dialog first, then sends the reset request.
    /// </summary>
    private void OnConfirmDialog()
    {
        if (confirmDialog != null)
        {
            confirmDialog.Hide();
        }

        SocketServerLink.Instance.ResetProgress();
    }
}
