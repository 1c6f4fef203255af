using UnityEngine;

namespace Abandoned.Items
{
    /// <summary>
    /// A kind of item; its asset name is the item's name ("knob", "stick").
    /// </summary>
    [CreateAssetMenu(menuName = "Abandoned/Item Type", fileName = "ItemType")]
    public class ItemType : ScriptableObject
    {
        public Sprite icon;

        [Tooltip("A tool: using it keeps it, unless the use is forced")]
        public bool reusable;
    }
}
