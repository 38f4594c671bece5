/*
 * Tracks the player's pumpkin bonus as a static flag. Reset fires the static pumpkinHit event,
 * sets active, turns the special device off, zeroes SAUser.booster_location and stores the UTC
 * time in milliseconds. Update clears the flag once ServerData.BONUS_PUMPKIN_TIME seconds have
 * passed, and Awake and OnDestroy clear it too.
 */
using System;
using UnityEngine;

public class MapBonusPlayerPumpkin : MonoBehaviour
{
    private System.Nullable<long> timer;

    void Awake()
    {
        active = false;
    }

    public static bool active = false;
    public static event System.Action pumpkinHit;

    public void Reset(GameSpecialDevice specialDevice)
    {
        if (pumpkinHit != null) pumpkinHit();
        active = true;

        specialDevice.Off();
        SAUser.booster_location = 0;

        GameBoosters[] allDevices = (GameBoosters[])FindObjectsOfType(typeof(GameBoosters));
        foreach (GameBoosters booster in allDevices)
        {
            if (booster.type == SniperArena.BoosterTypes.location)
            {
            }
        }

        timer = Util.GetUTCUnixTimeMSecs();
    }

    private void Update()
    {
        // timer is in milliseconds, so the bonus time in seconds is scaled by 1000; a null timer
        // means no bonus is running.
        if (timer != null && Util.GetUTCUnixTimeMSecs() - timer > ServerData.BONUS_PUMPKIN_TIME * 1000)
        {
            timer = null;
            active = false;
        }
    }

    void OnDestroy()
    {
        active = false;
    }
}
