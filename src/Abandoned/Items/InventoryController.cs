using FenleZo;
using FenleZo.Abandoned.Tutorial;
using UnityEngine;

namespace Abandoned.Items
{
    /// <summary>
    /// The inventory: items sit in the view's slots, one each; at most one is in hand (Selected).
    /// </summary>
    public class InventoryController : MonoBehaviour, IInventory
    {
        [Header("View")]
        public InventoryView _view;

        private readonly Item selected = new Item();
        private ItemController selectedSlot;

        public Item Selected
        {
            get { return selected; }
        }

        /// <summary>
        /// The slot holding the item of that name, or null.
        /// </summary>
        public ItemController GetItem(string name)
        {
            foreach (ItemController item in _view.items)
            {
                if (item.Type && item.Type.name == name)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Into the first free slot; false when all are taken.
        /// </summary>
        public bool Put(ItemType item)
        {
            foreach (ItemController slot in _view.items)
            {
                if (!slot.Type)
                {
                    slot.Set(item);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Takes one such item out (the one in hand first); a reusable one stays unless forced.
        /// </summary>
        public void Remove(ItemType item, bool force)
        {
            if (item.reusable && !force)
            {
                return;
            }
            ItemController slot = selected.Is(item) ? selectedSlot : System.Array.Find(_view.items, s => s.Type == item);
            if (!slot)
            {
                return;
            }
            if (slot == selectedSlot)
            {
                selectedSlot = null;
                selected.type = Item.None;
            }
            slot.Set(null);
        }

        /// <summary>
        /// Takes the slot's item in hand, or puts it back when it is already in hand. While the Ta3
        /// tutorial waits for this item, the tutorial goes on.
        /// </summary>
        public void Select(ItemController slot)
        {
            selectedSlot = slot == selectedSlot ? null : slot;
            selected.type = selectedSlot ? selectedSlot.Type : Item.None;
            GlobalContext context = GlobalContext.Instance;
            if (selectedSlot && context && context.isTutorTa3Active && selectedSlot.Type.name == context.tutorItemName)
            {
                TutorialTa3.Instance.ItemSelected();
            }
        }
    }
}
