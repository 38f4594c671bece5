/*
 * Forwards DropCase to the WeaponAnimationControl component found on the scene object of that
 * name.
 */
using UnityEngine;

public class RifleAnimationCallbacks : MonoBehaviour {
    private WeaponAnimationControl playerSetup;

    private void Start()
    {
        GameObject player = GameObject.Find("WeaponAnimationControl");
        if (player == null)
        {
            return;
        }
        playerSetup = player.GetComponent<WeaponAnimationControl>();
    }

    public void DropCase()
    {
        // Retries the lookup by name when Start found nothing.
        if (playerSetup == null)
        {
            GameObject player = GameObject.Find("WeaponAnimationControl");
            playerSetup = player.GetComponent<WeaponAnimationControl>();
        }
        playerSetup.DropCase();
    }
}
