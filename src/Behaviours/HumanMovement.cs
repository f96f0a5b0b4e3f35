/*
 * Controls how human players appear to a local SCP-939 player. On a playing client whose local
 * player is SCP-939, a human's ragdoll is shown only while the server reports it moving or while
 * it stands within the detection distance, and is hidden otherwise. Visibility is restored when
 * this client stops the object or a player despawns.
 */
using Mirror;
using UnityEngine;

namespace FacilityManager.Behaviours
{
    public class HumanMovement : MovementBehaviour
    {
        private LivingPlayer _livingPlayer;

        private bool _isMoving;

        [Header("SCP-939 Detection")]
        [SerializeField] private float _detectingDistanse = 1f;

        public override void OnStartClient()
        {
            base.OnStartClient();
            _livingPlayer = GetComponent<LivingPlayer>();
            EventBus.Subscribe(Client.EventId.PlayerDespawned, OnPlayerDespawned);
        }

        public override void OnStopClient()
        {
            base.OnStopClient();
            RagdollBehaviour.SetVisibility(true);
            EventBus.Unsubscribe(Client.EventId.PlayerDespawned, OnPlayerDespawned);
        }

        protected override void Update()
        {
            base.Update();

            if (!isClient)
                return;

            if (!Client.ClientManager.IsPlaying)
                return;

            if (Client.ClientManager.LocalPlayer.Class != PlayerClass.Scp939)
                return;

            if (_livingPlayer.Type != PlayerType.Human)
                return;

            // Set every frame so the visibility follows the moving flag the server sends through
            // the RPC below.
            RagdollBehaviour.SetVisibility(_isMoving);

            if (_isMoving)
                return;

            // A still human closer than the detection distance is shown again: with the default of
            // 1, one standing 0.8 away stays visible.
            if (Vector3.Distance(transform.position, Client.ClientManager.LocalPlayer.transform.position) < _detectingDistanse)
                RagdollBehaviour.SetVisibility(true);
        }

        [ClientRpc]
        protected override void RpcUpdateMovingState(bool isMoving)
        {
            _isMoving = isMoving;
        }

        private void OnPlayerDespawned()
        {
            RagdollBehaviour.SetVisibility(true);
        }
    }
}
