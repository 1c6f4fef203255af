/*
 * Singleton that owns the menu screens, the menu music and the payment-wait overlay. Start builds
 * the screen list, hides every screen silently, and works out from the active scene name whether
 * this is a loader scene and which chapter is running; in a loader scene it opens the autosave
 * screen first. Screens call back into it to hide one another, to start and stop menu music, and
 * to read the current chapter. StartMenuMusic and StopMenuMusic work as a pair: the first unmutes
 * music if it was muted, and the second puts that mute back.
 */
using Abandoned.Audio;
using FenleZo.Abandoned.UI.Screens;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

namespace FenleZo.Abandoned.UI
{
    public class MenuController : Singleton<MenuController>
    {
        [Header("Screens")]
        public BaseScreen loaderScreen;

        public AutoSavesScreen autoSavesScreen;
        public MainMenuScreen mainMenuScreen;
        public PlayScreen playScreen;
        public ShopScreen shopScreen;
        public SettingsScreen settingsScreen;
        public LanguageScreen languageScreen;
        public InfoScreen infoScreen;
        public WalkthroughScreen walkthroughScreen;
        public HelpScreen helpScreen;
        public HintsScreen hintsScreen;

        [Header("Payment wait")]
        public GameObject paymentWaitLayer;

        /// <summary>
        /// Seconds the payment-wait overlay stays up before it hides itself, unless StopPaymentWait
        /// is called first.
        /// </summary>
        public float paymentWaitTimer = 15f;
        private float currentPaymentWaitTimer;

        [Header("Sound")]
        public AudioMixer mixer;

        private const string episode1_scene_loader = "2ta1";
        private const string episode2_scene_loader = "2ta2";
        private const string episode3_scene_loader = "2ta3";

        private const string episode1_scene = "ta1";
        private const string episode2_scene = "ta2";
        private const string episode3_scene = "ta3";

        /// <summary>
        /// Defaults to 1 and is changed only by CheckScene.
        /// </summary>
        private int currentChapter = 1;

        private System.Collections.Generic.List<BaseScreen> screens;

        private bool isLoaderScene;
        private bool initDone;

        /// <summary>
        /// Records that StartMenuMusic had to unmute the music, so StopMenuMusic can mute it again.
        /// </summary>
        private bool isGameMusicWasMuted;

        public bool IsLoaderScene
        {
            get { return isLoaderScene; }
        }

        private void Start()
        {
            Init();

            HideScreens();

            CheckScene();
            if (isLoaderScene)
            {
                autoSavesScreen.ShowScreen();
            }
        }

        public void Init()
        {
            // Guarded so that Start and every HideScreens call share one list instead of
            // rebuilding it.
            if (initDone) return;

            screens = new System.Collections.Generic.List<BaseScreen>();
            screens.Add(loaderScreen);
            screens.Add(autoSavesScreen);
            screens.Add(mainMenuScreen);
            screens.Add(playScreen);
            screens.Add(shopScreen);
            screens.Add(settingsScreen);
            screens.Add(languageScreen);
            screens.Add(infoScreen);
            screens.Add(hintsScreen);
            screens.Add(walkthroughScreen);
            screens.Add(helpScreen);

            initDone = true;
        }

        private void Update()
        {
            PaymentWaitTick();
        }

        public void HideScreens()
        {
            Init();

            for (int i = 0; i < screens.Count; i++)
            {
                // Passing true hides without stopping menu music, even on screens that normally
                // stop it when hidden.
                screens[i].HideScreen(true);
            }
        }

        public void CloseMenu()
        {
            HideScreens();
            StopMenuMusic(false);
            // Also clears the back handler, so no screen reacts to back once the menu is closed.
            GlobalContext.Instance.OnBack.RemoveAllListeners();
        }

        public void ShowLoader()
        {
            loaderScreen.ShowScreen();
        }

        public void HideLoader()
        {
            loaderScreen.HideScreen();
        }

        public void ShowMainMenu()
        {
            mainMenuScreen.ShowScreen();
        }

        public void ShowCredits()
        {
            infoScreen.ShowScreen();
        }

        public void StartMenuMusic()
        {
            AudioManager.Music("TA1/Abandoned");

            // If game music was muted, it is unmuted here and the flag is set, so StopMenuMusic
            // can restore the mute.
            if (AudioManager.Instance.IsMusicMuted)
            {
                isGameMusicWasMuted = true;
                AudioManager.Instance.UnmuteMusic(false);
            }
        }

        public void StopMenuMusic(bool silent = false)
        {
            // A silent stop keeps the current track playing but still restores any mute.
            if (!silent)
                AudioManager.MusicPrev();

            if (isGameMusicWasMuted)
            {
                isGameMusicWasMuted = false;
                AudioManager.Instance.MuteMusic(false);
            }
        }

        public int CurrentChapter
        {
            get { return currentChapter; }
        }

        private void CheckScene()
        {
            // Any scene other than the three episode scenes counts as a loader scene. For example,
            // an active scene named ta2 sets chapter 2 and clears the flag.
            isLoaderScene = true;
            if (SceneManager.GetActiveScene().name == episode1_scene)
            {
                currentChapter = 1;
                isLoaderScene = false;
            }
            if (SceneManager.GetActiveScene().name == episode2_scene)
            {
                currentChapter = 2;
                isLoaderScene = false;
            }
            if (SceneManager.GetActiveScene().name == episode3_scene)
            {
                currentChapter = 3;
                isLoaderScene = false;
            }
        }

        public void ShowPlayScreen()
        {
            playScreen.ShowScreen();
        }

        public void StartPaymentWait()
        {
            currentPaymentWaitTimer = paymentWaitTimer;
            paymentWaitLayer.SetActive(true);
        }

        public void StopPaymentWait()
        {
            paymentWaitLayer.SetActive(false);
        }

        private void PaymentWaitTick()
        {
            // The countdown runs only while the overlay is active, and StartPaymentWait resets it
            // on each call.
            if (!paymentWaitLayer.activeSelf)
                return;
            currentPaymentWaitTimer -= Time.deltaTime;

            // With the default of 15, the overlay closes on the first frame after 15 seconds of
            // accumulated deltaTime.
            if (currentPaymentWaitTimer <= 0f)
            {
                StopPaymentWait();
            }
        }
    }
}
