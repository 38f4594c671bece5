/*
 * When the attached tk2dUIItem is clicked, opens a gift-transfer dialog: a new instance of prefab
 * placed under the dialog camera's center position. The dialog's shop button hides it and sends
 * the menu navigator to the shop menu, copying in this profile's avatar, flag, rank and name. Its
 * confirm button checks gift balances and the entered amounts before sending the transfer through
 * SocketServerLink.
 */
using UnityEngine;

public class TransferGift : MonoBehaviour {
	
	tk2dUIItem button;
	public GameObject prefab;
	TransferGiftDialog dialog;
	
	void Start () {
		button = GetComponent<tk2dUIItem>();
		button.OnClick += HandleOnClick;
	}

    void HandleOnClick() {
		GameObject dialogObj = Instantiate(prefab) as GameObject;
		dialogObj.transform.parent = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>().centerPosition;
		dialogObj.transform.localPosition = Vector3.zero;
		dialog = dialogObj.GetComponent<TransferGiftDialog>();
		dialog.Show();
		// The shop target's user id comes from PlayerProfile, while the icons and name are read
		// from the enclosing ProfileMenuBase.
		dialog.shopGift.OnClick += () => {
			dialog.Hide();
			MenuNavigator nav = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
			GameObject shopElement = GameObject.Find("ShopBoxMenu");
			MenuElements element = shopElement.GetComponent<MenuElements>();
			ShopBoxMenu menu = shopElement.GetComponentInChildren<ShopBoxMenu>(true);
			ProfileMenuElement profile = GetComponentInParent<ProfileMenuBase>().profileMenuElement;
			menu.avatarIcon_c = profile.avatarIcon.spriteId;
			menu.flagIcon_c = profile.flagIcon.spriteId;
			menu.rankIcon_c = profile.rankIcon.spriteId;
            menu.name_c = profile.name.text;
			menu.gift_to_user_id = PlayerProfile.Instance.user_id;
			nav.SetNextmenu(element);
		};
		dialog.button.OnClick += () => {
			
			// When both gift balances are zero, the not-enough-money prompt is shown and nothing
			// is sent.
			if (SAUser.gift_dollars == 0 && SAUser.gift_crystals == 0) {
				MenuNotEnoughMoney.Instance.NotEnoughCrystals();
				return;
			}

			if (dialog.CheckEnteredNumber() == false) {
				return;
			}

            ProfileMenuElement profile = GameObject.Find("ProfileMenuElement").GetComponent<ProfileMenuElement>();
            // Amounts are parsed from the input text only after CheckEnteredNumber has returned
            // true. The recipient name comes from the scene object named ProfileMenuElement.
            SocketServerLink.Instance.TransferGift((int)ProfileMenuElement.player, profile.name.text, int.Parse(dialog.dollarsInput.Text), int.Parse(dialog.crystalsInput.Text));
            dialog.Hide();
		};
        dialog.OnDialogOpened += () => {

        };
    }
}
