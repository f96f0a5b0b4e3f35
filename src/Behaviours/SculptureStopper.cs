/*
 * Runs on the server each physics step and lets a human player freeze SCP-173 by looking at it.
 * For each SCP-173 member that has a player object, it checks two things: whether the player's
 * head direction points at the target within a cone, and whether a ray from the camera position
 * reaches the target first within _lookDistance. If both hold, it starts that SCP-173's watching
 * cooldown. The static PlayersBlinking flag suspends every check.
 */
using FacilityManager.Server;
using Mirror;
using UnityEngine;

namespace FacilityManager.Behaviours
{
    public class SculptureStopper : NetworkBehaviour
    {
        [SerializeField] 
        private float _lookDistance = 5f;
        [SerializeField] 
        private Vector3 _boxcastSize;
        private Transform _boxcastTransform;
        private HumanPlayer _player;
        
        private Vector3 _direction, _center;
        /// <summary>
        /// Because the flag is static, one value pauses the check for every stopper at once.
        /// </summary>
        public static bool PlayersBlinking;

        private void Awake()
        {
            _player = GetComponent<HumanPlayer>();
        }

        public override void OnStartLocalPlayer()
        {
            _boxcastTransform = Client.ClientManager.Camera.BoxcastOrigin;
        }

        private void FixedUpdate()
        {
            // Only the server decides when SCP-173 is being watched; on clients this method
            // returns at once.
            if (!isServer)
                return;

            if (PlayersBlinking)
                return;
            
            foreach (Member member in Game.Session.Members)
            {
                // A dead SCP-173's member keeps its class, with no player object, until it respawns.
                if (member.Class != PlayerClass.Scp173 || member.PlayerObject == null)
                    continue;

                _center = _player.RagdollBehaviour.Ragdoll.CameraPosition;
                _direction = _player.RagdollBehaviour.HeadDirection;
                // The aim point is the member's transform position raised by 1.3 units on Y, taken
                // from the camera position and normalized so the dot product below is a plain
                // cosine.
                Vector3 targetDirection = (member.PlayerObject.transform.position + new Vector3(0f, 1.3f, 0f) - _center).normalized;

                // A dot below 0.6 means the target is outside the view cone; the next member is
                // checked.
                if (Vector3.Dot(_direction, targetDirection) < 0.6f)
                    continue;
                
                // The ray starts at the camera and is limited to _lookDistance, so a target that
                // is farther away is never counted as watched.
                if (Physics.Raycast(_center, targetDirection, out var raycastHit, _lookDistance))
                {
                    // Only a hit on the SCP-173 object itself counts; a nearer collider, such as a
                    // wall, stops the ray first and blocks the view.
                    if (raycastHit.transform.gameObject == member.PlayerObject.gameObject)
                    {
                        ((Scp173) member.PlayerObject).Movement.SetWatchingCooldown();
                    }
                }
            }
        }
    }
}
