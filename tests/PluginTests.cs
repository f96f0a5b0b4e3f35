// Issue 3, job 7: plugins loaded through PluginLoader (the game's own at server start, others from an assembly, bytes or a type).
using System.IO;
using System.Linq;
using FacilityManager.PluginApi;
using FacilityManager.PluginApi.Loader;
using UnityEngine;
using Xunit;

namespace FacilityManager.Tests
{
    /// <summary>
    /// ProbePlugin stores the game it was handed and counts its initializations in static fields,
    /// so a test can see what any loader instance did; the statics outlive a single test, which is
    /// why the load test resets them before hosting.
    /// </summary>
    public class ProbePlugin : Plugin
    {
        public static PluginGame Game;
        public static int Initialized;

        /// <summary>
        /// The loader accepts level 40101, while OtherApiPlugin's 40100 is reported as incompatible
        /// and never initialized.
        /// </summary>
        public override PluginInfo GetInfo() => new PluginInfo { ApiCompatibilityLevel = 40101, Name = "Probe" };

        public override void Initialize(PluginGame game)
        {
            Game = game;
            Initialized++;
            // The message uses the runtime type name, so an initialized DerivedProbePlugin would
            // log its own line, and the load test asserts that no such line appears.
            Debug.Log("Probe initialized by " + GetType().Name);
        }
    }

    /// <summary>Derived through another plugin class: the loader skips it.</summary>
    public class DerivedProbePlugin : ProbePlugin { }

    /// <summary>
    /// OtherApiPlugin has the same shape as ProbePlugin except for the API level, so it isolates
    /// the compatibility check.
    /// </summary>
    public class OtherApiPlugin : Plugin
    {
        public static int Initialized;

        public override PluginInfo GetInfo() => new PluginInfo { ApiCompatibilityLevel = 40100, Name = "Other API" };

        public override void Initialize(PluginGame game) => Initialized++;
    }

    public class PluginTests : GameTest
    {
        [Fact]
        public void ServerStartLoadsTheGamesOwnAssemblyThroughPluginLoader()
        {
            // Hosting runs the game's own loader, and the test expects exactly these two loader
            // lines, in this order.
            Host();
            Assert.Equal(new[] { "[Plugin Loader] Loading plugin from class FacilityManager.Core.CorePlugin",
                "[Plugin Loader] FM CorePlugin initialized" }, Log.Where(l => l.StartsWith("[Plugin Loader]")));
        }

        [Fact]
        public void TheLoaderTakesDirectSubclassesAtApiLevel40101FromAnAssemblyBytesOrAType()
        {
            (ProbePlugin.Game, ProbePlugin.Initialized, OtherApiPlugin.Initialized) = (null, 0, 0);
            Host();
            var loader = new PluginLoader(new PluginGame());
            // Loading the test assembly initializes ProbePlugin once, skips the indirect subclass
            // and refuses OtherApiPlugin with a log line.
            loader.LoadPlugin(typeof(ProbePlugin).Assembly);
            Assert.Equal(1, ProbePlugin.Initialized);
            Assert.Single(Log, l => l == "Probe initialized by ProbePlugin");
            Assert.Equal(0, OtherApiPlugin.Initialized);
            Assert.Contains("[Plugin Loader] FacilityManager.Tests.OtherApiPlugin is incompatible with current game API.", Log);
            var game = ProbePlugin.Game;
            // The freshly built PluginGame must expose session, announcer, warhead and power equal
            // to the running game's, and none of them null.
            Assert.Equal(new object[] { Game.Session, Game.Announcer, Game.Warhead, Game.Power },
                new object[] { game.Session, game.Announcer, game.Warhead, game.Power });
            Assert.All(new object[] { game.Session, game.Announcer, game.Warhead, game.Power }, Assert.NotNull);

            // Loading by type applies the same rules: the 40100 type is refused again and only
            // ProbePlugin's count rises, to (2, 0).
            loader.LoadPlugin(typeof(OtherApiPlugin));
            loader.LoadPlugin(typeof(ProbePlugin));
            Assert.Equal((2, 0), (ProbePlugin.Initialized, OtherApiPlugin.Initialized));

            loader.LoadPlugin(File.ReadAllBytes(typeof(ProbePlugin).Assembly.Location));
            Assert.Equal(3, Log.Count(l => l == "Probe initialized by ProbePlugin"));
            Assert.DoesNotContain(Log, l => l.Contains("DerivedProbePlugin"));

            // Mirror's assembly ends in a skip message naming it.
            loader.LoadPlugin(typeof(Mirror.NetworkServer).Assembly);
            Assert.Contains(Log, l => l.StartsWith("[Plugin Loader] Skipped assembly Mirror"));
        }
    }
}
