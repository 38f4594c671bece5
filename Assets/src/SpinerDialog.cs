/*
 * Dialog that shows a header and message, and each frame after the base dialog update rotates
 * spiner about z at angle degrees per second.
 */
using UnityEngine;

public class SpinerDialog : DialogBasic
{
	public tk2dTextMesh header;
	public tk2dTextMesh message;
	public Transform spiner;
	public float angle = 0f;
	
	public void SetHeader (string text)
	{
		// maxChars is set to the text length so the whole string can be displayed.
		header.maxChars = text.Length;
		header.text = text;
		header.Commit ();
	}
	
	public void SetMessage (string text)
	{
		message.maxChars = text.Length;
		message.text = text;
		message.Commit ();
	}
	
	protected override void Update ()
	{
		base.Update ();
		spiner.Rotate(new Vector3(0f, 0f, angle* Time.deltaTime));
	}
}
