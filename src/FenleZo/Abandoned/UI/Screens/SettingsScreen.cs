/*
 * Settings screen that mirrors and changes sound and music volume and opens the shop, language,
 * help and store rating pages. Start points back at the main menu. MainMenuScreen replaces that
 * target through SetBackAction before showing this screen, so back leads wherever the caller
 * chose.
 */
using Abandoned.Audio;
using FenleZo.Abandoned.Model.Managers;
using UnityEngine;

namespace FenleZo.Abandoned.UI.Screens
{
    public class SettingsScreen : BaseScreen
    {
        [Header("Rateus")]
        public string iosRateLink;
        public string googlePlayRateLink;

        [Header("UI")]
        public GameObject soundOnObject;
        /// <summary>
        /// Shown while music volume is above 0; set by BeforeShow and by the music buttons.
        /// </summary>
        public GameObject musicOnObject;

        private void Start()
        {
            BackAction = MenuController.Instance.mainMenuScreen.ShowScreen;
        }

        protected override void BeforeShow()
        {
            // The indicators follow the current volumes, so any volume above 0 counts as on.
            Singleton<BlockInputManager>.Instance.RemoveAllBlocks();

            if (AudioManager.Instance.GetSoundVolume() > 0)
            {
                soundOnObject.SetActive(true);
            }
            else
            {
                soundOnObject.SetActive(false);
            }

            if (AudioManager.Instance.GetMusicVolume() > 0)
            {
                musicOnObject.SetActive(true);
            }
            else
            {
                musicOnObject.SetActive(false);
            }
        }

        public void SetBackAction(System.Action BackAction)
        {
            // The new target stays in effect for later shows until it is replaced again.
            this.BackAction = BackAction;
        }

        public void OpenShop()
        {
            AudioManager.Instance.ClickSound();
            MenuController.Instance.shopScreen.ShowScreen();
        }

        public void OpenRate()
        {
            AudioManager.Instance.ClickSound();
            // Only iPhone and Android players open a link; on other platforms the button only
            // plays the click.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Application.OpenURL(iosRateLink);
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                Application.OpenURL(googlePlayRateLink);
            }
        }

        public void OpenLanguage()
        {
            AudioManager.Instance.ClickSound();
            MenuController.Instance.languageScreen.ShowScreen();
        }

        public void OpenHelp()
        {
            AudioManager.Instance.ClickSound();
            MenuController.Instance.helpScreen.ShowScreen();
        }

        public void OpenMainMenu()
        {
            AudioManager.Instance.ClickSound();
            MenuController.Instance.mainMenuScreen.ShowScreen();
        }

        public void SoundOn()
        {
            // Volume is raised before the click so the click itself can be heard.
            AudioManager.Instance.SetSoundVolume(1f);
            AudioManager.Instance.ClickSound();
            soundOnObject.SetActive(true);
        }

        public void SoundOff()
        {
            // Unlike MusicOff, this plays no click.
            AudioManager.Instance.SetSoundVolume(0f);
            soundOnObject.SetActive(false);
        }

        public void MusicOn()
        {
            AudioManager.Instance.ClickSound();
            AudioManager.Instance.SetMusicVolume(1f);
            musicOnObject.SetActive(true);
        }

        public void MusicOff()
        {
            AudioManager.Instance.ClickSound();
            AudioManager.Instance.SetMusicVolume(0f);
            musicOnObject.SetActive(false);
        }
    }
}
