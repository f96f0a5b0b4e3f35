/*
 * Defines the contract every plugin implements, GetInfo and Initialize, and the PluginGame handle
 * passed to Initialize. PluginGame copies the session, announcer, warhead and power manager
 * references from Game when it is constructed. It must therefore be created after those exist, and
 * later reassignments in Game are not reflected in it.
 */
using FacilityManager.Server;
using UnityEngine;

namespace FacilityManager.PluginApi
{
    public abstract class Plugin
    {
        public abstract PluginInfo GetInfo();
        public abstract void Initialize(PluginGame game);
    }

    public sealed class PluginGame
    {
        public readonly GameSession Session;
        public readonly AnnouncmentManager Announcer;
        public readonly WarheadManager Warhead;
        public readonly PowerManager Power;

        public PluginGame()
        {
            Session = Game.Session;
            Announcer = Game.Announcer;
            Warhead = Game.Warhead;
            Power = Game.Power;
        }
    }
}
