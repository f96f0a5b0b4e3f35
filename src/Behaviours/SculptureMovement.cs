/*
 * Blocks movement on the server while a short watching cooldown runs; IsMovementBlocked is a
 * SyncVar, so the owner stops too.
 */
using Mirror;
using UnityEngine;

namespace FacilityManager.Behaviours
{
    public class SculptureMovement : MovementBehaviour
    {
        private float _watchingCooldown;

        protected override void Update()
        {
            base.Update();

            if (!isServer)
            {
                return;
            }

            // Since the test is >= 0, blocking lasts 0.1 s after each SetWatchingCooldown call.
            if (_watchingCooldown >= 0f)
            {
                _watchingCooldown -= Time.deltaTime;
                IsMovementBlocked = true;
                return;
            }

            IsMovementBlocked = false;
        }

        [Server]
        public void SetWatchingCooldown()
        {
            _watchingCooldown = 0.1f;
        }
    }
}
