using System;
using System.Collections;
using UnityEngine;

public static class MonoBehaviourExtensions
{
    // Runs the action at the end of this frame, once what is going on now has finished.
    public static void ExecAtTheEndOfFrame(this MonoBehaviour behaviour, Action action)
    {
        behaviour.StartCoroutine(AtTheEndOfFrame(action));
    }

    private static IEnumerator AtTheEndOfFrame(Action action)
    {
        yield return new WaitForEndOfFrame();
        action();
    }
}
