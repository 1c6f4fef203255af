using UnityEngine;

namespace FenleZo.Abandoned
{
    /// <summary>
    /// A string kept across runs in PlayerPrefs under its key; string.Empty when unset.
    /// </summary>
    public class StorageValueString
    {
        private readonly string key;

        public StorageValueString(string key)
        {
            this.key = key;
        }

        public string value
        {
            get { return PlayerPrefs.GetString(key, string.Empty); }
            set
            {
                PlayerPrefs.SetString(key, value);
                PlayerPrefs.Save();
            }
        }
    }
}
