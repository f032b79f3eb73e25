/*
 * Destroys any new object's gameObject once Instance for T is set; subclasses assign Instance
 * themselves.
 */
using UnityEngine;
using Parse;

public class Singleton<T> : MonoBehaviour
{
    public static T Instance { get; protected set; }
    protected virtual void Awake()
    {
        if (Singleton<T>.Instance != null)
        {
            Destroy(gameObject);
            return;
        }
    }
}
