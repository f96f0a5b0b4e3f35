/*
 * Four item use actions, such as throwing a grenade or using a heal kit.
 */
namespace FacilityManager
{
    public enum UseItemType
    {
        ReloadFlashlight,
        ThrowGrenade,
        UseHealKit,
        UseScp420J
    }
}
