/*
 * Describes a plugin by its name and an integer API compatibility level.
 */
namespace FacilityManager.PluginApi
{
    public struct PluginInfo
    {
        public int ApiCompatibilityLevel;

        public string Name;
    }
}
