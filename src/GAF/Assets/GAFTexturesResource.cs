/*
 * Concrete serializable texture resource with no members beyond its internal base.
 */
using GAFInternal.Assets;
using UnityEngine;

namespace GAF.Assets
{

    [System.Serializable]
    public class GAFTexturesResource : GAFTexturesResourceInternal
    {
    }
}
