/*
 * Stores, loads, checks, deletes and unpacks files under a root folder. The root is
 * Application.persistentDataPath by default, or streamingAssetsPath after UsesAppFolder is set to
 * true. Each public operation runs synchronously on the calling thread and reports its outcome
 * through one of the completion events. Downloaded chunks are appended to a single
 * BundleResource.unity3d file. After the last chunk, a coroutine on the supplied MonoBehaviour
 * reads the whole file and raises OnCombinedFileCompleted. Cache cleanup always scans
 * persistentDataPath, whatever UsesAppFolder says, and removes files older than
 * EvritroConstants.DaysToExpireCache calendar days.
 */
namespace Velvetra.Device.Engine.Unity.IO {
	using System;
	using System.IO;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
    using Velvetra.Device.Engine.IO;
    using UnityEngine;
	using ICSharpCode.SharpZipLib.Zip;

	public class FileManager : IFileManager {

		public event SaveFileCompleted OnSaveFileCompleted {
			add {
				this._saveFileCompleted += value;
			}
			remove {
				this._saveFileCompleted -= value;
			}
		}

		public event LoadFileCompleted OnLoadFileCompleted {
			add {
				this._loadFileCompleted += value;
			}
			remove {
				this._loadFileCompleted -= value;
			}
		}

		public event CheckFileExistsCompleted OnCheckFileExistsCompleted {
			add {
				this._checkFileCompleted += value;
			}
			remove {
				this._checkFileCompleted -= value;
			}
		}

		public event DeleteFileCompleted OnDeleteFileCompleted {
			add {
				this._deleteFileCompleted += value;
			}
			remove {
				this._deleteFileCompleted -= value;
			}
		}

		public event DecompressFileCompleted OnDecompressFileCompleted {
			add {
				this._decompressFileCompleted += value;
			}
			remove {
				this._decompressFileCompleted -= value;
			}
		}

		public event CombinedFileCompleted OnCombinedFileCompleted {
			add {
				this._combinedFileCompleted += value;
			}
			remove {
				this._combinedFileCompleted -= value;
			}
		}
		
		private string _uniqueIdentifier = string.Empty;

		/// <summary>
		/// Setting this property repoints _localPath, which only affects paths built by later
		/// calls. _localBundlePath, once computed, keeps its old root.
		/// </summary>
		public bool UsesAppFolder {
			get {
				return this._usesAppFolder;
			}
			set {
				if (value) {
					this._localPath = Application.streamingAssetsPath;
				} else {
					this._localPath = Application.persistentDataPath;
				}
				this._usesAppFolder = value;
			}
		}

        MonoBehaviour _scene;
		WWW _file;
		private string _localBundlePath = "";
		private string _localPath = Application.persistentDataPath;
        byte[][] _bytes;
		int _currentID;
		int _totalFiles;
		SaveFileCompleted _saveFileCompleted;
		LoadFileCompleted _loadFileCompleted;
		CheckFileExistsCompleted _checkFileCompleted;
		DeleteFileCompleted _deleteFileCompleted;
		DecompressFileCompleted _decompressFileCompleted;
		CombinedFileCompleted _combinedFileCompleted;
		bool _usesAppFolder = false;

		/// <summary>
		/// scene must be an active MonoBehaviour, because CombineDownloadedFiles starts its
		/// read-back coroutine on it.
		/// </summary>
		public FileManager (string uniqueIdentifier, MonoBehaviour scene, int deviceTypeID) {
			this._localPath = Application.persistentDataPath;
			this._uniqueIdentifier = uniqueIdentifier;
			this._scene = scene;
		}

		public void LoadAsync(string name) {
			string filePath = this._localPath + "/" + name;
			this.LoadFileLocal (name, filePath);
		}
		
		/// <summary>
		/// Backslashes are normalised to '/' first. A missing file is not an error: subscribers
		/// receive the name with a null FileStream and must test for it.
		/// </summary>
		private void LoadFileLocal(string name, string path){
			path = path.Replace( '\\', '/');
			FileInfo fileBundle = new FileInfo (path);
            if (fileBundle != null && fileBundle.Exists) {
				byte[] file = File.ReadAllBytes(path);
				if(this._loadFileCompleted != null){
                    this._loadFileCompleted(this, new LoadFileArgs() {
                        FileName = name,
                        FileStream = file
                    });
				}
			} else {
				if (this._loadFileCompleted != null) {
                    this._loadFileCompleted(this, new LoadFileArgs() {
                        FileName = name,
                        FileStream = null
                    });
				}
			}
		}

		/// <summary>
		/// Age counts calendar days, not elapsed hours. A file created yesterday at 23:59 is
		/// already 1 day old at 00:01 today. Only files with no extension are deleted.
		/// </summary>
		public void ClearCacheByDate() {
			FileInfo fileBundle;
			string[] files = Directory.GetFiles(Application.persistentDataPath + "/");
			foreach (string file in files) {
				fileBundle = new FileInfo (file);
                DateTime today = DateTime.Now;

                if ((today.Date - fileBundle.CreationTime.Date).Days >= EvritroConstants.DaysToExpireCache)
                {
					if (string.IsNullOrEmpty(fileBundle.Extension)) {
						Debug.Log ("Apagar o cache antigo");
						File.Delete (fileBundle.FullName);
					}
				}
			}
		}

