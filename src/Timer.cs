using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs an action after a delay as a coroutine of its owner, so it never runs once the owner is
/// destroyed.
/// </summary>
public static class Timer
{
    public static void Schedule(float delay, Action action, MonoBehaviour owner)
    {
        owner.StartCoroutine(Run(new WaitForSeconds(delay), action));
    }

    public static void ScheduleRealtime(float delay, Action action, MonoBehaviour owner)
    {
        owner.StartCoroutine(Run(new WaitForSecondsRealtime(delay), action));
    }

    private static IEnumerator Run(object wait, Action action)
    {
        yield return wait;
        action();
    }
}
