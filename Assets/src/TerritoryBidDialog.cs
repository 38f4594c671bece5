/*
 * Dialog for entering a crystal bid. It caps the input length and, on touchscreens, shifts the
 * dialog by focusPosition while the input has focus. CheckEnteredNumber validates the amount and
 * shows localized errors in errormesh.
 */
using System;
using UnityEngine;

public class TerritoryBidDialog : DialogBasic
{
	[SerializeField] private tk2dUIItem m_BackButton;
	[SerializeField] private tk2dCameraAnchor m_Anchor;
	
	public tk2dUIItem button;
	public tk2dUITextInput crystalsInput;
	public tk2dTextMesh crystalsText;
	public tk2dTextMesh crystalsMinText;
	public int crystalsMin;
	public tk2dTextMesh errormesh;

	public Vector3 focusPosition;
	private Vector3 startPosition;

	public int maxNicknameLength = 10; //макс. длина строки ID

	protected override void Update()
	{
		base.Update();
		
		if (SniperArena.inputType == SniperArena.InputType.TOUCHSCREEN)
		{
			if(crystalsInput.IsFocus)
				dialog.transform.localPosition = startPosition + focusPosition;
			else
				dialog.transform.localPosition = startPosition;
		}
	}

	public override void Start () {
		base.Start();
		crystalsInput.maxCharacterLength = maxNicknameLength;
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
		m_BackButton.gameObject.SetActive(true);
		
		m_BackButton.OnClick += () =>
		{
			Hide();
			m_BackButton.gameObject.SetActive(false);
		};
	}
	
	public override void Show()
	{
		base.Show();
	}
	
	public override void SetShowed()
	{
		m_BackButton.gameObject.SetActive(true);
		base.SetShowed();
	}


	/// <summary>
	/// Returns 1 for a valid bid and 0 after setting an error. It returns -1, with no error text,
	/// when the bid exceeds Money.Cry, leaving that case to the caller. An empty field is written
	/// back as "0", which then meets the minimum check: with crystalsMin 50, it shows
	/// TERRITORY_BID_ERROR_2 and returns 0.
	/// </summary>
	public int CheckEnteredNumber () {
		
		if (crystalsInput.Text.Length == 0) {
			crystalsInput.Text = "0";
		}

		
		int n;
		
		// TryParse also fails for values beyond int range, and those are reported as not a number.
		if (!int.TryParse (crystalsInput.Text, out n)) {
			SetError ("GIFT_ERROR_NOT_NUMBER");
			return 0;
		}
		

		if (int.Parse (crystalsInput.Text) > Money.Cry) {
			return -1;
		}
		
		if (int.Parse (crystalsInput.Text) < crystalsMin) {
			SetError ("TERRITORY_BID_ERROR_2");
			return 0;
		}
		
		OffError ();
	
		return 1;
		
	}
	
}
