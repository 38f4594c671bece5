using UnityEngine;

// The shop of boxes; opened from a profile it buys them as a gift to that player, shown in the gift block
public class ShopBoxMenu : MonoBehaviour
{
	public int gift_to_user_id;
	public int avatarIcon_c;
	public int flagIcon_c;
	public int rankIcon_c;
	public string name_c;
	public GameObject giftBlock;
	public tk2dSprite avatarIcon;
	public tk2dSprite flagIcon;
	public tk2dSprite rankIcon;
	public tk2dTextMesh nameText;

	void OnEnable()
	{
		// The gift block shows only for a positive user id.
		giftBlock.SetActive(gift_to_user_id > 0);
		avatarIcon.spriteId = avatarIcon_c;
		flagIcon.spriteId = flagIcon_c;
		rankIcon.spriteId = rankIcon_c;
		nameText.text = name_c;
	}

	void OnDisable()
	{
		// Cleared on close, so a later opening without a gift target shows the plain shop.
		gift_to_user_id = 0;
	}
}
