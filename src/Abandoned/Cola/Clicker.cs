using System.Linq;
using FenleZo.Abandoned.Model.Managers;
using UnityEngine;

namespace Abandoned.Cola
{
    /// <summary>
    /// Turns a click (the left button released with no swipe made during its press) into Interact on
    /// the active interactables under the pointer, front first (lowest z), going on to the next while
    /// the one just clicked lets the click fall through. No click while input is blocked.
    /// </summary>
    public class Clicker : MonoBehaviour
    {
        private bool swiped;

        void Update()
        {
            // A swipe seen in any frame of this press: GestureManager clears its flag when the swipe ends.
            GestureManager gestures = Singleton<GestureManager>.Instance;
            swiped = !Input.GetMouseButtonDown(0) && swiped || gestures && gestures.IsSwiping;

            BlockInputManager blocks = Singleton<BlockInputManager>.Instance;
            if (!Input.GetMouseButtonUp(0) || swiped || blocks && blocks.IsBlocked)
            {
                return;
            }

            Camera ingameCamera = GameObject.Find("/Engine/Ingame Camera").GetComponent<Camera>();
            Vector2 point = ingameCamera.ScreenToWorldPoint(Input.mousePosition);
            AbstractInteractable[] hits = FindObjectsOfType<AbstractInteractable>().Where(i => i.Overlap(point)).OrderBy(i => i.transform.position.z).ToArray();
            foreach (AbstractInteractable hit in hits)
            {
                hit.Interact();
                if (!hit.ClickCanFallTrough())
                {
                    break;
                }
            }
        }
    }
}
