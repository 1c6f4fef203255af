/*
 * Picks the game language and passes it to the SmartLocalization LanguageManager. Init runs once:
 * it creates the saved-language storage and applies either the saved choice or a code mapped from
 * the system language. SetLanguage saves and applies an explicit choice. Both paths end by asking
 * the UI roots to refresh their texts and then raising onChange.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.Events;

namespace FenleZo.Abandoned.Model.Managers
{
	public class LocaleManager : Singleton<LocaleManager>
	{
		LanguageManager languageManager;
		StorageValueString storageSavedLang;

		public UnityEvent onChange;

		public string SavedLang { get { return storageSavedLang.value; } }

		void Start()
		{
			Init();
		}

		private void Init()
		{
			// The storage field doubles as the run-once flag, so Start and SetLanguage can both
			// call this in either order.
			if (storageSavedLang != null) return;
			storageSavedLang = new StorageValueString("savedLang");

			SetLocale();
		}

		private void SetLocale()
		{
			languageManager = LanguageManager.Instance;

			// A saved choice takes precedence over the system language; an empty saved value means
			// no choice was made.
			if (SavedLang != string.Empty)
			{
				languageManager.ChangeLanguage(SavedLang);
			}
			else
			{
				switch (Application.systemLanguage)
				{
					case SystemLanguage.English :
						languageManager.ChangeLanguage("en");
						break;
					case SystemLanguage.German :
						languageManager.ChangeLanguage("de-DE");
						break;
					case SystemLanguage.French :
						languageManager.ChangeLanguage("fr");
						break;
					case SystemLanguage.Italian :
						languageManager.ChangeLanguage("it");
						break;
					case SystemLanguage.Spanish :
						languageManager.ChangeLanguage("es");
						break;
					case SystemLanguage.Portuguese :
						languageManager.ChangeLanguage("pt-PT");
						break;
					case SystemLanguage.Japanese :
						languageManager.ChangeLanguage("ja");

						break;
					case SystemLanguage.ChineseTraditional :
						languageManager.ChangeLanguage("zh-CHT");

						break;
					case SystemLanguage.ChineseSimplified :
						languageManager.ChangeLanguage("zh-CN");

						break;
					case SystemLanguage.Korean :
						languageManager.ChangeLanguage("ko");

						break;
					case SystemLanguage.Russian :
						languageManager.ChangeLanguage("ru");
						break;
					case SystemLanguage.Ukrainian :
						languageManager.ChangeLanguage("uk");
						break;
					case SystemLanguage.Danish :
						languageManager.ChangeLanguage("da");

						break;
					case SystemLanguage.Dutch :
						languageManager.ChangeLanguage("nl");

						break;
					case SystemLanguage.Finnish :
						languageManager.ChangeLanguage("fi");

						break;
					case SystemLanguage.Vietnamese :
						languageManager.ChangeLanguage("vi");

						break;
					case SystemLanguage.Thai :
						languageManager.ChangeLanguage("th");

						break;
					case SystemLanguage.Greek :
						languageManager.ChangeLanguage("el");

						break;
					case SystemLanguage.Indonesian :
						languageManager.ChangeLanguage("id");

						break;
					case SystemLanguage.Swedish :
						languageManager.ChangeLanguage("sv");

						break;
					case SystemLanguage.Turkish : 
						languageManager.ChangeLanguage("tr");
						break;
                    case SystemLanguage.Arabic:
                        languageManager.ChangeLanguage("ar");
                        break;
                    // Any system language not listed above falls back to English.
                    default:
						languageManager.ChangeLanguage("en");
						break;
				}
			}

			UpdateAllTexts();
		}

		public string GetLanguageName()
		{
			// These need Init to have run, because languageManager is only set in SetLocale.
			return languageManager.CurrentlyLoadedCulture.englishName;
		}

		public string GetLanguageCode()
		{
			return languageManager.CurrentlyLoadedCulture.languageCode;
		}

		public void SetLanguage(string language)
		{
			// If this is called before Start, Init first applies the saved or system language, and
			// the lines below then override it.
			Init();

			storageSavedLang.value = language;
			languageManager.ChangeLanguage(language);

			UpdateAllTexts();
		}

		private void UpdateAllTexts()
		{
			GameObject go = GameObject.Find("/Canvas");
			// Sends UpdateTexts with false to every object under /Canvas, /UI and /Engine; roots
			// that are not found are skipped, and objects without the method cause no error.
			if (go) go.BroadcastMessage("UpdateTexts", false, SendMessageOptions.DontRequireReceiver);

			go = GameObject.Find("/UI");
			if (go) go.BroadcastMessage("UpdateTexts", false, SendMessageOptions.DontRequireReceiver);

			go = GameObject.Find("/Engine");
			if (go) go.BroadcastMessage("UpdateTexts", false, SendMessageOptions.DontRequireReceiver);

			// onChange fires only after all three broadcasts have been sent.
			onChange.Invoke();
		}
	}
}
