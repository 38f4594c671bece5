/*
 * Subclasses decide when the badge shows. On enable, the base class subscribes to deliveries and
 * checks the current item at once. Each delivery hides the badge, then CheckWeapon and CheckHelmet
 * may show it again. On disable, the label unsubscribes.
 */
using UnityEngine;

// Badge for delivered upgrades not yet seen; checked again when DeliveryNotificator reports a delivery
public abstract class DeliveryLabel : MonoBehaviour
{
    protected const string ICON_KEY = "DELIVERY_ICON_";
    public GameObject label;

    void OnEnable()
    {
        Init();
    }

    void OnDisable()
    {
        UnSubscribe();
    }

    protected virtual void Init()
    {
        DeliveryNotificator.Instance.OnItemDelivered += OnItemDelivered;
        OnItemDelivered(SniperArena.currentItem);
    }

    protected virtual void UnSubscribe()
    {
        // Skips the unsubscribe when no notificator exists, so Instance is not touched in that
        // case.
        if (DeliveryNotificator.IsInstantiated())
            DeliveryNotificator.Instance.OnItemDelivered -= OnItemDelivered;
    }

    private void OnItemDelivered(SniperArena.Items item)
    {
        ShowLabel(false);
        CheckWeapon();
        CheckHelmet();
    }

    protected abstract void CheckWeapon();
    protected abstract void CheckHelmet();

    protected void ShowLabel(bool show)
    {
        label.SetActive(show);
    }
}
