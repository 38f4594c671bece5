using System;
using System.Collections;
using UnityEngine;

// Calls action after time seconds, count times, on the owner's coroutines (stopped with them).
public static class MonoBehaviourTimer
{
    public static void StartTimer(MonoBehaviour owner, float time, Action action, uint count = 1)
    {
        owner.StartCoroutine(Run(time, action, count));
    }

    private static IEnumerator Run(float time, Action action, uint count)
    {
        // Each call comes after a wait, never at once, and a count of 0 calls nothing.
        // WaitForSeconds counts scaled time.
        for (uint i = 0; i < count; i++)
        {
            yield return new WaitForSeconds(time);
            action();
        }
    }
}
