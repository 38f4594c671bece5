/*
 * Swaps an enemy's head for a pumpkin for ServerData.BONUS_PUMPKIN_TIME seconds. Reset hides every
 * SkinnedMeshRenderer tagged EnemyMeshHead under the enemy, turns on all PumpkinHead children and
 * records the start time. Once that time passes, Update restores those renderers and turns the
 * PumpkinHead objects off.
 */
using UnityEngine;

public class MapBonusPumpkin : MonoBehaviour
{
    private System.Nullable<long> timer;

    /// <summary>
    /// Set only by Reset, and read by Update only while timer is set.
    /// </summary>
    private GameEnemy enemy;

    public void Reset(GameEnemy enemy)
    {
        this.enemy = enemy;

        SkinnedMeshRenderer[] skinMeshRenders = enemy.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer renderer in skinMeshRenders)
        {
            if (renderer.tag == "EnemyMeshHead")
            {
                renderer.enabled = false;
            }
        }

        // Passing true includes inactive objects, so heads that are currently switched off are
        // found and turned on.
        PumpkinHead[] pumpkin = enemy.GetComponentsInChildren<PumpkinHead>(true);
        foreach (PumpkinHead p in pumpkin)
        {
            if (p != null)
            {
                p.gameObject.SetActive(true);
            }
        }

        timer = Util.GetUTCUnixTimeMSecs();
    }

    void Update()
    {
        // The start time is in UTC milliseconds, so the bonus seconds are scaled by 1000; clearing
        // timer first makes the restore run only once.
        if (timer != null && Util.GetUTCUnixTimeMSecs() - timer > ServerData.BONUS_PUMPKIN_TIME * 1000)
        {
            timer = null;

            SkinnedMeshRenderer[] skinMeshRenders = enemy.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer renderer in skinMeshRenders)
            {
                if (renderer.tag == "EnemyMeshHead")
                {
                    renderer.enabled = true;
                }
            }

            // Without the true flag only active PumpkinHead objects are found, which covers the
            // ones Reset turned on.
            PumpkinHead[] pumpkin = enemy.GetComponentsInChildren<PumpkinHead>();
            foreach (PumpkinHead p in pumpkin)
            {
                if (p != null)
                {
                    p.gameObject.SetActive(false);
                }
            }
        }
    }
}
