namespace Abandoned.Items
{
    /// <summary>
    /// The item in hand: its type, or None.
    /// </summary>
    public class Item
    {
        public static readonly ItemType None = null;

        public ItemType type;

        public bool Is(ItemType other)
        {
            return type == other;
        }
    }
}
