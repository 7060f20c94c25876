/*
 * Finds Tween components on a behaviour's object and its descendants by Name. RunTween starts
 * every match and returns whether at least one was found.
 */
using System.Linq;
using UnityEngine;

public static class GameObjectExtension
{
    public static bool RunTween(this MonoBehaviour monoBehaviour, string name)
    {
        bool success = false;
        // Inactive children are skipped, since GetComponentsInChildren is called without
        // includeInactive.
        foreach (Tween tween in monoBehaviour.GetComponentsInChildren<Tween>())
        {
            if (tween.Name == name)
            {
                success = true;
                tween.DoRun();
            }
        }
        return success;
    }

    public static Tween[] GetTweens(this MonoBehaviour monoBehaviour, string name)
    {
        return monoBehaviour.GetComponentsInChildren<Tween>().Where(tween => tween.Name == name).ToArray();
    }
}
