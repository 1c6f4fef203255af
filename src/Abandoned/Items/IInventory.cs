/*
 * Inventory contract: the item in hand, adding items and removing them.
 */
namespace Abandoned.Items
{
    public interface IInventory
    {
        Item Selected { get; }

        void Remove(ItemType item, bool force);

        bool Put(ItemType item);
    }
}
