using UnityEngine;

namespace Abandoned.Cola
{
    public abstract class AbstractInteractable : AbstractValue
    {
        [Header("Hit area, world units centred on the position")]
        public Vector2 size = new Vector2(1f, 1f);

        public abstract void Interact();

        /// <summary>
        /// Whether a click taken here also goes on to the objects beneath (MultiItemInput's Always
        /// kind keeps this).
        /// </summary>
        public virtual bool ClickCanFallTrough()
        {
            return true;
        }

        /// <summary>
        /// Whether the world position lies in the hit area.
        /// </summary>
        public virtual bool Overlap(Vector2 position)
        {
            Vector3 centre = transform.position;
            return Mathf.Abs(position.x - centre.x) <= size.x / 2f && Mathf.Abs(position.y - centre.y) <= size.y / 2f;
        }
    }
}
