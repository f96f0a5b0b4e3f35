/*
 * A Mirror message that carries hint text and a float display duration.
 */
using Mirror;

namespace FacilityManager.Client
{
    public struct DisplayHintMessage : NetworkMessage
    {
        public string Message;

        public float Duration;
    }
}
