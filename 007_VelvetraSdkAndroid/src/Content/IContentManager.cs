/*
 * Declares bundle-based content. Bundles are loaded, added or unloaded by name, resources are read
 * by identifier and ContentType, and load completion is raised as an event.
 */
namespace Velvetra.Device.Engine.Content
{
    public delegate void BundleLoaded(object sender, LoadBundleArgs e);

    /// <summary>
    /// picture, sound and String share the values of Texture (0), Sound (1) and Text (3), so
    /// ContentType.picture == ContentType.Texture is true.
    /// </summary>
    public enum ContentType { Texture, Sound, Music, Text, video, picture = Texture, sound = Sound, String = Text }

    public interface IContentManager
    {
        bool IsLoading { get; }
        void LoadBundle(string identifier);
        object GetResource(string resourceIdentifier, ContentType contentType);
        void UnloadBundle(string identifier);
        void UnloadAllBundles();
        void AddBundle(string bundleName, object bundle);
        int BundleCount { get; }
        event BundleLoaded OnBundleLoaded;
    }
}
