/*
 * Resolves GAF texture resources by name from a list assigned in the inspector. getResource
 * searches the list in order and returns the first resource whose name matches exactly. It returns
 * null when no resource matches or the list is empty.
 */
using System.Collections.Generic;
using GAF;
using GAF.Assets;
using UnityEngine;

namespace GAF.Demo
{
    [AddComponentMenu("GAF/Demo/GAFCustomResourceLoader")]
    public class GAFCustomResourceLoader : MonoBehaviour
    {

        [SerializeField]
        List<GAFInternal.Assets.GAFTexturesResourceInternal> PreloadedResources = new List<GAFInternal.Assets.GAFTexturesResourceInternal>();

        public GAFInternal.Assets.GAFTexturesResourceInternal getResource(string _ResourceName)
        {
            GAFInternal.Assets.GAFTexturesResourceInternal res = PreloadedResources.Find((GAFInternal.Assets.GAFTexturesResourceInternal resource) =>
            {
                return resource.name == _ResourceName;
            });

            return res;
        }
    }
}
