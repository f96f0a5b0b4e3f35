/*
 * Battery item that only plays the "PickupBattery" animation on pickup; Flashlight.ReloadItem
 * consumes it from the inventory.
 */
using System;
using FacilityManager.Behaviours;

namespace FacilityManager.Server
{
    public class Battery : Item
    {
        public override ItemType Type => ItemType.Battery;

        public Battery(int variant) : base(variant) { }

        public override void PickupItem(HumanPlayer player)
        {
            player.RagdollBehaviour.SetTrigger("PickupBattery");
        }
    }
}
