using UnityEngine;

/// <summary>
/// A component that waits for the bundle manager's assets: Start asks for them with
/// LoadBundle, and LoadedAsset runs once they are in.
/// </summary>
public abstract class BBundleLoader : MonoBehaviour
{
    protected abstract void Start();

    protected abstract void LoadedAsset();
}
