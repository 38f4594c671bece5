/*
 * Builds a confirm dialog from a prefab under the dialog camera's center, first closing any open
 * warning dialogs, then fills its texts. It hands the dialog back so the caller can hook the yes
 * button and OnUpdate, which fires every frame after the base update.
 */
using System;
using UnityEngine;

// Yes/no question; "no" closes it, callers handle "yes".
public class ConfirmDialog : DialogBasic
{
	public tk2dTextMesh header;
	public tk2dTextMesh message;
	public tk2dUIItem yesbutton;
	public tk2dUIItem nobutton;

	public event Action OnUpdate;

	public static ConfirmDialog CreateConfirmDialog(string header, string message, GameObject prefab)
	{
		DialogCamera dialogCamera = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>();
		dialogCamera.CloseAllWarningDialogs();

		GameObject dialogGameObject = (GameObject) Instantiate(prefab);
		dialogGameObject.transform.parent = dialogCamera.centerPosition;
		dialogGameObject.transform.localPosition = Vector3.zero;

		ConfirmDialog confirmDialog = dialogGameObject.GetComponent<ConfirmDialog>();
		confirmDialog.SetHeader(header);
		confirmDialog.SetMessage(message);
		return confirmDialog;
	}

	public override void Start()
	{
		base.Start();
		nobutton.OnClick += Hide;
	}

	protected override void Update()
	{
		base.Update();
		if (OnUpdate != null)
		{
			OnUpdate();
		}
	}

	public void SetHeader(string text)
	{
		// maxChars is set to the text's length so the mesh can hold the whole string.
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
