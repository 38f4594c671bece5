/*
 * Gift dialog for sending dollars and crystals, limited by both the current balance and SAUser's
 * gift allowances. Start sets the layout: the shop gift button appears only when some SKU passes
 * ShopItemsFilter.BoxFilter. The resource block or the no-resource block shows depending on
 * whether either allowance is nonzero. CheckEnteredNumber validates the amounts, and on
 * touchscreens the dialog shifts by focusPosition while either input has focus.
 */
using System;
using System.Linq;
using UnityEngine;

public class TransferGiftDialog : DialogBasic
{
	[SerializeField] private tk2dUIItem m_BackButton;
	[SerializeField] private tk2dCameraAnchor m_Anchor;
	
	public tk2dUIItem button;       
	public tk2dUIItem shopGift;
	public tk2dUITextInput dollarsInput;
	public tk2dUITextInput crystalsInput;
	public tk2dTextMesh dollarsText;
	public tk2dTextMesh crystalsText;
	public tk2dTextMesh errormesh;

	public Vector3 focusPosition;
	private Vector3 startPosition;

	public GameObject resourceBlock;
	public GameObject noResourceBlock;
	
	public int maxNicknameLength = 10; //макс. длина строки ID

	protected override void Update()
	{
		base.Update();
		
		if (SniperArena.inputType == SniperArena.InputType.TOUCHSCREEN)
		{
			if(dollarsInput.IsFocus || crystalsInput.IsFocus)
				dialog.transform.localPosition = startPosition + focusPosition;
			else
				dialog.transform.localPosition = startPosition;
		}
	}

	public override void Start () {
		base.Start();

		
		var hasSkins = Skus.GetSkus().Any((SASku2 sku) => ShopItemsFilter.BoxFilter(sku));
		var hasResources = SAUser.gift_dollars != 0 || SAUser.gift_crystals != 0;

		shopGift.gameObject.SetActive(hasSkins);
		resourceBlock.SetActive(hasResources);
		noResourceBlock.SetActive(!hasResources);

		var buttonPos = button.transform.localPosition;

		buttonPos.x = hasSkins ? 333 : 0;

		button.transform.localPosition = buttonPos;

		// Without any allowance, the same button is relabelled with BTN_GO_SHOP instead of
		// BTN_MAKE_GIFT.
		button.GetComponentInChildren<LocalizationTextMesh>(true).setWordIndex(hasResources ? "BTN_MAKE_GIFT" : "BTN_GO_SHOP");

		dollarsInput.maxCharacterLength = maxNicknameLength;
		crystalsInput.maxCharacterLength = maxNicknameLength;
		startPosition = dialog.transform.localPosition;
		m_Anchor.AnchorCamera = dialogCamera.GetComponent<Camera>();

		// Shows the amount that can actually be sent, the smaller of balance and allowance:
		// holding 300 dollars with a 500 allowance shows 300.
		dollarsText.text = Localization.GetTranslationForWord (Localization.GetWord ("DOLLARS")) + ": " + Math.Min (Money.Dollars, SAUser.gift_dollars).ToString ();
		dollarsText.Commit ();

		crystalsText.text = Localization.GetTranslationForWord (Localization.GetWord ("CRYSTALS")) + ": " + Math.Min (Money.Cry, SAUser.gift_crystals).ToString ();
		crystalsText.Commit ();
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

	void EnableButton(bool enabled)
	{
	}

	void FixedUpdate() {

		if (state == States.idle) {
			int n;
			EnableButton (dollarsInput.Text.Length > 0 && int.TryParse(dollarsInput.Text, out n));
			EnableButton (crystalsInput.Text.Length > 0 && int.TryParse(crystalsInput.Text, out n));
		}

	}

	/// <summary>
	/// Empty fields are written back as "0", so one resource can be sent with the other left blank.
	/// Both fields must then parse as int, and each amount must fit within both its allowance and
	/// the current balance. Any failure sets an error and returns false.
	/// </summary>
	public bool CheckEnteredNumber () {
		
		if (dollarsInput.Text.Length == 0) {
			dollarsInput.Text = "0";
		}

		if (crystalsInput.Text.Length == 0) {
			crystalsInput.Text = "0";
		}

		
		int n;
		
		if (!int.TryParse (dollarsInput.Text, out n)) {
			SetError ("GIFT_ERROR_NOT_NUMBER");
			return false;
		}
		
		if (!int.TryParse (crystalsInput.Text, out n)) {
			SetError ("GIFT_ERROR_NOT_NUMBER");
			return false;
		}
		
		// Example: with gift_dollars 500 and Money.Dollars 300, entering 400 passes the allowance
		// check but fails the balance check and shows GIFT_ERROR.
		if (int.Parse (dollarsInput.Text) > SAUser.gift_dollars ||
			int.Parse (crystalsInput.Text) > SAUser.gift_crystals ||
			int.Parse (dollarsInput.Text) > Money.Dollars || 
			int.Parse (crystalsInput.Text) > Money.Cry) {
			SetError ("GIFT_ERROR");
			return false;
		}
		
		OffError ();
	
		return true;
		
	}

}
