/*
 * Scene manager that holds the font settings, reached through Singleton<SettingsManager>.Instance.
 */
using FenleZo.Abandoned.Settings;
using UnityEngine;

namespace FenleZo.Abandoned.Model.Managers
{
    public class SettingsManager : Singleton<SettingsManager>
    {
        [Header("Fonts")]
        public FontSettings fontSettings;
    }
}
