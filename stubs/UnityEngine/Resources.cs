// Stand-in for UnityEngine.Resources, AssetBundle and AssetBundleRequest (Unity engine): no asset is here, so loads give placeholders (blank art, prefab templates).
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            // Unity's untyped Load matches any asset type; here it asks for a GameObject, as a
            // null type does.
            return Load(path, typeof(GameObject));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return Placeholders.Load(path, systemTypeInstance ?? typeof(GameObject));
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }

    public sealed class AssetBundle : Object
    {
        internal AssetBundle(string bundleName)
        {
            name = bundleName;
        }

        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            return new AssetBundleRequest(Placeholders.Load(this.name + "/" + name, type));
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        readonly Object m_Asset;

        internal AssetBundleRequest(Object asset)
        {
            m_Asset = asset;
        }

        public Object asset
        {
            get { return m_Asset; }
        }
    }
}
