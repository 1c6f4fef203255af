// Stands in for SmartLocalization: texts per language from "<code>.txt" files of key=value lines in SMARTLOCALIZATION_PATH.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
        public string englishName;
    }

    public class LanguageManager
    {
        public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

        static LanguageManager instance;
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;
        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        static LanguageManager()
        {
            EngineHost.Resetting += () => instance = null;
        }

        // Made on first use with the default language, English.
        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.Load("en");
                }
                return instance;
            }
        }

        public static bool HasInstance => instance != null;

        public void ChangeLanguage(string languageCode)
        {
            Load(languageCode);
            OnChangeLanguage?.Invoke(this);
        }

        /// <summary>
        /// A missing or null key gives string.Empty in this stub and nothing is logged, unlike
        /// SmartLocalization, which logs an error for a key it does not have and returns null.
        /// </summary>
        public string GetTextValue(string key) => key != null && texts.TryGetValue(key, out var text) ? text : string.Empty;

        void Load(string code)
        {
            texts.Clear();
            var folder = Environment.GetEnvironmentVariable("SMARTLOCALIZATION_PATH");
            var file = Path.Combine(string.IsNullOrEmpty(folder) ? Path.Combine(AppContext.BaseDirectory, "Localization") : folder, code + ".txt");
            if (File.Exists(file))
            {
                foreach (var line in File.ReadAllLines(file))
                {
                    var at = line.IndexOf('=');
                    if (at > 0) texts[line.Substring(0, at)] = line.Substring(at + 1);
                }
            }
            else
            {
                Debug.LogWarning("SmartLocalization: no texts for language '" + code + "' (" + file + "), loaded empty");
            }
            string name;
            try
            {
                name = CultureInfo.GetCultureInfo(code, true).EnglishName;
            }
            catch (CultureNotFoundException)
            {
                name = code;
            }
            CurrentlyLoadedCulture = new SmartCultureInfo { languageCode = code, englishName = name };
        }
    }
}
