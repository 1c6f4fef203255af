/*
 * Settings panel for the slide menu, holding on/off indicator pairs for sound and music. Start
 * sets each pair from AudioManager's current mute flags. Each button swaps which object of its
 * pair is active, then mutes or unmutes through AudioManager. MenuController instantiates a fresh
 * copy on each open, so the indicators are read again every time the panel appears.
 */
using UnityEngine;

namespace FenleZo.Chambers
{
    public class SettingsScreen : MenuScreen
    {
        public GameObject soundOn;
        public GameObject soundOff;
        public GameObject musicOn;
        public GameObject musicOff;

        void Start()
        {
            // After Start exactly one object of each pair is active, matching IsVolumeMuted and
            // IsMusicMuted.
            if (global::Abandoned.Audio.AudioManager.Instance.IsVolumeMuted)
            {
                soundOn.SetActive(false);
                soundOff.SetActive(true);
            }
            else
            {
                soundOff.SetActive(false);
                soundOn.SetActive(true);
            }

            if (global::Abandoned.Audio.AudioManager.Instance.IsMusicMuted)
            {
                musicOn.SetActive(false);
                musicOff.SetActive(true);
            }
            else
            {
                musicOff.SetActive(false);
                musicOn.SetActive(true);
            }
        }

        public void SoundOff()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            soundOn.SetActive(false);
            soundOff.SetActive(true);
            global::Abandoned.Audio.AudioManager.Instance.MuteVolume();
        }

        public void SoundOn()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            soundOff.SetActive(false);
            soundOn.SetActive(true);
            global::Abandoned.Audio.AudioManager.Instance.UnmuteVolume();
        }

        public void MusicOff()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            musicOn.SetActive(false);
            musicOff.SetActive(true);
            // Passes true, as the main-menu music toggles do, unlike the argument-free MuteMusic
            // call in MenuController's StopMenuMusic.
            global::Abandoned.Audio.AudioManager.Instance.MuteMusic(true);
        }

        public void MusicOn()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            musicOff.SetActive(false);
            musicOn.SetActive(true);
            global::Abandoned.Audio.AudioManager.Instance.UnmuteMusic(true);
        }
    }
}
