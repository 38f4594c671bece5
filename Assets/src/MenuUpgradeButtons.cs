/*
 * Owns the slot where the upgrade panel's action buttons appear and animates switching between
 * them. ShowButton first loads the new button's data (delivery cost and end time, or upgrade cost
 * and currency, or required cup icon), then either places it directly or sets a hiding state.
 * Update moves the current button right to an offscreen x and then brings the new one in to the
 * shared start x, using a small idle, hiding and showing state machine. It also builds message
 * dialogs for the buttons and, after an install, can step the stage selector to the next stage to
 * buy.
 */
using UnityEngine;
using System.Collections;

public class MenuUpgradeButtons : MonoBehaviour
{
	public GameObject messagedialogprefab;

	public MenuUpgradeButton delivery;
	public MenuUpgradeButton install;
	public MenuUpgradeButton installed;
	public MenuUpgradeButton upgrade;
	public MenuUpgradeButton requiredCup;
	/// <summary>
	/// idle: nothing moves; hiding: activeButton slides out; showing: btnForShow slides in.
	/// </summary>
	enum States
	{
		idle,
		hiding,
		showing
	}

	MenuUpgradeButtons.States state;
	MenuUpgradeButton activeButton;
	MenuUpgradeButton btnForShow;
	
	/// <summary>
	/// Copied from the delivery button in Start; every button rests at this x when shown.
	/// </summary>
	Vector3 buttonsStartPos;
	
	public float speed = 3;
	float leftSpace = 2;
	float blockWidth = 386;

	/// <summary>
	/// Separate SmoothDamp velocities: index 0 for the button sliding in, index 1 for the one
	/// sliding out.
	/// </summary>
	float[] velo = new float[2];

	[HideInInspector]
	public MenuUpgrade menuUpgrade;

	/// <summary>
	/// Offscreen x is buttonsStartPos.x + 386 + 2 + 75, which is 463 units to the right of the rest
	/// position.
	/// </summary>
	float constOffset = 75;

	/// <summary>
	/// Closes any warning dialogs already open, then creates the prefab centred under the dialog
	/// camera; the caller has to call Show on the result.
	/// </summary>
	public MessageGirl01Dialog CreateDialog(string header, string message)
	{
		GameObject cam = GameObject.FindGameObjectWithTag("DialogCamera");
		
		DialogCamera dc = cam.GetComponent<DialogCamera>();
		dc.CloseAllWarningDialogs();

		GameObject dialog = Object.Instantiate(messagedialogprefab) as GameObject;
		dialog.transform.parent = dc.centerPosition;
		dialog.transform.localPosition = Vector3.zero;
		MessageGirl01Dialog curDialog = dialog.GetComponent<MessageGirl01Dialog>();
		curDialog.SetHeader(header);
		curDialog.SetMessage(message);
		
		return curDialog;
	}

	// Use this for initialization
	void Start ()
	{
		// Pins the panel to the right edge of the tk2d camera's screen extents, moved in by
		// leftSpace.
		transform.localPosition = new Vector3(tk2dCamera.Instance.ScreenExtents.xMax - leftSpace,  transform.localPosition.y, transform.localPosition.z);
		buttonsStartPos = delivery.transform.localPosition;
		
		// MenuUpgradeButton reads menuUpgrade through this field, so the parent must carry a
		// MenuUpgrade.
		menuUpgrade = transform.parent.GetComponent<MenuUpgrade>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Hiding falls through to showing within the same frame as soon as the outgoing button is
		// done or absent.
		if(state == States.hiding)
		{
			if(activeButton == null)
			{
				state = States.showing;
			}
			else
			{
				// SmoothDamp with smoothTime speed * deltaTime eases x towards the offscreen
				// position.
				activeButton.transform.localPosition = new Vector3(Mathf.SmoothDamp(activeButton.transform.localPosition.x,buttonsStartPos.x+(blockWidth + leftSpace+constOffset), ref velo[1], speed*Time.deltaTime), activeButton.transform.localPosition.y, activeButton.transform.localPosition.z);
				// Within 1 unit the button snaps into place and is deactivated, since SmoothDamp
				// approaches the target without reaching it exactly.
				if(Mathf.Abs(activeButton.transform.localPosition.x - (buttonsStartPos.x+(blockWidth + leftSpace+constOffset))) <= 1)
				{
					activeButton.transform.localPosition = new Vector3(buttonsStartPos.x+(blockWidth + leftSpace+constOffset), activeButton.transform.localPosition.y, activeButton.transform.localPosition.z);
					activeButton.gameObject.SetActive(false);
					activeButton = null;
					state = States.showing;
					
				}	
			}
		}
		
		if(state == States.showing)
		{
			btnForShow.transform.localPosition = new Vector3(Mathf.SmoothDamp(btnForShow.transform.localPosition.x,buttonsStartPos.x, ref velo[0], speed*Time.deltaTime), btnForShow.transform.localPosition.y, btnForShow.transform.localPosition.z);
			// Once the new button is in place it becomes activeButton, ready to be slid out by the
			// next ShowButton.
			if(Mathf.Abs(btnForShow.transform.localPosition.x - buttonsStartPos.x) <= 1)
			{
				btnForShow.transform.localPosition = new Vector3(buttonsStartPos.x, btnForShow.transform.localPosition.y, btnForShow.transform.localPosition.z);
				activeButton = btnForShow;
				btnForShow = null;
				state = States.idle;
			}
		}
		
		
	}
	
	/// <summary>
	/// Any error in starting the coroutine is caught and logged.
	/// </summary>
	public void TryAutomaticSwitchStage()
	{
		try{
			StartCoroutine("NextStageClick");
		}catch{ Debug.Log("Cant start NextStageClick");};
	}
	
