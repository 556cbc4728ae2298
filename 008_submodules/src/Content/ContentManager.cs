/*
 * Loads Unity AssetBundles and caches them by name, then serves assets from those bundles with
 * fallbacks. LoadBundle either reports a cached bundle at once or starts a coroutine on the
 * supplied MonoBehaviour. That coroutine reads the bundle file from persistent storage, builds it,
 * stores it and raises OnBundleLoaded. GetResource searches the stored bundles first, then the
 * Resources folders, then audio clips fetched by LoadFromDisk. The unload methods destroy bundles
 * and then force a garbage collection and an unused-asset sweep.
 */
using System.Collections.Generic;
using Velvetra.Device.Engine.Content;
using UnityEngine;
using System.Collections;
using System;
using Velvetra.Device.Engine.IO;
using System.IO;

namespace Velvetra.Device.Engine.Unity.Content {
	/// <summary>
	/// _bundles maps a bundle name to its AssetBundle; _loadedAssets maps a file name to an audio
	/// clip, or to null while that clip is loading or after it failed.
	/// </summary>
	public class ContentManager : IContentManager {
		public int BundleCount {
			get { return _bundles.Count; }
		}

		public event BundleLoaded OnBundleLoaded {
			add { _bundleLoadedCompleted += value; }
			remove { _bundleLoadedCompleted -= value; }
		}
		
		public bool IsLoading {
			get { return _isLoading; }
		}
		
		private Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();
		private Dictionary<string, object> _loadedAssets = new Dictionary<string, object>();

		private BundleLoaded _bundleLoadedCompleted;
		private MonoBehaviour _scene;
		private WWW _loader;
		private bool _isLoading;
		private string _currentIdentifier;

		/// <summary>
		/// The MonoBehaviour only hosts coroutines; loads started through it stop if it is
		/// destroyed or its GameObject is deactivated.
		/// </summary>
		public ContentManager(MonoBehaviour scene) {
			_scene = scene;
		}
		
		/// <summary>
		/// Main function to load bundles;
		/// </summary>
		/// <param name='identifier'>
		/// File name of bundle.
		/// </param>
		public void LoadBundle(string identifier) {
			// IsLoading is set true before either branch: the cached branch resets it at once, and
			// the other leaves it true until the coroutine has stored the bundle.
			_isLoading = true;

			// Cache hit: the event fires synchronously inside this call, so handlers run before
			// LoadBundle returns.
			if (_bundles.ContainsKey(identifier)) {
				_isLoading = false;
				if (_bundleLoadedCompleted != null) {
					_bundleLoadedCompleted(this, new LoadBundleArgs() {Name = identifier});
				}
			} else {
				// Sets the flag on the shared ManagerHelper.File object; the change persists for
				// every other user of that object.
				ManagerHelper.File.UsesAppFolder = false;
				// For identifier "level1" the coroutine reads Application.persistentDataPath +
				// "/level1.unity3d"; the identifier itself, without extension, becomes the
				// dictionary key.
				_scene.StartCoroutine(CreateBundleFromMemory(identifier));
			}
		}

		/**
		 * Metodo para carregar os Asset Bundle a partir do disco no iOS ou Android.
		 * **/
		IEnumerator CreateBundleFromMemory (string fileName) {
			//Carrega do diretorio de arquivos o asset bundle em array de bites.
			byte[] filestream = File.ReadAllBytes(Application.persistentDataPath + "/" + fileName + ".unity3d");
			//Cria o AssetBundle usando o metodo CreateFromMemory que carrega o asset bundle.
			var loader = AssetBundle.CreateFromMemory(filestream);
			// Yielding the create request suspends the coroutine until Unity has built the bundle
			// from the bytes read above.
			yield return loader;
			while(!loader.isDone){ }
			//Adicionando a lista de bundles carregados.
			_bundles.Add (fileName, loader.assetBundle);
			_isLoading = false;
			//Disparando o evento de carregamento do bundle.
			if (_bundleLoadedCompleted != null) {
				_bundleLoadedCompleted(this, new LoadBundleArgs() {Name = fileName});
			}
		}

		/**
		 * Metodo chamado depois da leitura do disco do arquivo, verifica o arquivo carregado e transforma em asset bundle.
		 * **/
		void File_OnLoadFileCompleted (object sender, LoadFileArgs e) {
			// A null FileStream is only logged, so IsLoading keeps its value and no event fires.
			if (e.FileStream == null) {
				UnityEngine.Debug.Log("Nao foi possivel carregar o Bundle:  " + e.FileName);
				return;
			}
			ManagerHelper.File.UsesAppFolder = false;
			_scene.StartCoroutine(CreateBundle(e.FileName, e.FileStream));
		}
		
