using UnityEngine;

namespace FenleZo
{
    /// <summary>
    /// Singleton that making some global behaviors
    /// </summary>
    public class GlobalContext : Singleton<GlobalContext>
    {
        /// <summary>
        /// Reference of Inventory.
        /// </summary>
        public global::Abandoned.Items.InventoryController inventoryController;

        public bool isTutorTa3Active = false;
        public string tutorItemName;

         private const float backDelay = 0.5f;
        private float currentDelay;

        /// <summary>
        /// Screens replace its listeners so only the newest one handles Back.
        /// </summary>
        public UnityEngine.Events.UnityEvent OnBack;

        void Update()
        {
            // After a back press, Escape is ignored for backDelay (0.5 s).
            if (currentDelay > 0)
            {
                currentDelay -= Time.deltaTime;
            }
            else if (Input.GetKeyDown(KeyCode.Escape))
            {
                currentDelay = backDelay;
                OnBack.Invoke();
            }
        }
    }
}
