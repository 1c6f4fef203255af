/*
 * Tracks one downloadable asset bundle for a chapter. It builds the bundle name and download path,
 * wraps local storage of the file, and stores which version was last recorded. Callers check
 * IsAssetBundleDownloaded and IsVersionObsolete, call UpdateVersion once the current version is on
 * disk, and then call LoadFromDisc before GetSprite.
 */
using UnityEngine;

namespace FenleZo.Abandoned.Model
{
	public class AssetBundleHandler
	{
		const string serverUrl = "http://downloads.example/abandoned/";

		int version;
		string chapter;
		string assetType;
		string assetName;
		string assetUrl;

		StorageFileAssetBundle storageAssetBundle;
		public bool isDownloading = false;
		StorageValueInt storageVersion;
		AssetBundle assetBundle;

		public AssetBundleHandler(string platform, int version, string chapter, string assetType)
		{
			this.version = version;
			this.chapter = chapter;
			// Chapter "c1" with assetType "hd" gives "c1__hd__backs"; the path adds the platform
			// and version folders after the server base, and the version is stored under the name
			// plus ".version".
			assetName = chapter + "__" + assetType + "__backs";
			assetUrl = serverUrl + platform + "/" + version + "/" + assetName;
			storageAssetBundle = new StorageFileAssetBundle("assetBundles", assetName, assetUrl);
			storageVersion = new StorageValueInt(assetName + ".version");
		}

		public string Chapter { get { return this.chapter; } }

		public StorageFileAssetBundle StorageAssetBundle { get { return this.storageAssetBundle; } }

		public bool IsAssetBundleDownloaded { get { return this.storageAssetBundle.is_local_file_exists; } }

		/// <summary>
		/// Reads 0 until a download request exists.
		/// </summary>
		public float DownloadProgress { get { return this.storageAssetBundle.Request != null ? this.storageAssetBundle.Request.downloadProgress : 0; } }

		public bool IsVersionObsolete { get { return this.storageVersion.value != this.version; } }

		public void UpdateVersion()
		{
			storageVersion.value = version;
		}

		public void LoadFromDisc()
		{
			Unload();
			// Unload(true) first releases any bundle loaded earlier, together with the assets
			// loaded from it.
			assetBundle = AssetBundle.LoadFromFile(storageAssetBundle.local_file_path);
		}

		public void Unload()
		{
			if (assetBundle != null) assetBundle.Unload(true);
		}

		public Sprite GetSprite(string name)
		{
			return assetBundle.LoadAsset<Sprite>(name);
		}

		public void RemoveStorageAssetBundle()
		{
			this.storageAssetBundle.RemoveContent();
		}
	}
}
