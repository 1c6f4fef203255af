/*
 * Runs the chapter menu. On start it collects the six screen components into one list, hides them
 * all silently, works out the chapter from the active scene name and opens the main menu as the
 * only visible screen. Screens call back into it to hide their siblings and to start or stop menu
 * music. The single isGameMusicWasMuted flag lets StopMenuMusic restore a mute that StartMenuMusic
 * lifted. CloseMenu ends the menu by hiding everything, restoring music and clearing the shared
 * Escape listeners. When the Steam API is initialised, Start also logs the player's persona name.
 */
using FenleZo.Abandoned.UI.Steam.Screens;
using Steamworks;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

namespace FenleZo.Abandoned.UI.Steam
{
    public class MenuController : Singleton<MenuController>
    {
        /// <summary>
        /// Set by StartMenuMusic when it had to unmute music. StopMenuMusic mutes again and clears
        /// it, so each lifted mute is restored once.
        /// </summary>
        private bool isGameMusicWasMuted;

        [Header("Screens")]
        public BaseScreen loaderScreen;
        public MainMenuScreen mainMenuScreen;
        public DeleteSavesScreen deleteSavesScreen;
        public LanguageScreen languageScreen;
        public SeriesScreen seriesScreen;
        public BaseScreen infoScreen;

        [Header("Sound")]
        public AudioMixer mixer;

        private List<BaseScreen> screens;

        /// <summary>
        /// Starts at 1 and stays there when the active scene matches none of the three episode
        /// scene names.
        /// </summary>
        private int currentChapter = 1;
        public int CurrentChapter { get { return currentChapter; } }

        private const string episode1_scene_loader = "2ta1";
        private const string episode2_scene_loader = "2ta2";
        private const string episode3_scene_loader = "2ta3";

        private const string episode1_scene = "ta1";
        private const string episode2_scene = "ta2";
        private const string episode3_scene = "ta3";

        void Start()
        {
            screens = new List<BaseScreen>();
            screens.Add(loaderScreen);
            screens.Add(mainMenuScreen);
            screens.Add(deleteSavesScreen);
            screens.Add(languageScreen);
            screens.Add(seriesScreen);
            screens.Add(infoScreen);

            // HideScreens passes silent, so hiding at startup never triggers StopMenuMusic.
            HideScreens();

            // Runs before the main menu is shown, so UpdateUI has already picked the background
            // and title for the right chapter.
            CheckScene();
           
            mainMenuScreen.ShowScreenSingle();

            if(SteamManager.Initialized)
            {
                string name = SteamFriends.GetPersonaName();
                Debug.Log(name);
            }
        }

        public void HideScreens()
        {
            for (int i = 0; i < screens.Count; i++)
            {
                screens[i].HideScreen(true);
            }
        }

        public void CloseMenu()
        {
            HideScreens();
            StopMenuMusic(false);
            // With no OnBack listeners left, Escape does nothing until a screen is shown again and
            // registers its BackButton.
            Singleton<GlobalContext>.Instance.OnBack.RemoveAllListeners();
        }

        public void ShowLoader()
        {
            loaderScreen.ShowScreenSingle();
        }

        public void HideLoader()
        {
            loaderScreen.HideScreen();
        }

        public void ShowMainMenu()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            mainMenuScreen.ShowScreenSingle();
        }

        public void StartMenuMusic()
        {
            Debug.Log("StartMenuMusic");
            global::Abandoned.Audio.AudioManager.Music("TA1/Abandoned");

            // If the game had muted music, it is unmuted for the menu, and the flag records that
            // it must be muted again later.
            if (global::Abandoned.Audio.AudioManager.Instance.IsMusicMuted)
            {
                isGameMusicWasMuted = true;
                global::Abandoned.Audio.AudioManager.Instance.UnmuteMusic();
            }
        }

        public void StopMenuMusic(bool silent = false)
        {
            Debug.Log("StopMenuMusic");

            // silent only skips MusicPrev; an earlier mute is still restored below.
            if (!silent)
            {
                global::Abandoned.Audio.AudioManager.MusicPrev();
            }

            if (isGameMusicWasMuted)
            {
                isGameMusicWasMuted = false;
                global::Abandoned.Audio.AudioManager.Instance.MuteMusic();
            }
        }

        private void CheckScene()
        {
            // The three checks are independent, so only a matching name changes the value; e.g. an
            // active scene named episode2_scene sets 2.
            if (SceneManager.GetActiveScene().name == episode1_scene)
            {
                currentChapter = 1;
            }

            if (SceneManager.GetActiveScene().name == episode2_scene)
            {
                currentChapter = 2;
            }

            if (SceneManager.GetActiveScene().name == episode3_scene)
            {
                currentChapter = 3;
            }

            mainMenuScreen.UpdateUI();
        }
    }
}
