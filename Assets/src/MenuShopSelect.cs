/*
 * Places up to six shop buttons in three columns across the GUI camera's width and hides the cart
 * button while this menu is enabled.
 */
using UnityEngine;

public class MenuShopSelect : MonoBehaviour
{
	public GameObject cartButton;

	public ShopMenuButton[] buttons;
	public float space = 54;

	private tk2dCamera guicamera;

	private void OnEnable()
	{
		if (cartButton != null)
			cartButton.SetActive(false);
	}

	private void Start()
	{
		guicamera = tk2dCamera.Instance;

		for (int i = 0; i < buttons.Length; i++)
		{
			float x = 0;
			// Indices 0 and 3 go left, 1 and 4 go to the centre, and 2 and 5 go right, at ±65.35%
			// of xMax. With xMax 500, x is ±326.75.
			if (i == 0 || i == 3)
				x = guicamera.ScreenExtents.xMax / 100 * 65.35f * -1;
			if (i == 1 || i == 4)
				x = 0;
			if (i == 2 || i == 5)
				x = guicamera.ScreenExtents.xMax / 100 * 65.35f;

			buttons[i].transform.localPosition = new Vector3(x, buttons[i].transform.localPosition.y, buttons[i].transform.localPosition.z);
		}
	}
}
