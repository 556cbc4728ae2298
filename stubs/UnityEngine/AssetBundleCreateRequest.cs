// Stand-in for UnityEngine.AssetBundleCreateRequest: the bundle read from memory.
namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
}
