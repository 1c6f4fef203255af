using System;
using System.Collections.Generic;
using System.Globalization;
using Abandoned.Cola;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FenleZo.Abandoned.Model.Managers
{
    /// <summary>
    /// Keeps the values SaveValue hands it in PlayerPrefs, one entry per active scene (chapter 2 is
    /// scene "ta2") holding "objectPath:Type=value" lines, and puts them back when it wakes.
    /// </summary>
    public class SavesManager : Singleton<SavesManager>
    {
        private const string LAUNCHED_KEY = "launched";

        // Decided by the run's first SavesManager: no launch marker kept yet.
        private static bool? isFirstLaunch;

        public bool IsFirstLaunch
        {
            get { return isFirstLaunch.Value; }
        }

        private void Awake()
        {
            if (isFirstLaunch == null)
            {
                isFirstLaunch = !PlayerPrefs.HasKey(LAUNCHED_KEY);
                PlayerPrefs.SetInt(LAUNCHED_KEY, 1);
                PlayerPrefs.Save();
            }
            Restore();
        }

        // Each value of the scene, active or not, whose object path and type have a saved line takes that line's value.
        private void Restore()
        {
            List<string> lines = SavedLines(SavesKey(SceneManager.GetActiveScene().name));
            foreach (AbstractValue value in FindObjectsOfType<AbstractValue>(true))
            {
                string id = Id(value);
                string line = lines.Find(l => LineId(l) == id);
                if (line != null)
                {
                    value.Value = double.Parse(line.Substring(line.LastIndexOf('=') + 1), CultureInfo.InvariantCulture);
                }
            }
        }

        private static string Id(AbstractValue value)
        {
            return GALLAVEXHelpers.GetObjectPath(value.transform) + ":" + value.GetType().Name;
        }

        private static List<string> SavedLines(string key)
        {
            return new List<string>(PlayerPrefs.GetString(key, string.Empty).Split('\n', StringSplitOptions.RemoveEmptyEntries));
        }

        // The id a saved line is kept under: all before its last '='.
        private static string LineId(string line)
        {
            return line.Substring(0, line.LastIndexOf('='));
        }

        private static string SavesKey(string sceneName)
        {
            return "saves_" + sceneName;
        }

        public bool IsChapterHasSaves(int id)
        {
            return PlayerPrefs.HasKey(SavesKey("ta" + id));
        }

        public void DeleteProgress(int id)
        {
            PlayerPrefs.DeleteKey(SavesKey("ta" + id));
            PlayerPrefs.Save();
        }

        public void Save(AbstractValue value)
        {
            string key = SavesKey(SceneManager.GetActiveScene().name);
            string id = Id(value);
            List<string> lines = SavedLines(key);
            lines.RemoveAll(line => LineId(line) == id);
            lines.Add(id + "=" + value.Value.ToString("R", CultureInfo.InvariantCulture));
            PlayerPrefs.SetString(key, string.Join("\n", lines));
            PlayerPrefs.Save();
        }
    }
}
