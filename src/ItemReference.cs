using System;

namespace FacilityManager
{
    /// <summary>
    /// Names one item: its type and the variant of that type.
    /// </summary>
    [Serializable]
    public struct ItemReference
    {
        public ItemType Type;
        public int Variant;

        public ItemReference(ItemType type, int variant)
        {
            Type = type;
            Variant = variant;
        }
    }
}
