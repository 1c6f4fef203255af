using UnityEngine;

namespace FenleZo.Abandoned
{
    /// <summary>
    /// A flag kept across runs in PlayerPrefs under its key; false when unset.
    /// </summary>
    public class StorageValueBool
    {
        private readonly string key;

        public StorageValueBool(string key)
        {
            this.key = key;
        }

        public bool value
        {
            get { return PlayerPrefs.GetInt(key, 0) == 1; }
            set
            {
                PlayerPrefs.SetInt(key, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }
    }
}
