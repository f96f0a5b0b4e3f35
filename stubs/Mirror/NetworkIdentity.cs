// Stand-in for Mirror's NetworkIdentity: the netId and network role of one spawned object.
using System;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    [DisallowMultipleComponent]
    public sealed class NetworkIdentity : MonoBehaviour
    {
        internal bool serverStarted;
        internal bool clientStarted;
        private NetworkBehaviour[] _behaviours;

        public uint netId { get; internal set; }
        public bool isServer { get; internal set; }
        public bool isClient { get; internal set; }
        public bool isLocalPlayer { get; internal set; }
        public bool isOwned { get; internal set; }
        public bool hasAuthority => isOwned;
        public NetworkConnectionToClient connectionToClient { get; internal set; }
        public Guid assetId { get; internal set; }
        public ulong sceneId { get; internal set; }

        // The NetworkBehaviours of this object and its children whose nearest identity is this one.
        public NetworkBehaviour[] NetworkBehaviours => _behaviours ?? RefreshBehaviours();

        internal NetworkBehaviour[] RefreshBehaviours()
        {
            return _behaviours = GetComponentsInChildren<NetworkBehaviour>(true).Where(b => b.netIdentity == this).ToArray();
        }

        // Runs a callback on every behaviour; an exception is logged and the others still run.
        internal void ForEach(Action<NetworkBehaviour> callback)
        {
            foreach (NetworkBehaviour behaviour in NetworkBehaviours)
            {
                try
                {
                    if (behaviour != null) callback(behaviour);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal void GainLocalPlayer()
        {
            bool wasOwned = isOwned;
            isOwned = true;
            isLocalPlayer = true;
            if (!wasOwned) ForEach(b => b.OnStartAuthority());
            ForEach(b => b.OnStartLocalPlayer());
        }

        internal void LoseLocalPlayer(bool loseAuthority)
        {
            if (isLocalPlayer && clientStarted) ForEach(b => b.OnStopLocalPlayer());
            isLocalPlayer = false;
            if (!loseAuthority) return;
            connectionToClient = null;
            isOwned = false;
        }

        internal void ResetState()
        {
            netId = 0;
            isServer = isClient = isLocalPlayer = isOwned = false;
            serverStarted = clientStarted = false;
            connectionToClient = null;
        }

        // Destroyed without NetworkServer.Destroy (e.g. by a scene load): unspawned like Mirror does.
        private void OnDestroy()
        {
            if (serverStarted) NetworkServer.Unspawn(this);
            else if (clientStarted) NetworkClient.StopClientSide(this);
        }
    }
}
