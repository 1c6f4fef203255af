/*
 * Plays one looping music track and one-shot sounds through two AudioSources that Awake adds to
 * this object, and applies the mute flags and volumes to them. Volumes and the music mute are read
 * from PlayerPrefs at Awake. Each volume setter writes its value back, the music mute is written
 * only when save is true, and the sound mute is never stored. Music remembers the previous path so
 * MusicPrev can go back.
 */
using UnityEngine;

namespace Abandoned.Audio
{
    /// <summary>
    /// Music and sounds of the game. Volumes are kept across runs; the music mute only when asked
    /// (save), the sound mute never.
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        /// <summary>
        /// PlayerPrefs keys; the sound mute has none.
        /// </summary>
        private const string MUSIC_MUTED_KEY = "audio_music_muted";
        private const string SOUND_VOLUME_KEY = "audio_sound_volume";
        private const string MUSIC_VOLUME_KEY = "audio_music_volume";

        [Header("Sounds")]
        public AudioClip clickSound;

        private AudioSource musicSource;
        private AudioSource soundSource;
        private string musicPath;
        private string prevMusicPath;
        private bool isMusicMuted;
        private bool isVolumeMuted;
        private float soundVolume;
        private float musicVolume;

        public bool IsMusicMuted
        {
            get { return isMusicMuted; }
        }

        public bool IsVolumeMuted
        {
            get { return isVolumeMuted; }
        }

        /// <summary>
        /// Both sources must exist before ApplyVolumes runs; missing keys give unmuted music and
        /// volume 1.
        /// </summary>
        void Awake()
        {
            musicSource = gameObject.AddComponent<AudioSource>();
            musicSource.loop = true;
            soundSource = gameObject.AddComponent<AudioSource>();
            isMusicMuted = PlayerPrefs.GetInt(MUSIC_MUTED_KEY, 0) == 1;
            soundVolume = PlayerPrefs.GetFloat(SOUND_VOLUME_KEY, 1f);
            musicVolume = PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 1f);
            ApplyVolumes();
        }

        /// <summary>
        /// Plays the track at the Resources path, remembering the one before for MusicPrev; the
        /// track already playing goes on. An empty path stops the music.
        /// </summary>
        public static void Music(string path)
        {
            AudioManager self = Instance;
            // The same path again, null included, leaves playback and the remembered previous path
            // as they are.
            if (self.musicPath == path)
            {
                return;
            }
            self.prevMusicPath = self.musicPath;
            self.musicPath = path;
            // Stopping first means an empty or null path ends in silence.
            self.musicSource.Stop();
            if (!string.IsNullOrEmpty(path))
            {
                self.musicSource.clip = Resources.Load<AudioClip>(path);
                self.musicSource.Play();
            }
        }

        /// <summary>
        /// Swaps between two tracks: after Music(A) then Music(B), MusicPrev plays A and sets
        /// previous to B, so a second MusicPrev plays B again.
        /// </summary>
        public static void MusicPrev()
        {
            Music(Instance.prevMusicPath);
        }

        public static void Play(AudioClip clip)
        {
            Instance.soundSource.PlayOneShot(clip);
        }

        public void ClickSound()
        {
            Play(clickSound);
        }

        public void MuteMusic(bool save = false)
        {
            SetMusicMuted(true, save);
        }

        public void UnmuteMusic(bool save = false)
        {
            SetMusicMuted(false, save);
        }

        public void MuteVolume()
        {
            // Kept only in memory, so a restart brings the sound back.
            isVolumeMuted = true;
            ApplyVolumes();
        }

        public void UnmuteVolume()
        {
            isVolumeMuted = false;
            ApplyVolumes();
        }

        public float GetSoundVolume()
        {
            return soundVolume;
        }

        public void SetSoundVolume(float volume)
        {
            // Stored in memory and in PlayerPrefs as given.
            soundVolume = volume;
            PlayerPrefs.SetFloat(SOUND_VOLUME_KEY, volume);
            ApplyVolumes();
        }

        public float GetMusicVolume()
        {
            return musicVolume;
        }

        public void SetMusicVolume(float volume)
        {
            musicVolume = volume;
            PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, volume);
            ApplyVolumes();
        }

        private void SetMusicMuted(bool muted, bool save)
        {
            isMusicMuted = muted;
            if (save)
            {
                PlayerPrefs.SetInt(MUSIC_MUTED_KEY, muted ? 1 : 0);
            }
            ApplyVolumes();
        }

        private void ApplyVolumes()
        {
            // A mute sets the source to 0 but keeps the stored volume, so unmuting restores it.
            musicSource.volume = isMusicMuted ? 0f : musicVolume;
            soundSource.volume = isVolumeMuted ? 0f : soundVolume;
        }
    }
}
