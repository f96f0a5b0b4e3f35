// Stand-in for Mirror's update loop: per-frame delivery queues (server side first) and SyncVar hook checks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    internal static class NetworkLoop
    {
        private static readonly List<Action> s_serverQueue = new List<Action>();
        private static readonly List<Action> s_clientQueue = new List<Action>();

        // Idempotent: (re)subscribes to the engine's frame events.
        public static void Ensure()
        {
            Engine.FrameStarted -= OnFrameStarted;
            Engine.FrameStarted += OnFrameStarted;
            Engine.LateFrame -= OnLateFrame;
            Engine.LateFrame += OnLateFrame;
            Engine.Resetting -= InProcessNetwork.Reset;
            Engine.Resetting += InProcessNetwork.Reset;
        }

        public static void ToServer(Action work) => Enqueue(s_serverQueue, work);
        public static void ToClient(Action work) => Enqueue(s_clientQueue, work);

        public static void Clear()
        {
            s_serverQueue.Clear();
            s_clientQueue.Clear();
        }

        private static void Enqueue(List<Action> queue, Action work)
        {
            Ensure();
            queue.Add(work);
        }

        private static void OnFrameStarted()
        {
            Drain(s_serverQueue);
            Drain(s_clientQueue);
        }

        // Runs what was queued before this call; work queued meanwhile waits for the next frame.
        private static void Drain(List<Action> queue)
        {
            Action[] items = queue.ToArray();
            queue.Clear();
            foreach (Action item in items)
            {
                try
                {
                    item();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static void OnLateFrame()
        {
            if (!NetworkClient.active) return;
            foreach (NetworkIdentity identity in NetworkClient.spawned.Values.ToList())
            {
                if (identity != null && identity.clientStarted) identity.ForEach(b => b.CheckSyncVars());
            }
        }
    }
}
