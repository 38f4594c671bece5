/*
 * Clicking this object's tk2dUIItem asks SAAndroidBilling to request inventory.
 */
using UnityEngine;

public class CartBillingGameObjectControl : MonoBehaviour
{
	private void Start()
	{
		base.GetComponent<tk2dUIItem>().OnClick += HandleOnClick;
	}

	private void HandleOnClick()
	{
		SAAndroidBilling.Instance.RequestInventory();
	}
}