		/// <summary>
		/// The parent folder is cut at the last '/', so name "a/b.bin" yields "&lt;root&gt;/a",
		/// which is created if missing. A plain name yields the root itself. An existing file is
		/// overwritten.
		/// </summary>
		public void SaveAsync(string name, byte[] file){
			string filePath = this._localPath + "/" + name;
			filePath = filePath.Replace( '\\', '/');
			string folder = filePath.Substring(0, filePath.LastIndexOf('/'));
			if(!Directory.Exists(folder)){
				Directory.CreateDirectory(folder);	
			}
				
			Debug.Log ("Gravando "+ name + " no: " + filePath);
			File.WriteAllBytes (filePath, file);
			if (this._saveFileCompleted != null) {
                this._saveFileCompleted(this, new SaveFileArgs() {
                    FileName = name
                });
			}
			GC.Collect ();
		}

		/// <summary>
		/// This two-argument overload does no work and reports success.
		/// </summary>
		public void DecompressFile(string file, string folderName) {
            this._decompressFileCompleted (null, new DecompressFileArgs() {
                DecompressionOK = true
            });
		}

		/// <summary>
		/// Returns without looking at the disk if nobody has subscribed. ".unity3d" is appended, so
		/// "level1" checks "&lt;root&gt;/level1.unity3d", and that path is kept in
		/// _localBundlePath.
		/// </summary>
		public void CheckFileExistsAsync(string name){
			if (this._checkFileCompleted == null) {
				Debug.Log("OnCheckFile completed nao foi registrado");	
				return;
			}
			string localFileName = name + ".unity3d";
			this._localBundlePath = this._localPath + '/' + localFileName;
			FileInfo fileBundle = new FileInfo (this._localBundlePath);
            this._checkFileCompleted(null, new FileExistsArgs() {
                Exists = fileBundle.Exists
            });
		}

		/// <summary>
		/// The delete event fires whether or not the file existed, carrying the name in a
		/// LoadFileArgs.
		/// </summary>
		public void DeleteFile(string file){
			string filePath = this._localPath + "/" + file;
			filePath = filePath.Replace('\\', '/');
			if(File.Exists (filePath)){
				File.Delete (filePath);
			}
			if (this._deleteFileCompleted != null) {
                this._deleteFileCompleted(null, new LoadFileArgs() {
                    FileName = file
                });
			}
		}

        /// <summary>
        /// Chunks are appended to a fixed file, so they must arrive in order. Any content already
        /// in the file before the first chunk stays at its front. OnSaveFileCompleted fires once
        /// per chunk with that chunk's name. When lastFile is true, reading back the full file is
        /// deferred to a coroutine.
        /// </summary>
        public void CombineDownloadedFiles(string name, byte[] file, bool lastFile) {
			string filePath = this._localPath + "/" +"BundleResource.unity3d";
			FileStream filestream = new FileStream (filePath, FileMode.Append, FileAccess.Write, FileShare.None);
			filestream.Write (file, 0, file.Length);
			filestream.Close();
			if(_saveFileCompleted != null){
                _saveFileCompleted(this, new SaveFileArgs() {
                    FileName = name
                });
            }

            if (lastFile) {
                _scene.StartCoroutine (this.ReadFile ());
            }
			filestream.Dispose ();
			filestream = null;
            GC.Collect();
		}

		/// <summary>
		/// Reads the whole combined file, then yields the array, which pauses the coroutine until
		/// the next frame. Only then is OnCombinedFileCompleted raised, with the bytes but no
		/// FileName.
		/// </summary>
		IEnumerator ReadFile(){
			byte[] fileBytes = File.ReadAllBytes(this._localPath + "/" + "BundleResource.unity3d");
			yield return fileBytes;
            
			if(this._combinedFileCompleted != null){
                this._combinedFileCompleted(this, new LoadFileArgs() {
                    FileStream = fileBytes
                });
			}
			fileBytes = null;		
			GC.Collect();
		}

		/// <summary>
		/// Expects _currentID, _totalFiles and _bytes to be prepared beforehand. Part n is read
		/// from a three-digit name and stored in slot n-1. For example, _currentID 1 and
		/// _totalFiles 3 read 001.pkg, 002.pkg and 003.pkg into _bytes[0..2], deleting each part
		/// after it is read.
		/// </summary>
		IEnumerator ReadAllFile(){
			while (this._currentID <= this._totalFiles) {
				byte[] fileBytes = File.ReadAllBytes(this._localPath +"\\"+ this._currentID.ToString ().PadLeft(3, '0')+".pkg");
				yield return fileBytes;
				this._bytes[this._currentID-1] = new byte[1]; 
				this._bytes[this._currentID-1] = fileBytes;
				File.Delete(this._localPath +"\\"+ this._currentID.ToString ().PadLeft(3, '0')+".pkg");
				this._currentID++;
			}

			// Writing waits until Unity's Caching system reports ready. FileMode.Create then
			// replaces any earlier BundleResource.unity3d.
			while (!Caching.ready) {
				yield return null;
			}

			Directory.CreateDirectory (Path.GetDirectoryName (this._localPath + "/" + "BundleResource.unity3d"));
			FileStream fs = new FileStream (this._localPath + "/" + "BundleResource.unity3d", FileMode.Create, FileAccess.Write);
			byte[] bytes = this.Combine (this._bytes);
			fs.Write (bytes, 0, bytes.Length);
			fs.Flush ();
			fs.Close ();
			fs = null;
            _bytes = null;
			GC.Collect ();
			if(this._combinedFileCompleted != null){
                this._combinedFileCompleted(this, new LoadFileArgs() {
                    FileStream = bytes,
                    FileName = "BundleResource.unity3d"
                });
			}
		}

