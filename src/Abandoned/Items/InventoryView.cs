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
        public float autoCloseDelay = 2f;

        private float closeTimer;

        /// <summary>
        /// Shows the bar; with autoClose it hides again after autoCloseDelay.
        /// </summary>
        public void Open(bool autoClose)
        {
            panel.SetActive(true);
            closeTimer = autoClose ? autoCloseDelay : 0f;
        }

        void Update()
        {
            if (closeTimer <= 0f)
            {
                return;
            }
            closeTimer -= Time.deltaTime;
            if (closeTimer <= 0f)
            {
                panel.SetActive(false);
            }
        }
    }
}
