/*
 * Six item kinds, ranging from keycards and flashlights to grenades.
 */
namespace FacilityManager
{
    public enum ItemType
    {
        Keycard,
        Flashlight,
        Battery,
        Scp420J,
        HealKit,
        Grenade
    }
}