	/// <summary>
	/// Summing the lengths first allows a single allocation. Each array is then copied at a running
	/// offset: arrays of 3 and 5 bytes give 8 bytes, with the second starting at offset 3. A null
	/// element makes the Sum throw.
	/// </summary>
	public byte[] Combine(params byte[][] arrays) {
		int number = arrays.Sum(array => array.Length);
		// Create a new array to hold all the data
		byte[] concatenatedData = new byte[number];

		// We'll keep track of the position we're copying to
		int position = 0;
		foreach (byte[] fileData in arrays) {
			// Copy data to our final array
			System.Buffer.BlockCopy (fileData, 0, concatenatedData, position, fileData.Length);

			// Make sure we remember where the next copy operation
			// should go to
			position = position + fileData.Length;
		}
		return concatenatedData;
	}

	public void DecompressFile (string file, string localFolder, string destinationFolder) {
		string sourceFile = this._localPath + "/" + localFolder + "/" + file;

		destinationFolder = destinationFolder.Split (new char[]{ '\\' })[1];
		bool decompressionOK = true;
		try {
			string filePath = sourceFile;
			string destinationPath = Path.GetFullPath (this._localPath + "/" + destinationFolder);
			// The root ends with a separator so that the prefix test below rejects sibling
			// folders, such as "levels2" when the target is "levels".
			string destinationRoot = destinationPath.TrimEnd (Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			ZipInputStream s = new ZipInputStream(File.OpenRead(filePath));
			ZipEntry theEntry;
			while ((theEntry = s.GetNextEntry()) != null) {

				string fileName = theEntry.Name;
			 
				if (fileName != String.Empty){
					string outputPath = Path.GetFullPath (destinationPath + "/" + fileName);
					// Entries whose resolved path leaves the destination, such as "../x", are
					// skipped.
					if (!outputPath.StartsWith (destinationRoot, StringComparison.Ordinal)) {
						continue;
					}
					// The directory is created before the IsDirectory test, so empty directory
					// entries still appear on disk.
					Directory.CreateDirectory (Path.GetDirectoryName (outputPath));
					if (theEntry.IsDirectory) {
						continue;
					}
				    int size;
				    // Each entry is streamed in 4096-byte blocks until Read returns 0, which marks
				    // the end of that entry.
				    byte[] data = new byte[4096];
				    using (FileStream output = File.Create (outputPath)) {
					    while (true){
							size = s.Read (data, 0, data.Length);
							if (size <= 0){
								break;
							}
			     
							output.Write (data, 0, size);
						}
					}
				}	
			}
		} catch (Exception e) {
			Debug.Log (e.Message);
			decompressionOK = false;
		}
		this._decompressFileCompleted(null, new DecompressFileArgs() {
			DecompressionOK = decompressionOK
		});
	}

		public void AppendAsync (string name, string text) {
			throw new NotSupportedException ();
		}

		/// <summary>
		/// An empty extension behaves like ClearCacheByDate. Otherwise extension is a
		/// Directory.GetFiles search pattern, so "*.pkg" matches package files, while "pkg" matches
		/// only a file named exactly "pkg". Matching files past the expiry age are deleted whatever
		/// their extension.
		/// </summary>
		public void EraseFilesInPath (string extension) {
			FileInfo fileBundle;
			if (string.IsNullOrEmpty (extension)) {
				string[] files = Directory.GetFiles (Application.persistentDataPath + "/");
				foreach (string file in files) {
					fileBundle = new FileInfo (file);
                    DateTime today = DateTime.Now;
                    if ((today.Date - fileBundle.CreationTime.Date).Days >= EvritroConstants.DaysToExpireCache)
                    {
						if (string.IsNullOrEmpty(fileBundle.Extension)) {
							Debug.Log ("Apagar o cache antigo");
							File.Delete (fileBundle.FullName);
						}
					}
				}
			} else {
				string[] files = Directory.GetFiles(Application.persistentDataPath + "/", extension);
				foreach (string file in files) {
					fileBundle = new FileInfo (file);
                    DateTime today = DateTime.Now;

                    if ((today.Date - fileBundle.CreationTime.Date).Days >= EvritroConstants.DaysToExpireCache)
                    {
                        Debug.Log ("Apagar o cache antigo");
                        File.Delete (fileBundle.FullName);
                    }
				}
			}
		}
	}
}
