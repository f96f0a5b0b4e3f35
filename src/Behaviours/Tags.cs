/*
 * Tag strings shared by code that sets or compares object tags, such as the shelf pickups.
 */
namespace FacilityManager.Behaviours
{
    public static class Tags
    {
        public const string Player = "Player";
        public const string Interactable = "Interactable";
        public const string PickableItem = "PickableItem";
        public const string ThrownGrenade = "ThrownGrenade";
    }
}
