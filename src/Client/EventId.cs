/*
 * Gathers string event identifiers in one place. Each constant's value is the same text as its
 * name, so code that compares event names can refer to these constants instead of typing the
 * literals again.
 */
namespace FacilityManager.Client
{
    public static class EventId
    {
        /// <summary>
        /// These values are const, so they are copied into every assembly that references them at
        /// compile time; changing a value means rebuilding those callers.
        /// </summary>
        public const string StartingWaitingForPlayers = "StartingWaitingForPlayers";

        public const string StoppingWaitingForPlayers = "StoppingWaitingForPlayers";

        public const string UpdateSelectedSlot = "UpdateSelectedSlot";

        public const string UpdaingPlayerData = "UpdaingPlayerData";

        public const string UpdateInventory = "UpdateInventory";

        public const string UpdateHealth = "UpdateHealth";

        public const string SelectInventorySlot = "SelectInventorySlot";

        public const string DropInventorySlot = "DropInventorySlot";

        public const string PlayerSpawned = "PlayerSpawned";

        public const string PlayerDespawned = "PlayerDespawned";

        public const string SpectatorSpawned = "SpectatorSpawned";

        /// <summary>
        /// Connecting progress has a paired show and hide identifier, just as waiting for players
        /// has a starting and a stopping one.
        /// </summary>
        public const string DisplayConnectingProgress = "DisplayConnectingProgress";

        public const string HideConnectingProgress = "HideConnectingProgress";

        public const string DisplayRoundFinish = "DisplayRoundFinish";

        public const string DisplayUsing = "DisplayUsing";

        public const string DisplayDeath = "DisplayDeath";

        public const string DisplayHint = "DisplayHint";
    }
}
