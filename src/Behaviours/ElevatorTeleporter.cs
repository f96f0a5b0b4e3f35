/*
 * Moves objects that enter this trigger from the elevator's frame into the teleport point's frame,
 * keeping their offset and rotation. The server moves pickable items and thrown grenades, while
 * each client moves only its own local player. Activate opens the trigger for a short window on
 * the server and all clients, and separate RPCs toggle an effects zone.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.Behaviours
{
    public class ElevatorTeleporter : NetworkBehaviour
    {
        [Header("Teleport properties")]
        [SerializeField] private float deactivationTime = 2f;

        [Header("Effects properties")]
        [SerializeField] private GameObject _effectsZone;
        [SerializeField] private Transform teleportPoint;

        private Collider _collider;

        private void Start() => _collider = GetComponent<Collider>();

        private void OnTriggerEnter(Collider collider)
        {
            GameObject collided = collider.gameObject;

            if (isServer)
            {
                if (collided.CompareTag(Tags.PickableItem) || collided.CompareTag(Tags.ThrownGrenade))
                    Teleport(collider);
            }

            if (Client.ClientManager.LocalPlayer == null)
                return;

            if (isClient && collided == Client.ClientManager.LocalPlayer.gameObject)
                Teleport(collider);
        }

        private void Teleport(Collider collider)
        {
            Transform objtransform = collider.transform;
            // Parenting keeps the world pose, so the local values read next are the object's
            // offset and rotation relative to the elevator.
            objtransform.SetParent(transform);
            Vector3 localPosition = objtransform.localPosition;
            Quaternion localRotation = objtransform.localRotation;

            // Reapplying those local values under the teleport point puts the object at the same
            // relative spot there: an object 1 unit right of the elevator ends 1 unit right of the
            // teleport point. Detaching afterwards keeps that new world pose.
            objtransform.SetParent(teleportPoint);
            objtransform.localPosition = localPosition;
            objtransform.localRotation = localRotation;
            objtransform.SetParent(null);
        }

        public void Activate()
        {
            _collider.enabled = true;
            RpcSetActive(true);
            // Drops any pending Deactivate so that a repeated Activate restarts the full
            // deactivation timer instead of ending early.
            CancelInvoke();
            Invoke(nameof(Deactivate), deactivationTime);
        }

        private void Deactivate()
        {
            _collider.enabled = false;
            RpcSetActive(false);
        }

        [ClientRpc]
        private void RpcSetActive(bool active) => _collider.enabled = active;

        [ClientRpc]
        public void RpcEnableLowpass()
        {
            // Stopping running coroutines cancels a pending delayed change, so the most recent
            // enable or disable call wins.
            StopAllCoroutines();
            StartCoroutine(ChangeLowpass(0.35f, true));
        }

        [ClientRpc]
        public void RpcDisableLowpass()
        {
            StopAllCoroutines();
            StartCoroutine(ChangeLowpass(0f, false));
        }

        private System.Collections.IEnumerator ChangeLowpass(float delay, bool isEnabled)
        {
            // A zero delay skips the wait, so disabling applies at once while enabling waits 0.35
            // seconds.
            if (delay != 0)
                yield return new WaitForSeconds(delay);
            _effectsZone.SetActive(isEnabled);
        }
    }
}
