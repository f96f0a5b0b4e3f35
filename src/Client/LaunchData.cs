/*
 * Holds at most one pending relaunch, and Create replaces Instance. FmNetManager's Relaunch reads
 * it a frame after a stop and clears it with DestroyData. It then restarts a server or host on
 * Port, or connects to Address after ServerWaitTime seconds.
 */
namespace FacilityManager.Client
{
    /// <summary>
    /// What to start once the current session has stopped: a reconnect or a server/host restart.
    /// </summary>
    public class LaunchData
    {
        public enum LaunchType
        {
            Client,
            RestartServer,
            RestartHost
        }

        public static LaunchData Instance { get; private set; }

        public LaunchType Type { get; private set; }
        public string Address { get; private set; }
        public ushort Port { get; private set; }
        public float ServerWaitTime;

        private LaunchData(LaunchType type, string address, ushort port)
        {
            Type = type;
            Address = address;
            Port = port;
        }

        public static LaunchData Create(LaunchType type, string address, ushort port)
        {
            Instance = new LaunchData(type, address, port);
            return Instance;
        }

        /// <summary>
        /// Clears Instance only if it is still this object, so a newer request survives.
        /// </summary>
        public void DestroyData()
        {
            if (Instance == this)
                Instance = null;
        }
    }
}
