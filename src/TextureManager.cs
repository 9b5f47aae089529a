using System.Collections.Generic;
using UnityEngine;
using GAFInternal.Assets;

/// <summary>
/// Persistent singleton that collects the GAF assets used in a scene, so the loading scene can
/// release them before the next scene starts.
/// </summary>
public class TextureManager : MonoBehaviour
{
    public static TextureManager Instance { get; private set; }

    public List<GAFAnimationAssetInternal> clips = new List<GAFAnimationAssetInternal>();

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Drops every collected asset, so Resources.UnloadUnusedAssets can free their textures.
    /// </summary>
    public void Clean()
    {
        clips.Clear();
    }
}
