using UnityEngine;

namespace Abandoned.Items
{
    /// <summary>
    /// The inventory bar: its item slots, shown in panel while open.
    /// </summary>
    public class InventoryView : Singleton<InventoryView>
    {
        [Header("Slots")]
        public ItemController[] items;

        [Header("Open")]
        public GameObject panel;

        /// <summary>
        /// Shows the bar.
        /// </summary>
        public void Open(bool autoClose)
        {
            panel.SetActive(true);
        }
    }
}
