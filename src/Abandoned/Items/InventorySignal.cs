using System;
using UnityEngine;

namespace Abandoned.Items
{
    public static class InventorySignal
    {
        /// <summary>
        /// An item was taken into the inventory from a world position.
        /// </summary>
        public class OnPickUp
        {
            public event Action<ItemType, Vector3> Fired;

            public void Fire(ItemType item, Vector3 position)
            {
                if (Fired != null)
                {
                    Fired(item, position);
                }
            }
        }

        /// <summary>
        /// The item in hand was used.
        /// </summary>
        public class OnUse
        {
            public event Action Fired;

            public void Fire()
            {
                if (Fired != null)
                {
                    Fired();
                }
            }
        }
    }
}
