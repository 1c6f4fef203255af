/*
 * Reports mouse hover and press on this object's collider to SpriteCursorUI as the Sprite source,
 * passing the object's tag to choose the cursor. Each call is skipped when no SpriteCursorUI
 * instance exists.
 */
using UnityEngine;

namespace FenleZo
{
    public class CursorHandler : MonoBehaviour
    {
        private void OnMouseOver()
        {
            if (Singleton<SpriteCursorUI>.Instance)
            {
                Singleton<SpriteCursorUI>.Instance.SetCursor(SpriteCursorUI.CursorSource.Sprite, gameObject.tag);
            }
        }

        private void OnMouseExit()
        {
            if (Singleton<SpriteCursorUI>.Instance)
            {
                Singleton<SpriteCursorUI>.Instance.UnsetCursor(SpriteCursorUI.CursorSource.Sprite);
            }
        }

        void OnMouseDown()
        {
            if (Singleton<SpriteCursorUI>.Instance)
            {
                Singleton<SpriteCursorUI>.Instance.SetPressed();
            }
        }

        void OnMouseUp()
        {
            if (Singleton<SpriteCursorUI>.Instance)
            {
                Singleton<SpriteCursorUI>.Instance.SetUnpressed();
            }
        }

        void OnDisable()
        {
            // Releasing and exiting on disable keeps the cursor from staying pressed or changed
            // when the object vanishes under the pointer.
            OnMouseUp();
            OnMouseExit();
        }
    }
}
