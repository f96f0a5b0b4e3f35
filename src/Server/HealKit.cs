/*
 * Heal kit used with the right mouse button. Interaction is blocked for 5 seconds; then the kit is
 * removed, interaction is restored, 60 health is added and the SCP420JBuff component's Heal is
 * called.
 */
using System;
using System.Collections;
using UnityEngine;

using FacilityManager.Behaviours;

namespace FacilityManager.Server
{
    public class HealKit : Item
    {
        public override ItemType Type => ItemType.HealKit;

        public HealKit(int variant) : base(variant) { }

        public override void PickupItem(HumanPlayer player)
        {
            player.RagdollBehaviour.SetTrigger("PickupHealKit");
        }

        public override void UseItem(HumanPlayer player, UseType useType)
        {
            // A left click does nothing with a heal kit.
            if (useType != UseType.RMB) { return; }

            player.CanInteract = false;
            player.DisplayUsingProgress(UseItemType.UseHealKit);
            player.StartCoroutine(ApplyHealKit(player));
        }

        private IEnumerator ApplyHealKit(HumanPlayer player)
        {
            yield return new WaitForSeconds(5f);
            // The kit is removed only after the delay, so it stays in the inventory while being
            // applied.
            player.Inventory.RemoveItem(this);
            player.CanInteract = true;
            player.Heal(60);
            player.GetComponent<SCP420JBuff>().Heal();
        }
    }
}
