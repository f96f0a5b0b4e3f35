/*
 * An empty Mirror network message: only its type is sent, with no fields.
 */
using Mirror;

namespace FacilityManager.Server
{
    public struct ClientPreparedMessage : NetworkMessage
    {
    }
}
