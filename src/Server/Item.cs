/*
 * Abstract base for server-side inventory items. Each subclass reports its ItemType and overrides
 * only the pickup, hide, use and reload hooks it needs; Variant holds the subtype number given at
 * construction.
 */
using System;

using UnityEngine;

using FacilityManager.Behaviours;

namespace FacilityManager.Server
{
    public abstract class Item
    {
        public enum UseType
        {
            LMB,
            RMB
        }

        public abstract ItemType Type { get; }
        public int Variant { get; protected set; }

        public Item(int variant)
        {
            Variant = variant;
        }

        public virtual void PickupItem(HumanPlayer player) { }
        /// <summary>
        /// The default hide only plays the "HideItem" animation; overrides such as Flashlight call
        /// it first.
        /// </summary>
        public virtual void HideItem(HumanPlayer player)
        {
            player.RagdollBehaviour.SetTrigger("HideItem");
        }
        /// <summary>
        /// By default, using and reloading do nothing.
        /// </summary>
        public virtual void UseItem(HumanPlayer player, UseType useType) { }
        public virtual void ReloadItem(HumanPlayer player) { }
    }
}
