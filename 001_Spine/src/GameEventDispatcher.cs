/*
 * Makes one EventDispatcher reachable through the static Instance. A second one logs an error in
 * Awake and leaves the first registered.
 */
using UnityEngine;

public class GameEventDispatcher : EventDispatcher
{
    private static GameEventDispatcher __inst;

    protected override void Awake()
    {
        base.Awake();
        if (__inst != null)
        {
            Log.Error("Instance of {0} has already exists in scene.({1})",
                this.GetType().ToString(), __inst.gameObject.name);
        }
        else
        {
            __inst = this;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Null until the first dispatcher's Awake has run.
    /// </summary>
    public static GameEventDispatcher Instance { get { return __inst; } }

}
