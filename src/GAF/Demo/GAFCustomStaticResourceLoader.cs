/*
 * Stub resource lookup: getResource calls GAFUtils.Assert with false and a message, then returns
 * null. Any caller therefore gets no resource from it and must handle a null result.
 */
using GAF;
using GAF.Assets;
using UnityEngine;

namespace GAF.Demo
{
    public static class GAFCustomStaticResourceLoader
    {

        public static GAFInternal.Assets.GAFTexturesResourceInternal getResource(string _ResourceName)
        {
            GAFInternal.Assets.GAFTexturesResourceInternal res = null;

            GAFInternal.Utils.GAFUtils.Assert(false, "[GAF] GAFCustomStaticResourceLoader::getResource - is supposed to work only in editor and as example.\n Extend it if you want it to work in final builds!");

            return res;
        }
    }
}
