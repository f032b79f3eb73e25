/*
 * Fetches each file named in AssetFiles in order, one download at a time, from the URL of the
 * Locations entry that matches the running platform. Each result is filed in Bundles under the
 * file's name without its extension. Progress is published through the Downloading properties and
 * the events raised around each download. Loaders that call LoadBundle before the last download
 * ends wait in a list and are all sent LoadedAsset afterwards; later callers get it at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Downloads the bundle's assets over WWW from the location of the running platform, reporting
/// progress through its events. Text becomes a TextAsset, a picture a Texture2D and an atlas an
/// object carrying a UIAtlas; waiting loaders hear of it once every download has ended.
/// </summary>
public class BBundleManager : MonoBehaviour
{
    public static BBundleManager Instance { get; private set; }

    public BBundlePlatformItem[] Locations = new BBundlePlatformItem[0];
    public string[] AssetFiles = new string[0];

    public event EventHandler DownloadStarted;
    public event EventHandler DownloadPercentageChanged;
    public event EventHandler DownloadCompleted;
    public event EventHandler AllDownloadsFinished;

    /// <summary>
    /// Keyed by file name without extension, so Fantasy Atlas.atlas is found as Fantasy Atlas. Two
    /// files differing only in extension share a key, and the later one wins.
    /// </summary>
    public Dictionary<string, UnityEngine.Object> Bundles { get; private set; }
    public string DownloadingAsset { get; private set; }
    public float DownloadPercent { get; private set; }

    private List<BBundleObject> waiting = new List<BBundleObject>();
    private bool finished;

    void Awake()
    {
        Instance = this;
        Bundles = new Dictionary<string, UnityEngine.Object>();
        DontDestroyOnLoad(gameObject);
    }

    IEnumerator Start()
    {
        // A later matching entry overrides an earlier one. With no match the prefix stays empty,
        // and the request URL is only the escaped file name.
        string location = string.Empty;
        foreach (BBundlePlatformItem item in Locations)
        {
            if (item.Platform == Application.platform)
            {
                location = item.LocationUrl;
            }
        }

        for (int i = 0; i < AssetFiles.Length; i++)
        {
            DownloadingAsset = Path.GetFileNameWithoutExtension(AssetFiles[i]);
            // With four files, the second download starts at 0.25 and reports 0.5 when it ends.
            DownloadPercent = (float)i / AssetFiles.Length;
            Raise(DownloadStarted);

            WWW www = new WWW(location + Uri.EscapeDataString(AssetFiles[i]));
            yield return www;

            // A failed file is logged and left out of Bundles, but progress still advances and the
            // loop carries on.
            if (www.error != null)
            {
                Logger.Error("Could not download " + AssetFiles[i] + ": " + www.error);
            }
            else
            {
                Bundles[DownloadingAsset] = ToAsset(AssetFiles[i], www);
            }
            DownloadPercent = (float)(i + 1) / AssetFiles.Length;
            Raise(DownloadPercentageChanged);
            Raise(DownloadCompleted);
        }

        // Set before notifying, so a LoadBundle made inside a LoadedAsset handler goes straight to
        // SendMessage instead of adding to the list being walked.
        finished = true;
        Raise(AllDownloadsFinished);
        foreach (BBundleObject bundle in waiting)
        {
            bundle.Loader.SendMessage("LoadedAsset");
        }
        waiting.Clear();
    }

    private UnityEngine.Object ToAsset(string file, WWW www)
    {
        string name = Path.GetFileNameWithoutExtension(file);
        switch (Path.GetExtension(file).ToLowerInvariant())
        {
            case ".png":
            case ".jpg":
                Texture2D texture = www.texture;
                texture.name = name;
                return texture;
            case ".atlas":
                // An atlas becomes an inactive child holding an empty UIAtlas and is stored as its
                // Transform, so it is read with GetAssetOfType of Transform.
                GameObject atlas = new GameObject(name);
                atlas.AddComponent<UIAtlas>();
                atlas.transform.parent = transform;
                atlas.SetActive(false);
                return atlas.transform;
            default:
                TextAsset text = new TextAsset(www.text);
                text.name = name;
                return text;
        }
    }

    private void Raise(EventHandler handler)
    {
        if (handler != null)
        {
            handler(this, EventArgs.Empty);
        }
    }

    public T GetAssetOfType<T>(string name) where T : UnityEngine.Object
    {
        return GetAssetOfType(name, typeof(T)) as T;
    }

    /// <summary>
    /// An asset that is absent, or of another type, reads as null.
    /// </summary>
    public UnityEngine.Object GetAssetOfType(string name, Type type)
    {
        UnityEngine.Object asset;
        if (Bundles.TryGetValue(name, out asset) && type.IsInstanceOfType(asset))
        {
            return asset;
        }
        return null;
    }

    public void LoadBundle(BBundleObject bundle)
    {
        if (finished)
        {
            bundle.Loader.SendMessage("LoadedAsset");
        }
        else
        {
            waiting.Add(bundle);
        }
    }
}
