/*
 * While enabled, locks SpriteCursorUI to the cursor named by cursorTag, and releases the lock on
 * disable.
 */
using UnityEngine;

namespace FenleZo
{
    public class CursorLock : MonoBehaviour
    {
        public string cursorTag = "cursorArrow";

        void OnEnable()
        {
            Singleton<SpriteCursorUI>.Instance.LockCursor(cursorTag);
        }

        void OnDisable()
        {
            Singleton<SpriteCursorUI>.Instance.UnlockCursor();
        }
    }
}
