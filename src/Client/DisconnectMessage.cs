/*
 * A Mirror network message whose only content is the reason for a disconnection.
 */
using Mirror;

namespace FacilityManager.Client
{
    public struct DisconnectMessage : NetworkMessage
    {
        public DisconnectionReason Type;
    }
}
