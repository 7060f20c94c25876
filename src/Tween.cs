/*
 * Base for tweens that are found by Name and started through DoRun.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class Tween : MonoBehaviour
{
    public string Name;
    public UnityEngine.Events.UnityEvent OnCompleted;

    public abstract void DoRun();
}
