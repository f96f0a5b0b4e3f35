/*
 * A Mirror message that carries an array of player data as server information.
 */
using Mirror;

namespace FacilityManager.Client
{
    public struct UpdateServerInfoMessage : NetworkMessage
    {
        public PlayerData[] Players;
    }
}
