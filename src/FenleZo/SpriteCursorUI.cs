/*
 * Keeps a UI image at the mouse position and picks its sprite from tags that other code sets,
 * locks and unlocks. Each public method stores one piece of state (a tag per source, a locked
 * source, a locked tag or the pressed flag) and then calls Refresh, which resolves the tag and
 * looks it up in cursors; Update only moves the image. Refresh also runs once in Start, so the
 * default cursor shows before anything is set. sourceTags is indexed by the CursorSource value, so
 * its length has to match the enum's member count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace FenleZo
{
    /// <summary>
    /// Sprite cursor: shows the sprite of the current tag, pressed or not. The tag is the locked
    /// one, else the one the locked source set, else the UI's over the scene sprites'; an unknown
    /// or no tag shows the first cursor.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class SpriteCursorUI : Singleton<SpriteCursorUI>
    {
        public enum CursorSource
        {
            Sprite,
            UI
        }

        [Serializable]
        public class CursorSprite
        {
            public string tag;
            public Sprite sprite;
            public Sprite pressedSprite;
        }

        [Header("Cursors, the first is the default")]
        public CursorSprite[] cursors;

        private readonly string[] sourceTags = new string[2];
        private CursorSource? lockedSource;
        private string lockedTag;
        private bool isPressed;

        public void SetCursor(CursorSource source, string tag)
        {
            sourceTags[(int)source] = tag;
            Refresh();
        }

        public void UnsetCursor(CursorSource source)
        {
            sourceTags[(int)source] = null;
            Refresh();
        }

        public void SetPressed()
        {
            isPressed = true;
            Refresh();
        }

        public void SetUnpressed()
        {
            isPressed = false;
            Refresh();
        }

        public void LockSource(CursorSource source)
        {
            lockedSource = source;
            Refresh();
        }

        public void UnlockSource()
        {
            lockedSource = null;
            Refresh();
        }

        public void LockCursor(string tag)
        {
            lockedTag = tag;
            Refresh();
        }

        public void UnlockCursor()
        {
            lockedTag = null;
            Refresh();
        }

        void Start()
        {
            Refresh();
        }

        void Update()
        {
            transform.position = Input.mousePosition;
        }

        private void Refresh()
        {
            string tag = lockedTag;
            if (tag == null)
            {
                // Example: with nothing locked, a null UI tag and a Sprite tag of "door", the tag
                // is "door"; with Sprite locked it is still "door" even when UI has a tag.
                tag = lockedSource.HasValue ? sourceTags[(int)lockedSource.Value]
                    : sourceTags[(int)CursorSource.UI] ?? sourceTags[(int)CursorSource.Sprite];
            }
            CursorSprite cursor = Array.Find(cursors, c => c.tag == tag) ?? (cursors.Length > 0 ? cursors[0] : null);
            if (cursor != null)
            {
                // Without an assigned pressed sprite, a pressed cursor keeps its normal sprite.
                GetComponent<Image>().sprite = isPressed && cursor.pressedSprite ? cursor.pressedSprite : cursor.sprite;
            }
        }
    }
}
