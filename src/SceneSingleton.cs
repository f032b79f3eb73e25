/*
 * Gives each type T one static Instance slot, which subclasses assign; Awake is an empty hook.
 */
using UnityEngine;

public class SceneSingleton<T> : MonoBehaviour
{
    public static T Instance { get; protected set; }
    protected virtual void Awake()
    {
    }
}
