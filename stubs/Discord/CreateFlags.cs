// Stand-in for the Discord Game SDK's CreateFlags.
namespace Discord
{
    public enum CreateFlags
    {
        Default = 0,
        NoRequireDiscord = 1
    }
}