		/// <summary>
		/// Waits on the shared _loader field rather than a parameter, so a WWW must be assigned to
		/// _loader before this coroutine starts.
		/// </summary>
		IEnumerator CreateBundleFromWWW(string filename){
			yield return _loader;
			
			if (_loader.isDone) {
				if (string.IsNullOrEmpty(_loader.error)) {
					_bundles.Add(filename, _loader.assetBundle);
					_currentIdentifier = null;
					_isLoading = false;
					
					if (_bundleLoadedCompleted != null) {
						_bundleLoadedCompleted(this, new LoadBundleArgs() {Name = filename});
					}
				} else {
					// On error only a log line is written: nothing is stored, _currentIdentifier
					// and IsLoading keep their values, and no event fires.
					Debug.Log("Erro ao carregar bundle do WWW: " + _loader.error);
				}
			}
		}
		
		IEnumerator CreateBundle(string filename, byte[] filestream) {
			// Detaches File_OnLoadFileCompleted from ManagerHelper.File before building, so later
			// file loads by that object no longer start bundle creation here.
			ManagerHelper.File.OnLoadFileCompleted -= File_OnLoadFileCompleted;
			
			AssetBundleCreateRequest loader = AssetBundle.CreateFromMemory(filestream);
			yield return loader;
			
			_bundles.Add(filename, loader.assetBundle);
			_currentIdentifier = null;
			_isLoading = false;
			
			if (_bundleLoadedCompleted != null) {
				_bundleLoadedCompleted(this, new LoadBundleArgs() {Name = filename});
			}
		}

		/// <summary>
		/// Get a sprite from bundle
		/// </summary>
		public object GetResource(string resourceIdentifier, ContentType contentType) {
			// Lookup order: the first stored bundle whose Contains reports the name wins, then the
			// Resources folder chosen by contentType, then clips stored by LoadFromDisk.
			object sprite = null;
			
			foreach (var identifier in _bundles.Keys) {
				AssetBundle item = _bundles[identifier];
				
				if (item.Contains(resourceIdentifier)) {
					sprite = item.Load(resourceIdentifier);
					break;
				}
			}

			if (sprite == null) {
				switch(contentType){
					// For "hero" with ContentType.sound this loads Resources path "Sounds/hero";
					// picture, video and every other type use "Images/hero".
					case ContentType.picture: sprite = Resources.Load("Images/" + resourceIdentifier);
						break;
					case ContentType.sound: sprite = Resources.Load("Sounds/" + resourceIdentifier);
						break;
					case ContentType.video: sprite = Resources.Load("Images/" + resourceIdentifier);
						break;
					default: sprite = Resources.Load("Images/" + resourceIdentifier);
						break;
				}
				
				// An entry whose clip is still loading holds null, so an early call returns null.
				if (sprite == null && _loadedAssets.Count > 0 && _loadedAssets.ContainsKey(resourceIdentifier)) {
					sprite = _loadedAssets[resourceIdentifier];
				}
			}

			return sprite;
		}
		
		/// <summary>
		/// Unload(true) also destroys objects already loaded from the bundle, so anything
		/// GetResource returned from it stops being usable; the collection calls run even for an
		/// unknown identifier.
		/// </summary>
		public void UnloadBundle(string identifier) {
			if (_bundles != null && _bundles.ContainsKey(identifier)) {
				_bundles[identifier].Unload(true);
				_bundles.Remove(identifier);
			}
			
			GC.Collect();
			Resources.UnloadUnusedAssets();
		}
		
		public void UnloadAllBundles() {
			// Keys are copied first because removing from a Dictionary while enumerating its Keys
			// throws InvalidOperationException.
			List<string> lstKey = new List<string>();
			
			foreach (var key in _bundles.Keys)
				lstKey.Add(key);
			
			for (int i = 0; i < lstKey.Count; i++) {
				_bundles[lstKey[i]].Unload(true);
				_bundles.Remove(lstKey[i]);
			}
			
			_bundles.Clear();
			GC.Collect();
			Resources.UnloadUnusedAssets();
		}
		
		public void LoadFromDisk(string file) {
			if (_loadedAssets.ContainsKey(file)) {
				return;
			}
			_loadedAssets.Add(file, null);

			WWW www = new WWW("file://" + Application.persistentDataPath + "/" + file + ".wav");
			_scene.StartCoroutine(LoadFromDisk(www, file));
		}
		
		private IEnumerator LoadFromDisk(WWW www, string file) {
			yield return www;

			if (!string.IsNullOrEmpty(www.error)) {
				Debug.Log("Error when load data: " + www.error + ":" + www.url);
			} else {
				// On success the null placeholder is replaced by the clip; on error it stays null.
				_loadedAssets[file] = www.audioClip;
			}
		}

		public void AddBundle(string bundleName, object bundle) {
			// The cast throws InvalidCastException for a non-AssetBundle value, and Add throws
			// when bundleName is already stored.
			AssetBundle item = (AssetBundle)bundle;
			
			_bundles.Add(bundleName, item);
		}
	}
}
