/*
 * Grenade item thrown with either mouse button. UseItem blocks interaction and plays the throw
 * animation. A coroutine then waits 1.2 seconds, removes the grenade from the inventory, and
 * creates a grenade entity in front of the player. The entity is aimed with the head's pitch and
 * the body's yaw, then spawned on the network.
 */
using System;
using System.Collections;
using Mirror;
using UnityEngine;

using FacilityManager.Behaviours;

namespace FacilityManager.Server
{
    public class Grenade : Item
    {
        public override ItemType Type => ItemType.Grenade;

        public Grenade(int variant) : base(variant) { }

        public override void PickupItem(HumanPlayer player)
        {
            player.RagdollBehaviour.SetTrigger("PickupGrenade");
        }

        public override void UseItem(HumanPlayer player, UseType useType)
        {
            player.CanInteract = false;
            player.DisplayUsingProgress(UseItemType.ThrowGrenade);
            player.RagdollBehaviour.SetTrigger("ThrowGrenade");
            player.StartCoroutine(ThrowGrenade(player, useType));
        }

        private IEnumerator ThrowGrenade(HumanPlayer player, UseType useType)
        {
            yield return new WaitForSeconds(1.2f);

            player.CanInteract = true;
            player.Inventory.RemoveItem(this);

            // The offset is 0.1 units to the right and 1.65 units up in the player's local space,
            // so it turns with the player.
            var spawnPosition = player.transform.TransformPoint(0.1f, 1.65f, 0f);
            var playerRotation = player.transform.rotation;

            var grenade = EntitySpawner.SpawnGrenade();
            grenade.transform.position = spawnPosition;
            grenade.transform.rotation = Quaternion.Euler(
                player.RagdollBehaviour.HeadRotation.eulerAngles.x,
                player.transform.rotation.eulerAngles.y,
                0);

            // The thrower's class is passed along; the two mouse buttons differ only in the flag
            // given to Throw.
            grenade.Throw(player.Class, useType == UseType.LMB);

            // Position and rotation are set before NetworkServer.Spawn, so clients receive the
            // object already placed.
            NetworkServer.Spawn(grenade.gameObject);
        }
    }
}
