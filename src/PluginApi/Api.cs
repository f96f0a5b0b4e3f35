/*
 * Holds a single constant integer that sets the plugin API compatibility level.
 */
namespace FacilityManager.PluginApi
{
    public static class Api
    {
        public const int CompatibilityLevel = 40101;
    }
}
