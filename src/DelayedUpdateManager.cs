/*
 * Runs an action after a delay through coroutines on one scene-wide instance, with a caller-held
 * Coroutine ticket so a new Delay replaces the pending one.
 */
using System;
using System.Collections;
using UnityEngine;

public class DelayedUpdateManager : MonoBehaviour
{
    private static DelayedUpdateManager instance;
    
    private void Awake()
    {
        if (instance != null) throw new Exception("es darf maximal eine instance geben");
        instance = this;
    }

    public static void Delay(float delay, Action action, ref Coroutine ticket)
    {
        if (instance == null) throw new Exception("es muss mindestens eine instance geben");

        // Restarting cancels the earlier pending action, so repeated calls keep only the last.
        if (ticket != null) instance.StopCoroutine(ticket);
        ticket = instance.StartCoroutine(instance.Helper(delay, action));
    }

    public static void Stop(ref Coroutine ticket)
    {
        instance.StopCoroutine(ticket);
        ticket = null;
    }

    private IEnumerator Helper(float delay, Action action)
    {
        // WaitForSeconds uses scaled time, so Time.timeScale stretches the delay.
        yield return new WaitForSeconds(delay);
        action();
    }
}
