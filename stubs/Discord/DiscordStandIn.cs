// Stand-in's own switch: lets tests say whether a Discord client runs and read the last Discord made.
namespace Discord
{
    public static class DiscordStandIn
    {
        public static bool ClientRunning { get; set; } = true;

        public static Discord Last { get; internal set; }
    }
}
