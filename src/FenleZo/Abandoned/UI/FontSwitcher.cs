/*
 * Swaps the font of a TextMeshPro text on the same object to the font set for the currently loaded
 * language, falling back to the font the text started with. Each time the object starts or is
 * enabled, Init caches the text components and the starting font. UpdateTexts then looks up the
 * language font for the current language code and assigns it to whichever component exists.
 */
using FenleZo.Abandoned.Model.Managers;
using SmartLocalization;
using TMPro;
using UnityEngine;

namespace FenleZo.Abandoned.UI
{
    public class FontSwitcher : MonoBehaviour
    {
        private TextMeshProUGUI textMeshProUGUI;
        private TextMeshPro textMeshPro;
        /// <summary>
        /// Captured only once, so each language change looks up from the font the text started
        /// with, not from a font swapped in earlier.
        /// </summary>
        private TMP_FontAsset originFont;
        private LanguageManager languageManager;

        private void Start()
        {
            UpdateTexts();
        }

        private void OnEnable()
        {
            UpdateTexts();
        }

        private void Init()
        {
            if (textMeshProUGUI == null)
            {
                textMeshProUGUI = GetComponent<TextMeshProUGUI>();
            }

            if (textMeshPro == null)
            {
                textMeshPro = GetComponent<TextMeshPro>();
            }

            languageManager = LanguageManager.Instance;

            if (originFont == null)
            {
                if (textMeshProUGUI != null)
                    originFont = textMeshProUGUI.font;

                // If both components exist, the TextMeshPro font overwrites the one taken from the
                // UGUI text.
                if (textMeshPro != null)
                    originFont = textMeshPro.font;
            }
        }

        private void UpdateTexts()
        {
            Init();

            var langFont = Singleton<SettingsManager>.Instance.fontSettings.GetLangFont(LanguageManager.Instance.CurrentlyLoadedCulture.languageCode,
                originFont) ?? originFont;

            if (langFont != null)
            {
                if (textMeshProUGUI != null)
                {
                    textMeshProUGUI.font = langFont;
                }

                if (textMeshPro != null)
                {
                    textMeshPro.font = langFont;
                }
            }
        }
    }
}
