/*
 * A network message with no fields; its type alone carries the meaning.
 */
using Mirror;

namespace FacilityManager.Client
{
    public struct DisplayDeathMessage : NetworkMessage
    {
    }
}
