using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace FenleZo.Abandoned
{
    /// <summary>
    /// An image kept as a file under persistentDataPath/folder/name.
    /// </summary>
    public class StorageFileImage
    {
        private readonly string name;
        private readonly string path;

        public Texture2D value;

        public StorageFileImage(string folder, string name)
        {
            this.name = name ?? string.Empty;
            path = Path.Combine(Application.persistentDataPath, folder, this.name);
        }

        public bool is_local_file_exists
        {
            get { return name != string.Empty && File.Exists(path); }
        }

        // Downloads url into the local file (none without a name); callback (may be null) tells whether it was written.
        public IEnumerator GetContent(string url, Action<bool> callback)
        {
            bool done = false;
            if (name != string.Empty)
            {
                UnityWebRequest request = UnityWebRequest.Get(url);
                yield return request.SendWebRequest();
                done = string.IsNullOrEmpty(request.error);
                if (done)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, request.downloadHandler.data);
                }
            }
            if (callback != null)
            {
                callback(done);
            }
        }

        // Fills value from the local file; null when there is none or it is no image.
        public IEnumerator LoadTexture()
        {
            value = null;
            if (is_local_file_exists)
            {
                value = new Texture2D(2, 2);
                if (!value.LoadImage(File.ReadAllBytes(path)))
                {
                    value = null;
                }
            }
            yield break;
        }
    }
}
