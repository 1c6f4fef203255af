/*
 * Does the same cursor reporting as CursorHandler, but for UI elements through EventSystem pointer
 * events and with the UI source. Enter sets the cursor from the object's tag, exit unsets it, and
 * down/up set the pressed state. Each call is skipped when no SpriteCursorUI instance exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace FenleZo
{
    public class CursorHandlerUI : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler
    {
        public void OnPointerEnter(PointerEventData pointerEventData)
        {
            if (Singleton<SpriteCursorUI>.Instance)
            {
                Singleton<SpriteCursorUI>.Instance.SetCursor(SpriteCursorUI.CursorSource.UI, gameObject.tag);
            }
        }

        public void OnPointerExit(PointerEventData pointerEventData)
        {
            if (Singleton<SpriteCursorUI>.Instance)
            {
                Singleton<SpriteCursorUI>.Instance.UnsetCursor(SpriteCursorUI.CursorSource.UI);
            }
        }

        public void OnPointerDown(PointerEventData pointerEventData)
        {
            if (Singleton<SpriteCursorUI>.Instance)
            {
                Singleton<SpriteCursorUI>.Instance.SetPressed();
            }
        }

        public void OnPointerUp(PointerEventData pointerEventData)
        {
            if (Singleton<SpriteCursorUI>.Instance)
            {
                Singleton<SpriteCursorUI>.Instance.SetUnpressed();
            }
        }

        void OnDisable()
        {
            // The handlers ignore the event data, so null is passed to release and unset the
            // cursor when the element is disabled.
            OnPointerUp(null);
            OnPointerExit(null);
        }
    }
}
