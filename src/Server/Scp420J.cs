/*
 * Item that works only with the right mouse button. Using it locks the player's interaction and
 * shows a use progress display. Six seconds later it removes the item, unlocks interaction and
 * activates the player's SCP420JBuff. The wait runs as a coroutine on the player object.
 */
using FacilityManager.Behaviours;
using System.Collections;
using UnityEngine;

namespace FacilityManager.Server
{
    public class Scp420J : Item
    {
        public override ItemType Type => ItemType.Scp420J;
        public Scp420J(int variant) : base(variant) { }

        public override void PickupItem(HumanPlayer player)
        {
            player.RagdollBehaviour.SetTrigger("Pickup420J");
        }

        public override void UseItem(HumanPlayer player, UseType useType)
        {
            // Every other use type is ignored.
            if (useType != UseType.RMB) return;

            player.CanInteract = false;
            player.DisplayUsingProgress(UseItemType.UseScp420J);
            player.StartCoroutine(Apply420JEffects(player));
        }

        private IEnumerator Apply420JEffects(HumanPlayer player)
        {
            yield return new WaitForSeconds(6f);
            
            player.Inventory.RemoveItem(this);
            player.CanInteract = true;

            // The player object must carry an SCP420JBuff component.
            player.GetComponent<SCP420JBuff>().Activate();
        }
    }
}
