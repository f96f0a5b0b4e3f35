// Stand-in for Mirror's NetworkBehaviour: network role accessors, start/stop callbacks and SyncVar hook checks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Mirror
{
    public abstract class NetworkBehaviour : MonoBehaviour
    {
        public float syncInterval = 0.1f;

        private static readonly Dictionary<Type, (FieldInfo field, MethodInfo hook)[]> s_syncVars = new Dictionary<Type, (FieldInfo field, MethodInfo hook)[]>();
        private NetworkIdentity _identity;
        private object[] _snapshot;

        // The NetworkIdentity on this object or its nearest parent that has one.
        public NetworkIdentity netIdentity
        {
            get
            {
                for (Transform t = transform; _identity == null && t != null; t = t.parent)
                {
                    _identity = t.GetComponent<NetworkIdentity>();
                }
                return _identity;
            }
        }

        public bool isServer => netIdentity != null && netIdentity.isServer;
        public bool isClient => netIdentity != null && netIdentity.isClient;
        public bool isLocalPlayer => netIdentity != null && netIdentity.isLocalPlayer;
        public bool isServerOnly => isServer && !isClient;
        public bool isClientOnly => isClient && !isServer;
        public bool isOwned => netIdentity != null && netIdentity.isOwned;
        public bool hasAuthority => isOwned;
        public uint netId => netIdentity != null ? netIdentity.netId : 0;
        public NetworkConnectionToClient connectionToClient => netIdentity != null ? netIdentity.connectionToClient : null;
        public NetworkConnection connectionToServer => isClient ? NetworkClient.connection : null;
        public byte ComponentIndex => (byte)Math.Max(0, Array.IndexOf(netIdentity.NetworkBehaviours, this));

        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnStopLocalPlayer() { }
        public virtual void OnStartAuthority() { }

        public struct NetworkBehaviourSyncVar
        {
            public uint netId;
            public byte componentIndex;

            public NetworkBehaviourSyncVar(uint netId, int componentIndex)
            {
                this.netId = netId;
                this.componentIndex = (byte)componentIndex;
            }
        }

        internal void TakeSyncVarSnapshot() => _snapshot = SyncVars(GetType()).Select(s => s.field.GetValue(this)).ToArray();

        // Compares each [SyncVar] with the snapshot; a change updates it and calls the hook with (old, new).
        internal void CheckSyncVars()
        {
            // Hooks here fire only when this poll finds a value that differs from the snapshot, so
            // the first call fires none and a change is seen late; Mirror calls the hook when a
            // host sets the SyncVar or when a client deserializes a new value.
            if (_snapshot == null)
            {
                TakeSyncVarSnapshot();
                return;
            }
            (FieldInfo field, MethodInfo hook)[] syncVars = SyncVars(GetType());
            for (int i = 0; i < syncVars.Length; i++)
            {
                object previous = _snapshot[i];
                object current = syncVars[i].field.GetValue(this);
                if (Equals(current, previous)) continue;
                _snapshot[i] = current;
                try
                {
                    syncVars[i].hook?.Invoke(this, new[] { previous, current });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }

        // Every [SyncVar] field of the class hierarchy (any visibility) with its hook (by name, 2 parameters).
        private static (FieldInfo field, MethodInfo hook)[] SyncVars(Type type)
        {
            if (s_syncVars.TryGetValue(type, out var cached)) return cached;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            List<Type> hierarchy = new List<Type>();
            for (Type t = type; t != null && t != typeof(NetworkBehaviour); t = t.BaseType)
            {
                hierarchy.Add(t);
            }
            List<(FieldInfo field, MethodInfo hook)> found = new List<(FieldInfo field, MethodInfo hook)>();
            foreach (FieldInfo field in hierarchy.SelectMany(t => t.GetFields(flags)))
            {
                SyncVarAttribute syncVar = field.GetCustomAttribute<SyncVarAttribute>();
                if (syncVar == null) continue;
                string hookName = syncVar.hook;
                // Any method of that name with two parameters is taken, without the parameter-type
                // check that Mirror's Weaver makes.
                MethodInfo hook = string.IsNullOrEmpty(hookName) ? null
                    : hierarchy.SelectMany(t => t.GetMethods(flags)).FirstOrDefault(m => m.Name == hookName && m.GetParameters().Length == 2);
                if (hook == null && !string.IsNullOrEmpty(hookName)) Debug.LogError($"SyncVar hook {hookName} not found on {type.Name}");
                found.Add((field, hook));
            }
            return s_syncVars[type] = found.ToArray();
        }
    }
}
