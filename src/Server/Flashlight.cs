/*
 * Flashlight item with a charge that drains while it is held. Pickup lights it on clients unless
 * discharged, and starts a coroutine on the carrier that lowers _workingTime by one each second
 * from 120; when the value drops below zero the light goes off and _discharged is set. Hiding
 * stops that coroutine, so the remaining time carries over to the next pickup. Reloading consumes
 * one Battery from the inventory and, after 6 seconds, restores the full time and relights the
 * flashlight.
 */
using System;
using System.Collections;

using UnityEngine;

using FacilityManager.Behaviours;

namespace FacilityManager.Server
{
    public class Flashlight : Item
    {
        /// <summary>
        /// Seconds of light per charge.
        /// </summary>
        private const float _defaultWorkingTime = 120f;

        private float _workingTime;
        /// <summary>
        /// Set on pickup; the timer and the reload coroutine reach the ragdoll through it, so
        /// PickupItem must run before either.
        /// </summary>
        private HumanPlayer _carrierPlayer;
        private Coroutine _timerCoroutine;
        private bool _discharged;

        public override ItemType Type => ItemType.Flashlight;

        public Flashlight(int variant) : base(variant)
        {
            ResetWorkTime();
        }

        public override void PickupItem(HumanPlayer player)
        {
            _carrierPlayer = player;
            if (!_discharged)
            {
                player.RagdollBehaviour.RpcSetFlashlightState(true);
            }
            _timerCoroutine = player.StartCoroutine(StartTimer());
            player.RagdollBehaviour.SetTrigger("PickupFlashlight");
        }

        public override void HideItem(HumanPlayer player)
        {
            base.HideItem(player);
            // Each pickup starts a new timer coroutine, so stopping it here keeps only one timer
            // draining the charge at a time.
            player.StopCoroutine(_timerCoroutine);
            player.RagdollBehaviour.RpcSetFlashlightState(false);
        }

        public override void ReloadItem(HumanPlayer player)
        {
            var playerInventory = player.Inventory;
            // Only the first Battery found is used; the method returns right after removing it.
            foreach (var slot in playerInventory.Slots)
            {
                var item = slot.Item;
                if (item.Type == ItemType.Battery)
                {
                    playerInventory.RemoveItem(item);
                    player.DisplayUsingProgress(UseItemType.ReloadFlashlight);
                    player.StartCoroutine(OnReloadingDone());
                    // Interaction stays blocked until OnReloadingDone enables it again 6 seconds
                    // later.
                    player.CanInteract = false;
                    return;
                }
            }
            // Without a battery, the player sees a hint for 2 seconds and nothing else changes.
            player.DisplayHint("no_battery_to_reload", 2f);
        }

        private IEnumerator OnReloadingDone()
        {
            yield return new WaitForSeconds(6f);
            _carrierPlayer.CanInteract = true;
            ResetWorkTime();
            _carrierPlayer.RagdollBehaviour.RpcSetFlashlightState(true);
        }

        private IEnumerator StartTimer()
        {
            WaitForSeconds waitSecond = new WaitForSeconds(1);
            while (true)
            {
                if (!_discharged)
                {
                    _workingTime--;
                }

                // The first tick runs immediately, so with 120 seconds the counter reaches -1 on
                // the 121st tick, about 120 seconds after pickup.
                if (!_discharged && _workingTime < 0)
                {
                    _discharged = true;
                    _carrierPlayer.RagdollBehaviour.RpcSetFlashlightState(false);
                }

                yield return waitSecond;
            }
        }

        public void ResetWorkTime()
        {
            _workingTime = _defaultWorkingTime;
            _discharged = false;
        }
    }
}
