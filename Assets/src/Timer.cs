/*
 * Creates a one-shot timer on its own GameObject. Create names it with a static counter and stores
 * the delay and callback, Start hands them to MonoBehaviourTimer, and once the callback has run,
 * Kill stops all coroutines and destroys the GameObject.
 */
using System;
using UnityEngine;

public class Timer : MonoBehaviour
{
    private static uint m_Index = 0;
    private float m_Time = 0;
    private Action OnTimer;

    public static Timer Create(float time, Action onTimer)
    {
        GameObject go = new GameObject("Timer_" + m_Index);
        Timer timer = go.AddComponent<Timer>();
        timer.m_Time = time;
        timer.OnTimer = onTimer;
        m_Index++;
        return timer;
    }

    /// <summary>
    /// Start runs when Unity first updates the new object, so the countdown begins then rather than
    /// inside Create.
    /// </summary>
    public void Start()
    {
        MonoBehaviourTimer.StartTimer(this, m_Time, () =>
        {
            this.OnTimer();
            this.Kill();
        });
    }

    public void Stop()
    {
        // Unity's overloaded equality makes a destroyed component equal null, so Stop and Kill do
        // nothing after the object is gone.
        if (this != null)
        {
            StopAllCoroutines();
        }
    }

    public void Kill()
    {
        Stop();
        if (this != null)
        {
            Destroy(gameObject);
        }
    }
}
