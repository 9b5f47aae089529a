/*
 * Concrete serializable animation asset that adds nothing to its internal base.
 */
using GAFInternal.Assets;
using GAFInternal.Textures;
using UnityEngine;

namespace GAF.Assets
{
    [System.Serializable]
    public class GAFAnimationAsset : GAFAnimationAssetInternal
    {
    }
}
