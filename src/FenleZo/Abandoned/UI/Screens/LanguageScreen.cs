/*
 * Applies the chosen language through LocaleManager and then acts like back, returning to the
 * settings screen.
 */
using FenleZo.Abandoned.Model.Managers;
using UnityEngine;

namespace FenleZo.Abandoned.UI.Screens
{
    public class LanguageScreen : BaseScreen
    {
        private void Start()
        {
            BackAction = MenuController.Instance.settingsScreen.ShowScreen;
        }

        public void SetLanguage(string language)
        {
            Singleton<LocaleManager>.Instance.SetLanguage(language);
            BackButton();
        }
    }
}
