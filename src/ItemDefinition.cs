/*
 * A serializable pairing of one item type with its array of variants.
 */
using System;
using UnityEngine;

namespace FacilityManager
{
    [Serializable]
    public struct ItemDefinition
    {
        public ItemType Type;
        public ItemVariant[] Variants;
    }
}
