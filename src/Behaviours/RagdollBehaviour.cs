/*
 * Links a player to its animated body. The owning client sends its camera's forward direction to
 * the server whenever it changes, where it becomes HeadDirection. Server code drives animator
 * speed and triggers through the NetworkAnimator. ClientRpcs push keycard type and flashlight
 * state to the ragdoll on every client, while SetVisibility toggles the renderer and held items
 * locally.
 */
using System;
using FacilityManager.Client;
using UnityEngine;
using Mirror;
using Random = System.Random;

namespace FacilityManager.Behaviours
{
    public class RagdollBehaviour : NetworkBehaviour
    {
        [SerializeField] private Renderer _renderer;

        private NetworkAnimator _networkAnimator;

        private Vector3 _lastCameraDirection;

        public Quaternion HeadRotation => Quaternion.LookRotation(HeadDirection);
        public Vector3 HeadDirection { get; private set; }
        public Transform CameraTransform { get; private set; }
        public PlayerRagdoll Ragdoll { get; private set; }

        private void Awake()
        {
            _networkAnimator = GetComponent<NetworkAnimator>();
            Ragdoll = GetComponentInChildren<PlayerRagdoll>();
        }

        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();

            CameraTransform = ClientManager.Camera.Camera.transform;
            // OnStartLocalPlayer runs only on the owning client, so the blocking objects are
            // hidden just for that player.
            Ragdoll.SetBlokingObjectsVisibility(false);
        }

        private void FixedUpdate()
        {
            if (!isLocalPlayer)
            {
                return;
            }

            Vector3 cameraDirection = CameraTransform.forward;
            // A command is sent only when the direction changed, not every physics step.
            if (cameraDirection != _lastCameraDirection)
            {
                CmdSetCameraData(cameraDirection);
                _lastCameraDirection = cameraDirection;
            }
        }

        public virtual void SetMovingSpeed(float speed)
        {
            // The null-conditional skips the call when no NetworkAnimator was found in Awake.
            _networkAnimator?.animator.SetFloat("playerSpeed", speed);
        }

        public void SetVisibility(bool isVisible)
        {
            _renderer.enabled = isVisible;
            Ragdoll.SetItemsVisiblity(isVisible);
        }

        public void SetTrigger(string trigger)
        {
            _networkAnimator?.SetTrigger(trigger);
        }

        [ClientRpc]
        public void RpcSetKeycardTexture(int type)
        {
            Ragdoll.KeycardType = type;
        }

        [ClientRpc]
        public void RpcSetFlashlightState(bool enabled)
        {
            Ragdoll.FlashlightEnabled = enabled;
        }

        [Command(channel = 1)]
        private void CmdSetCameraData(Vector3 direction)
        {
            HeadDirection = direction;
        }
    }
}
