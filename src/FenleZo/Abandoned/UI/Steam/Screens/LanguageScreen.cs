/*
 * Screen whose SetLanguage passes the chosen language string unchanged to LocaleManager.
 */
using FenleZo.Abandoned.Model.Managers;

namespace FenleZo.Abandoned.UI.Steam.Screens
{
    public class LanguageScreen : BaseScreen
    {
        public void SetLanguage(string language)
        {
            Singleton<LocaleManager>.Instance.SetLanguage(language);
        }
    }
}
