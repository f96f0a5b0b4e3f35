/*
 * A Mirror message that carries current health and maximum health as integers.
 */
using Mirror;

namespace FacilityManager.Client
{
    public struct UpdateHealthMessage : NetworkMessage
    {
        public int Health;

        public int MaxHealth;
    }
}
