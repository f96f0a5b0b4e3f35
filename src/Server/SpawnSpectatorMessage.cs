/*
 * An empty Mirror network message whose arrival alone is the signal.
 */
using Mirror;

namespace FacilityManager.Server
{
    public struct SpawnSpectatorMessage : NetworkMessage
    {
    }
}
