/*
 * Shows the store price for one SKU on a tk2d label, reading it from SAAndroidBilling's inventory
 * when enabled and each time new inventory arrives.
 */
using UnityEngine;
public class SAAndroidMenuBillingGetSkuDetails : MonoBehaviour
{
    public string sku;
    public tk2dTextMesh buttontextmesh;
    public bool skuIsName = true;
    public bool isConsume = true;
    /// <summary>
    /// When skuIsName is set, the GameObject's name is used as the SKU.
    /// </summary>
    public string GetSku()
    {
        if (skuIsName) sku = this.gameObject.name;
        return sku;
    }
    public void Start()
    {
        // Requires SAAndroidBilling.Instance to exist by the time Start runs.
        SAAndroidBilling.Instance.OnInventorySuccess += OnUpdateSKU;
    }
    public void OnDestroy()
    {
        if (SAAndroidBilling.Instance != null) SAAndroidBilling.Instance.OnInventorySuccess -= OnUpdateSKU;
    }

    void OnEnable()
    {
        // Clears the old text first; the label is filled only if details for the SKU are already
        // known.
        buttontextmesh.text = string.Empty;
        OnUpdateSKU();
    }

    void OnUpdateSKU()
    {
        if (skuIsName) sku = this.gameObject.name;
        if (SAAndroidBilling.Instance != null && SAAndroidBilling.Instance.MyInventory != null)
        {
            var skuDetails = SAAndroidBilling.Instance.MyInventory.GetSkuDetails(sku);
            if (skuDetails != null)
            {
                buttontextmesh.text = skuDetails.Price;
                buttontextmesh.Commit();
            }
            else
            {
                if (SniperArena.APP_DEBUGMODE) Debug.LogWarning("Sku: " + sku + " details not found");
            }
        }
    }
}