	/// <summary>
	/// If the right arrow is visible and the stage after the shown one is the next stage for
	/// purchase, clicks right; e.g. shown stage 3 and next buyable 4 advances the view to 4, while
	/// a next buyable of 6 leaves it alone.
	/// </summary>
	IEnumerator NextStageClick()
	{
		yield return new WaitForSeconds(1);
		if(menuUpgrade.stages.rightBtn.gameObject.activeSelf)
		{
			try{
				if(menuUpgrade.item == SniperArena.Items.weapon)
				{
					WeaponPart part = menuUpgrade.GetPart();
					WeaponPartStage nextNewStage = Weapons.GetNewStageForPurchase(part);
					if(menuUpgrade.GetCurrentStage().stage + 1 == nextNewStage.stage)
					{
						menuUpgrade.stages.rightBtn.SimulateClick();
					}
				}
				if(menuUpgrade.item == SniperArena.Items.helmet){
					HelmetPart part = menuUpgrade.GetPartForHelmet();
					HelmetPartStage nextNewStage = Helmets.GetNewStageForPurchase(part);
					if(menuUpgrade.GetCurrentStageForHelmet().stage + 1 == nextNewStage.stage)
					{
						menuUpgrade.stages.rightBtn.SimulateClick();
					}
				}
			}catch{ Debug.Log("Next stage not found. Its okey");};
		}
	}
	
	/// <summary>
	/// cup_required is used only for the requiredCup button.
	/// </summary>
	public void ShowButton(MenuUpgradeButton btn, int cup_required = 0)
	{

		
		if(btn.buttonType ==  MenuStateButton.ButtonType.delivery)
		{
			if(menuUpgrade.item == SniperArena.Items.weapon){
				delivery.SetCost(menuUpgrade.GetCurrentStage().purchasingOptions.DeliveryCost, Money.MoneyTypes.Crystals);
				delivery.deliveryTime = menuUpgrade.GetCurrentStage().purchasingOptions.purchaseTimeUTC + menuUpgrade.GetCurrentStage().purchasingOptions.deliveryTime;
			}
			if(menuUpgrade.item == SniperArena.Items.helmet){
				delivery.SetCost(menuUpgrade.GetCurrentStageForHelmet().purchasingOptions.DeliveryCost, Money.MoneyTypes.Crystals);
				delivery.deliveryTime = menuUpgrade.GetCurrentStageForHelmet().purchasingOptions.purchaseTimeUTC + menuUpgrade.GetCurrentStageForHelmet().purchasingOptions.deliveryTime;
			}
		}
		if(btn.buttonType ==  MenuStateButton.ButtonType.upgrade)
		{
			if(menuUpgrade.item == SniperArena.Items.weapon) upgrade.SetCost(menuUpgrade.GetCurrentStage().purchasingOptions.cost, menuUpgrade.GetCurrentStage().purchasingOptions.costType);
			if(menuUpgrade.item == SniperArena.Items.helmet) upgrade.SetCost(menuUpgrade.GetCurrentStageForHelmet().purchasingOptions.cost, menuUpgrade.GetCurrentStageForHelmet().purchasingOptions.costType);
		}
		
		if(btn.buttonType ==  MenuStateButton.ButtonType.requiredCup)
		{
			btn.SetRequiredCupIcon(cup_required);
		}

		// Switching to a different button: OffButtons parks all four standard buttons offscreen,
		// then the current one is put back at rest so it can slide out.
		if(btn != activeButton) {
			btnForShow = btn;
			
			OffButtons();
			if(activeButton!=null) {
				activeButton.gameObject.SetActive(true);
				activeButton.transform.localPosition = new Vector3(buttonsStartPos.x, activeButton.transform.localPosition.y, activeButton.transform.localPosition.z);
				btnForShow.transform.localPosition = new Vector3(buttonsStartPos.x+(blockWidth + leftSpace+constOffset), buttonsStartPos.y, buttonsStartPos.z);
				btnForShow.gameObject.SetActive(true);			
				state = States.hiding;
			} else {
				activeButton = btn;
				OffButtons();
				btn.gameObject.SetActive(true);
				btn.transform.localPosition = new Vector3(buttonsStartPos.x, buttonsStartPos.y, buttonsStartPos.z);		
				state = States.idle;
			}
		} else {
			OffButtons();
			btn.transform.localPosition = new Vector3(buttonsStartPos.x, buttonsStartPos.y, buttonsStartPos.z);
			btn.gameObject.SetActive(true);
			state = States.idle;
		}

	}
	/// <summary>
	/// Moves delivery, install, installed and upgrade offscreen and deactivates them; requiredCup
	/// is left untouched.
	/// </summary>
	void OffButtons()
	{
		delivery.transform.localPosition = new Vector3(buttonsStartPos.x+(blockWidth + leftSpace+constOffset), delivery.transform.localPosition.y, delivery.transform.localPosition.z);
		delivery.gameObject.SetActive(false);
		
		install.transform.localPosition = new Vector3(buttonsStartPos.x+(blockWidth + leftSpace+constOffset), install.transform.localPosition.y, install.transform.localPosition.z);
		install.gameObject.SetActive(false);

		installed.transform.localPosition = new Vector3(buttonsStartPos.x+(blockWidth + leftSpace+constOffset), installed.transform.localPosition.y, installed.transform.localPosition.z);
		installed.gameObject.SetActive(false);

		upgrade.transform.localPosition = new Vector3(buttonsStartPos.x+(blockWidth + leftSpace+constOffset), upgrade.transform.localPosition.y, upgrade.transform.localPosition.z);
		upgrade.gameObject.SetActive(false);
	}
}
