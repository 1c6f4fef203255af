/*
 * While this object is enabled, locks SpriteCursorUI to the UI cursor source, and unlocks it on
 * disable.
 */
using UnityEngine;

namespace FenleZo
{
    public class CursorHandlerUIActivator : MonoBehaviour
    {
        void OnEnable()
        {
            Singleton<SpriteCursorUI>.Instance.LockSource(SpriteCursorUI.CursorSource.UI);
        }

        void OnDisable()
        {
            Singleton<SpriteCursorUI>.Instance.UnlockSource();
        }
    }
}
