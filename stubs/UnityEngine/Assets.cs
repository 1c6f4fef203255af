// Stand-in for Unity's engine: assets, plain components and attributes (no rendering, no sound).
using System;
using System.Collections.Generic;
using StbImageSharp;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Vector2 pivot { get; private set; }
        /// <summary>
        /// The rect is ignored here, while in Unity it picks the part of the texture the sprite
        /// shows.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, pivot = pivot }; }
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Reads the image through StbImageSharp and keeps its size; pixels are not kept.
        public bool LoadImage(byte[] data)
        {
            try
            {
                var image = ImageResult.FromMemory(data);
                width = image.Width;
                height = image.Height;
                return true;
            }
            catch (Exception) { return false; }
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    // Orthographic, looking along +z: the screen's height spans twice orthographicSize in world units.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / Screen.height;
            return transform.position + new Vector3((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, position.z);
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    // Records the triggers it is given, in order.
    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class AudioClip : Object { }

    // Plays nothing; isPlaying tells whether it would be playing.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        /// <summary>
        /// Here isPlaying stays true until Stop is called, even for a non-looping clip, whereas in
        /// Unity it turns false once the clip has finished.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null && isActiveAndEnabled; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { if (clip != null && isActiveAndEnabled) isPlaying = true; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}
