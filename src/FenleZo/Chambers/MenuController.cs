/*
 * Drives the slide-in menu. Screens are instantiated as children of the view one navScreenDelta to
 * the right of the current one, and the whole view then slides left by that distance over
 * navAnimDuration seconds. CloseScreen slides back one step, then runs its callback, which
 * MenuScreen uses to destroy itself. Showing the menu starts menu music and temporarily unmutes
 * music; hiding it restores the previous track and the mute state. While a slide runs, open and
 * close requests are ignored.
 */
using FenleZo.Abandoned.Model.Managers;
using UnityEngine;

namespace FenleZo.Chambers
{
    public class MenuController : Singleton<MenuController>
    {
        private GameObject view;
        private RectTransform rt;

        [Header("Screens")]
        public GameObject deleteSavesScreen;
        public GameObject settingsScreen;
        public GameObject creditsScreen;

        [Header("Navigation")]
        public float navAnimDuration = 1f;

        private bool isGameMusicWasMuted;

        public AnimationCurve navAnimEasing;
        /// <summary>
        /// Width of one screen step in anchored units; every open adds it to the target shift and
        /// every close subtracts it.
        /// </summary>
        private const float navScreenDelta = 4620f;

        /// <summary>
        /// Shift already reached. nextNavShift is the target of the running or last slide.
        /// </summary>
        private float currentNavShift = 0f;

        private float nextNavShift = 0f;
        private float currentNavAnimDuration = 0f;
        private bool navAnimActive = false;

        /// <summary>
        /// Set only by CloseScreen and cleared after one call, so an open never runs a stale close
        /// callback.
        /// </summary>
        private System.Action OnAnimDone;

        void Start()
        {
            Init();
        }

        private void Init()
        {
            if (!view)
            {
                view = transform.Find("view").gameObject;
            }
            if (!rt)
            {
                rt = view.GetComponent<RectTransform>();
            }
        }

        public void ShowScreen()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            StartMenuMusic();
            Init();
            view.SetActive(true);
        }

        public void HideScreen(bool silent = false)
        {
            Init();
            view.SetActive(false);

            if (!silent)
            {
                StopMenuMusic();
            }
        }

        public void StartMenuMusic()
        {
            global::Abandoned.Audio.AudioManager.Music("thechambers/ChambersMenuMsc");

            // Remembers a game-level mute so StopMenuMusic can mute again.
            if (global::Abandoned.Audio.AudioManager.Instance.IsMusicMuted)
            {
                isGameMusicWasMuted = true;
                global::Abandoned.Audio.AudioManager.Instance.UnmuteMusic();
            }
        }

        public void StopMenuMusic(bool silent = false)
        {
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

        private void OpenScreen()
        {
            if (navAnimActive)
            {
                return;
            }
            currentNavAnimDuration = 0;
            nextNavShift += navScreenDelta;
            navAnimActive = true;
        }

        public void CloseScreen(System.Action OnDone)
        {
            if (navAnimActive)
            {
                return;
            }
            OnAnimDone = OnDone;
            currentNavAnimDuration = 0;
            nextNavShift -= navScreenDelta;
            navAnimActive = true;
        }

        private void NavAnimTick()
        {
            if (navAnimActive)
            {
                currentNavAnimDuration += Time.deltaTime;
                // Clamping makes the equality check below exact, so the last frame lands on
                // nextNavShift and completes the slide.
                if (currentNavAnimDuration >= navAnimDuration)
                {
                    currentNavAnimDuration = navAnimDuration;
                }

                // The curve is sampled at elapsed seconds, from 0 to navAnimDuration, not at a 0
                // to 1 fraction.
                float animShift = Mathf.Lerp(currentNavShift, nextNavShift, navAnimEasing.Evaluate(currentNavAnimDuration));
                NavAnimApplyShift(animShift);

                if (currentNavAnimDuration == navAnimDuration)
                {
                    currentNavShift = nextNavShift;
                    navAnimActive = false;

                    if (OnAnimDone != null)
                    {
                        OnAnimDone();
                        OnAnimDone = null;
                    }
                }
            }
        }

        private void NavAnimApplyShift(float shift)
        {
            // Moving the view left by shift brings the child placed at x = shift to the view's
            // origin.
            rt.anchoredPosition = new Vector3(-1f * shift, 0f, 0f);
        }

        void Update()
        {
            NavAnimTick();
        }

        public void DeleteSaves()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            AddAndOpenScreen(deleteSavesScreen);
        }

        public void Play()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            HideScreen();
        }

        public void Exit()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            Application.Quit();
        }

        private void AddAndOpenScreen(GameObject prefab)
        {
            if (navAnimActive)
            {
                return;
            }
            GameObject screen = Instantiate(prefab, view.transform);
            RectTransform screenRT = screen.GetComponent<RectTransform>();
            // E.g. the first open puts the screen at 4620 and slides the view to -4620. A second
            // open before any close puts the next screen at 9240.
            float shiftX = currentNavShift + navScreenDelta;
            screenRT.anchoredPosition = new Vector3(shiftX, 0f, 0f);
            OpenScreen();
        }

        public void OpenSettingsScreen()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            AddAndOpenScreen(settingsScreen);
        }

        public void OpenCreditsScreen()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            AddAndOpenScreen(creditsScreen);
        }
    }
}
