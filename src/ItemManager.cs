/*
 * Turns an ItemReference into a server-side Item and into a networked world object. Create picks
 * the Item class by type and passes the variant through. Spawn finds the type's definition,
 * instantiates the variant's prefab, hands the item to its ItemDrop and then calls
 * NetworkServer.Spawn.
 */
using System;
using FacilityManager.Behaviours;
using FacilityManager.Server;
using Mirror;
using UnityEngine;

namespace FacilityManager
{
    /// <summary>
    /// Knows every item definition, builds server-side items and spawns their world objects.
    /// </summary>
    public class ItemManager : MonoBehaviour
    {
        [SerializeField]
        private ItemDefinition[] _definitions;

        /// <summary>
        /// Linear search where the first definition of a type wins. A missing type throws instead
        /// of returning null.
        /// </summary>
        public ItemDefinition GetItemDefinition(ItemType type)
        {
            foreach (var definition in _definitions)
            {
                if (definition.Type == type)
                    return definition;
            }

            throw new ArgumentException($"No item definition for {type}", nameof(type));
        }

        /// <summary>
        /// Only the type is checked here, and an unlisted type throws.
        /// </summary>
        public Item Create(ItemReference reference)
        {
            switch (reference.Type)
            {
                case ItemType.Keycard:
                    return new Keycard(reference.Variant);
                case ItemType.Flashlight:
                    return new Flashlight(reference.Variant);
                case ItemType.Battery:
                    return new Battery(reference.Variant);
                case ItemType.Scp420J:
                    return new Scp420J(reference.Variant);
                case ItemType.HealKit:
                    return new HealKit(reference.Variant);
                case ItemType.Grenade:
                    return new Grenade(reference.Variant);
                default:
                    throw new ArgumentException($"Unknown item type {reference.Type}", nameof(reference));
            }
        }

        public void Spawn(ItemReference reference, Vector3 position, Quaternion rotation)
        {
            Spawn(Create(reference), position, rotation);
        }

        /// <summary>
        /// The spawned drop carries this very item, so a dropped item keeps its state.
        /// </summary>
        public void Spawn(Item item, Vector3 position, Quaternion rotation)
        {
            // Variant indexes Variants directly, so variant 0 picks the first entry and one past
            // the end throws. The prefab is expected to carry an ItemDrop.
            GameObject prefab = GetItemDefinition(item.Type).Variants[item.Variant].Object;
            GameObject drop = Instantiate(prefab, position, rotation);
            drop.GetComponent<ItemDrop>().SetItem(item);
            NetworkServer.Spawn(drop);
        }
    }
}
