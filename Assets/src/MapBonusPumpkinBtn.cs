/*
 * Shows a pumpkin button while MapBonusPlayerPumpkin.active is set and counts down its remaining
 * time once per whole second of Time.time, starting from the moment pumpkinHit fired.
 */
using UnityEngine;

public class MapBonusPumpkinBtn : MonoBehaviour
{
    public GameObject       button;
    public tk2dTextMesh     timer;

    private int             bonusTime;
    private float           oldtime;
    private float           starttime;

    void Start()
    {
        MapBonusPlayerPumpkin.pumpkinHit += () =>
        {
            // Rounded up to whole seconds, the same way as oldtime in Update.
            starttime = Mathf.Ceil(Time.time);
        };
    }

    public void UpdateTimerMesh(int time)
    {
        // Formats seconds as mm:ss; e.g. 75 gives 01:15.
        int m = time / 60;
        int s = time % 60;
        timer.text = string.Format("{0:00}", m) + ":" + string.Format("{0:00}", s);
    }

    private void Update()
    {
        // oldtime lets the text update only when the rounded-up time changes, which happens once
        // per second.
        if (timer != null && MapBonusPlayerPumpkin.active && oldtime != Mathf.Ceil(Time.time))
        {
            oldtime = Mathf.Ceil(Time.time);
            // Remaining time is the bonus length minus the elapsed time; e.g. a 30 second bonus
            // started at 100 gives 30 + (100 - 112) = 18 at time 112.
            bonusTime = ServerData.BONUS_PUMPKIN_TIME + (int)(starttime - oldtime);
            UpdateTimerMesh(bonusTime);
        }

        if (MapBonusPlayerPumpkin.active)
        {
            button.SetActive(true);
        }
        else
        {
            button.SetActive(false);
        }
    }
}
