/*
 * Implements the same file-manager contract on PlayerPrefs instead of the file system. Each "file"
 * is a PlayerPrefs string whose key is the name exactly as passed, and bytes are converted to and
 * from that string as UTF-8. Load, save, check and delete raise the same completion events as the
 * disk version. Chunk combining only echoes a save event, and the three-argument DecompressFile
 * returns without doing anything. AppendAsync and EraseFilesInPath throw NotSupportedException.
 */
namespace Velvetra.Device.Engine.Unity.IO {
	using System;
	using System.IO;
    using Velvetra.Device.Engine.IO;
    using UnityEngine;

	public class FileManagerWeb : IFileManager {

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

        /// <summary>
        /// Defaults to 4 until the constructor replaces it with deviceTypeID.
        /// </summary>
        private int DeviceTypeCode = 4;
        private string _uniqueIdentifier;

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

		public FileManagerWeb (string uniqueIdentifier, MonoBehaviour scene, int deviceTypeID) {
			this._uniqueIdentifier = uniqueIdentifier;
			this._scene = scene;
            this.DeviceTypeCode = deviceTypeID;
        }

		public void LoadAsync(string name) {
			string filePath = this._localPath + "/" + name;
			this.LoadFileFromPlayerPrefs (name);
		}
		
		/// <summary>
		/// The stored string is re-encoded as UTF-8 bytes. A missing key is reported with a null
		/// FileStream rather than an exception.
		/// </summary>
		private void LoadFileFromPlayerPrefs(string name){
			if(PlayerPrefs.HasKey(name)){
				string content = PlayerPrefs.GetString (name);
				byte[] file = System.Text.Encoding.UTF8.GetBytes (content);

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
		/// The bytes are decoded as UTF-8, so only valid UTF-8 text round-trips unchanged. Invalid
		/// sequences come back as replacement characters. PlayerPrefs.Save writes the change out
		/// immediately instead of waiting for the application to quit.
		/// </summary>
		public void SaveAsync(string name, byte[] file){
			string filePath = this._localPath + "/" + name;
			string content = System.Text.Encoding.UTF8.GetString (file);;
			
			Debug.Log ("Gravando string "+ content + ": no arquivo: " + name);
			PlayerPrefs.SetString (name, content);
			PlayerPrefs.Save ();
			if (this._saveFileCompleted != null) {
                this._saveFileCompleted(this, new SaveFileArgs() {
                    FileName = name
                });
			}
		}

		/// <summary>
		/// Performs no work and always reports success.
		/// </summary>
		public void DecompressFile(string file, string folderName) {
            this._decompressFileCompleted(null, new DecompressFileArgs() {
                DecompressionOK = true
            });
		}

		/// <summary>
		/// The key checked is name plus ".unity3d", so a value saved as "level1" is found only if
		/// it was saved as "level1.unity3d".
		/// </summary>
		public void CheckFileExistsAsync(string name){
			string localFileName = name + ".unity3d";
            if (PlayerPrefs.HasKey(localFileName))
            {
                this._checkFileCompleted(null, new FileExistsArgs()
                {
                    Exists = true
                });
            }
            else
            {
                this._checkFileCompleted(null, new FileExistsArgs() {
					
					Exists = false
				});
			}
		}

		/// <summary>
		/// The delete event fires whether or not the key existed.
		/// </summary>
		public void DeleteFile(string file){
			if(PlayerPrefs.HasKey(file)){
				PlayerPrefs.DeleteKey (file);
			}
			if (this._deleteFileCompleted != null) {
                this._deleteFileCompleted(null, new LoadFileArgs(){
                    FileName = file
                });
			}
		}

        /// <summary>
        /// Only raises OnSaveFileCompleted with the chunk name. The bytes are not stored, and no
        /// combined-file event follows the last chunk.
        /// </summary>
        public void CombineDownloadedFiles(string name, byte[] file, bool lastFile) {
            if (_saveFileCompleted != null)
            {
                _saveFileCompleted(this, new SaveFileArgs()
                {
                    FileName = name
                });
            }
		}

		/// <summary>
		/// Returns without work and raises no OnDecompressFileCompleted, so a caller waiting on
		/// that event receives no reply.
		/// </summary>
		public void DecompressFile (string file, string localFolder, string destinationFolder) {
		}

		public void AppendAsync (string name, string text) {
			throw new NotSupportedException ();
		}

		/// <summary>
		/// Not supported for PlayerPrefs storage. Always throws NotSupportedException.
		/// </summary>
		public void EraseFilesInPath (string extension) {
			throw new NotSupportedException ();
		}
	}
}
