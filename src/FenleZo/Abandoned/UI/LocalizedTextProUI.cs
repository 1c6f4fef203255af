/*
 * Keeps a TextMeshPro label showing the current language's text for LocalizedKey, with {0}, {1}…
 * replaced by entries of keys. Start subscribes to language changes and fills the text, OnEnable
 * and each change refresh it, and OnDestroy unsubscribes.
 */
using SmartLocalization;
using TMPro;
using UnityEngine;

namespace FenleZo.Abandoned.UI
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class LocalizedTextProUI : MonoBehaviour
    {
        public string[] keys;

		public string LocalizedKey = "Insert key here";

        private TextMeshProUGUI text;

		void Start()
		{
            text = GetComponent<TextMeshProUGUI>();

            var LM = LanguageManager.Instance;
            LM.OnChangeLanguage += OnChangeLanguage;
			// Fills the text now instead of waiting for the first language change.
			OnChangeLanguage(LM);
		}

        private void OnDestroy()
        {
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
            }
        }

        private void OnChangeLanguage(LanguageManager languageManager)
        {
            UpdateTexts();
        }

		void OnEnable()
		{
            UpdateTexts();
        }

        public void UpdateTexts()
        {
			// In Unity, OnEnable runs before Start, so the component may not be cached yet.
			if (text == null)
			{
				text = GetComponent<TextMeshProUGUI>();
			}
            text.text = LanguageManager.Instance.GetTextValue(LocalizedKey);

            if (keys != null)
            {
                for (int i = 0; i < keys.Length; i++)
                {
                    // Index i fills placeholder {i}: with keys {"Ann"}, "Hi {0}" becomes "Hi Ann".
                    // Placeholders without a matching entry stay as they are.
                    text.text = text.text.Replace("{" + i + "}", keys[i]);
                }
            }
        }
    }
}
