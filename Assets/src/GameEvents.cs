using UnityEngine;
using System;

// The battle scene's events that HUD parts follow: statistic shown or hidden, the player's death and respawn.
public class GameEvents : MonoBehaviour
{
    public static GameEvents instance { get; private set; }

    public Action OnShowStatistic;
    public Action OnHideStatistic;
    public Action OnPlayerDie;
    public Action OnPlayerRespawn;

    void Awake()
    {
        // The latest Awake wins. OnDestroy sets the instance back to null so a destroyed object is
        // not handed out.
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
