/*
 * Each time the menu object is enabled, it asks DeliveryNotificator to run its check after a
 * one-second timer.
 */
using UnityEngine;

public class MainMenuElements : MonoBehaviour
{
    private const float DELIVERY_CHECK_DELAY = 1f;

    private void OnEnable()
    {
        // ping delivery messages
        MonoBehaviourTimer.StartTimer(this, DELIVERY_CHECK_DELAY, () =>
        {
            DeliveryNotificator.Instance.Check();
        });
    }
}
