/*
 * A dialog with a header, a message and a single labelled button, plus a spinner turned each frame
 * by angle degrees per second.
 */
using UnityEngine;

public class WarningDialog : DialogBasic
{
	public tk2dTextMesh header;
	public tk2dTextMesh message;
	public tk2dUIItem button;
	public tk2dTextMesh buttonLabel;

	public Transform spiner;
	public float angle;

	public void SetHeader(string text)
	{
		// maxChars is set to the text's length before Commit, so the whole string is built.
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

	public void SetButtonText(string text)
	{
		buttonLabel.maxChars = text.Length;
		buttonLabel.text = text;
		buttonLabel.Commit();
	}

	protected override void Update()
	{
		base.Update();
		spiner.transform.Rotate(new Vector3(0, 0, angle * Time.deltaTime));
	}
}
