using UnityEngine;

namespace Abandoned.Cola.Components
{
    /// <summary>
    /// Plays the sound of the AudioSource beside it.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class SoundPlay : MonoBehaviour
    {
        /// <summary>
        /// Plays from the start, cutting off a play still running.
        /// </summary>
        public void ForcePlay()
        {
            AudioSource source = GetComponent<AudioSource>();
            source.Stop();
            source.Play();
        }
    }
}
