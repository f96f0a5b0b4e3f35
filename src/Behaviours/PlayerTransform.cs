/*
 * Network transform that syncs this object's own Transform and lets the server teleport and rotate
 * it on every client.
 */
using Mirror;
using UnityEngine;

namespace FacilityManager.Behaviours
{
    [DisallowMultipleComponent]
    public class PlayerTransform : NetworkTransformBase
    {
        protected override Transform targetComponent => transform;

        [ClientRpc]
        public void RpcTeleportAndRotate(Vector3 position, Quaternion rotation)
        {
            OnTeleportAndRotate(position, rotation);
        }

        protected void OnTeleportAndRotate(Vector3 position, Quaternion rotation)
        {
            // The base component is reset before the new pose is written, not after.
            Reset();
            targetComponent.position = position;
            targetComponent.rotation = rotation;
        }
    }
}
