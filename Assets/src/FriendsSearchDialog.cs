/*
 * Dialog for entering a numeric user ID. It caps the input length and shows or clears a localized
 * error line in errormesh. On touchscreens, it shifts the dialog by focusPosition from its Start
 * position while the input has focus. CheckEnteredNumber validates the text, and the back button
 * stays hidden until SetShowed runs and hides itself again after closing.
 */
using System;
using UnityEngine;

public class FriendsSearchDialog : DialogBasic
{
	[SerializeField] private tk2dUIItem m_BackButton;
	[SerializeField] private tk2dCameraAnchor m_Anchor;
	
	public tk2dUIItem button;
	public tk2dUITextInput UserInput;
	public tk2dTextMesh errormesh;

	public Vector3 focusPosition;
	private Vector3 startPosition;

	public int maxNicknameLength = 10; //макс. длина строки ID

	protected override void Update()
	{
		base.Update();
		
		if (SniperArena.inputType == SniperArena.InputType.TOUCHSCREEN)
		{
			if(UserInput.IsFocus)
				dialog.transform.localPosition = startPosition + focusPosition;
			else
				dialog.transform.localPosition = startPosition;
		}
	}
	
	public override void Start () {
		base.Start();
		UserInput.maxCharacterLength = maxNicknameLength;
		// Update offsets from this value, so moving the dialog elsewhere also needs this updated.
		startPosition = dialog.transform.localPosition;
		m_Anchor.AnchorCamera = dialogCamera.GetComponent<Camera>();
	}

	public void SetError(string textkey)
	{
		errormesh.GetComponent<Renderer>().enabled = true;
		errormesh.text = Localization.GetTranslationForWord(Localization.GetWord(textkey));
		errormesh.Commit ();
	}

	public void OffError()
	{
		errormesh.GetComponent<Renderer>().enabled = false;
		errormesh.text =String.Empty;
		errormesh.Commit ();
	}

	void Awake()
	{
		m_BackButton.OnClick += () =>
		{
			Hide();
			m_BackButton.gameObject.SetActive(false);
		};
	}
	
	public override void Show()
	{
		m_BackButton.gameObject.SetActive(false);
		base.Show();
	}
	
	public override void SetShowed()
	{
		m_BackButton.gameObject.SetActive(true);
		base.SetShowed();
	}

	void EnableButton(bool enabled)
		{
	}

	void FixedUpdate() {

		if (state == States.idle) {
			int n;
			
			EnableButton (UserInput.Text.Length > 0 && int.TryParse(UserInput.Text, out n));
		}

	}

	/// <summary>
	/// Returns true only for non-empty text that int.TryParse accepts. Empty text gets
	/// USER_ID_ERROR_EMPTY. Text beyond int range, which ten digits can reach (for example
	/// 9999999999), fails TryParse and gets USER_ID_ERROR_NOT_NUMBER.
	/// </summary>
	public bool CheckEnteredNumber () {

		if (UserInput.Text.Length == 0) {
			SetError ("USER_ID_ERROR_EMPTY");
			return false;
		}

		int n;
		
		if (!int.TryParse (UserInput.Text, out n)) {
			SetError ("USER_ID_ERROR_NOT_NUMBER");
			return false;
		}

		OffError ();
		return true;

	}

}
