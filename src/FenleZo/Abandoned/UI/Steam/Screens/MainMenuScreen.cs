/*
 * Main menu screen. It shows the background and title for the current chapter and routes its
 * buttons to play, sound and music toggles, or popups for deleting saves, series, credits and
 * language. Each popup gets this screen's ShowScreenSingle as its BackAction. Back from a popup
 * therefore reshows the main menu alone, which hides the popup and takes back the Escape listener.
 */
using UnityEngine;

namespace FenleZo.Abandoned.UI.Steam.Screens
{
    public class MainMenuScreen : BaseScreen
    {
        [Header("UI")]
        public GameObject[] backs;
        public GameObject[] titles;

        /// <summary>
        /// Only the entry at index CurrentChapter minus 1 in each array is activated, so both
        /// arrays are ordered by chapter. E.g. chapter 3 turns on index 2 and hides the rest; a
        /// chapter beyond an array's length hides all of it.
        /// </summary>
        public void UpdateUI()
        {
            for (int i = 0; i < backs.Length; i++)
            {
                if (i + 1 == Singleton<MenuController>.Instance.CurrentChapter)
                {
                    backs[i].SetActive(true);
                }
                else
                {
                    backs[i].SetActive(false);
                }
            }

            for (int i = 0; i < titles.Length; i++)
            {
                if (i + 1 == Singleton<MenuController>.Instance.CurrentChapter)
                {
                    titles[i].SetActive(true);
                }
                else
                {
                    titles[i].SetActive(false);
                }
            }
        }

        public void Play()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            // CloseMenu hides all screens, restores music and clears the Escape listeners.
            Singleton<MenuController>.Instance.CloseMenu();
        }

        public void DeleteSaves()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            Singleton<MenuController>.Instance.deleteSavesScreen.BackAction = ShowScreenSingle;
            Singleton<MenuController>.Instance.deleteSavesScreen.ShowScreenPopup();
        }

        public void SoundOn()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            global::Abandoned.Audio.AudioManager.Instance.UnmuteVolume();
        }

        public void SoundOff()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            global::Abandoned.Audio.AudioManager.Instance.MuteVolume();
        }

        /// <summary>
        /// If music was muted when the menu opened, StopMenuMusic mutes it again on close, even
        /// after this unmute.
        /// </summary>
        public void MusicOn()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            global::Abandoned.Audio.AudioManager.Instance.UnmuteMusic(true);
        }

        public void MusicOff()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            global::Abandoned.Audio.AudioManager.Instance.MuteMusic(true);
        }

        public void OpenSeries()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            Singleton<MenuController>.Instance.seriesScreen.BackAction = ShowScreenSingle;
            Singleton<MenuController>.Instance.seriesScreen.ShowScreenPopup();
        }

        public void OpenCredits()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            Singleton<MenuController>.Instance.infoScreen.BackAction = ShowScreenSingle;
            Singleton<MenuController>.Instance.infoScreen.ShowScreenPopup();
        }

        public void OpenLanguage()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            Singleton<MenuController>.Instance.languageScreen.BackAction = ShowScreenSingle;
            Singleton<MenuController>.Instance.languageScreen.ShowScreenPopup();
        }
    }
}
