/*
 * Declares callback signatures for asynchronous file operations. The delete and combine
 * completions reuse LoadFileArgs rather than having their own argument types.
 */
namespace Velvetra.Device.Engine.IO
{
    public delegate void LoadFileCompleted(object sender, LoadFileArgs e);

    public delegate void SaveFileCompleted(object sender, SaveFileArgs e);

    public delegate void CheckFileExistsCompleted(object sender, FileExistsArgs e);

    public delegate void DeleteFileCompleted(object sender, LoadFileArgs e);

    public delegate void DecompressFileCompleted(object sender, DecompressFileArgs e);

    public delegate void CombinedFileCompleted(object sender, LoadFileArgs e);
}
