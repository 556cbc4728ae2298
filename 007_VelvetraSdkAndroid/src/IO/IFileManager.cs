/*
 * Declares asynchronous file storage in which methods return nothing and each outcome comes back
 * through the matching event. For example, a caller subscribes to OnLoadFileCompleted to get the
 * result of LoadAsync.
 */
namespace Velvetra.Device.Engine.IO
{
    public interface IFileManager
    {
        event SaveFileCompleted OnSaveFileCompleted;
        event LoadFileCompleted OnLoadFileCompleted;
        event CheckFileExistsCompleted OnCheckFileExistsCompleted;
        event DeleteFileCompleted OnDeleteFileCompleted;
        event DecompressFileCompleted OnDecompressFileCompleted;
        event CombinedFileCompleted OnCombinedFileCompleted;
        bool UsesAppFolder { get; set; }
        void SaveAsync(string name, byte[] file);
        void CheckFileExistsAsync(string name);
        void LoadAsync(string name);
        void AppendAsync(string name, string text);
        /// <summary>
        /// The parameter is a file extension; no path is passed.
        /// </summary>
        void EraseFilesInPath(string extension);
        void DecompressFile(string file, string folderName);
        /// <summary>
        /// This overload takes a separate local source folder and destination folder instead of a
        /// single folder name.
        /// </summary>
        void DecompressFile(string file, string localFolder, string destinationFolder);
        /// <summary>
        /// Deletes a file in FileSystem
        /// </summary>
        /// <param name="file">The local file path of the file</param>
        void DeleteFile(string file);
        /// <summary>
        /// Takes one downloaded piece at a time. lastFile marks the final piece, and
        /// OnCombinedFileCompleted is the matching event.
        /// </summary>
        void CombineDownloadedFiles(string name, byte[] file, bool lastFile);
    }
}
