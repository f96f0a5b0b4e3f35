/*
 * Checks the server config lifecycle over three boots. A missing file is copied verbatim from the
 * streaming-assets template. A file at the current version keeps its edited values. An outdated
 * version is replaced by the template.
 */
using System.IO;
using FacilityManager.Example;
using FacilityManager.Server;
using UnityEngine;
using Xunit;

namespace FacilityManager.Tests
{
    public class BuildTests : GameTest
    {
        private static string Template => Path.Combine(Application.streamingAssetsPath, "Templates", "server_config_template.cfg");

        [Fact]
        public void ServerConfigIsCopiedFromTheTemplateAndReplacedWhenOutdated()
        {
            File.Delete(ConfigPath);
            Program.Boot();
            Assert.Equal(File.ReadAllText(Template), File.ReadAllText(ConfigPath));
            Assert.Contains($"CONFIG_VERSION = \"{Application.version}\"", File.ReadAllText(ConfigPath));
            Assert.Equal("7777", ServerConfigLoader.Config.Port);
            Assert.Equal(20, ServerConfigLoader.Config.MaxPlayers);

            WriteConfig(Application.version, port: "7801");
            Program.Boot();
            Assert.Equal("7801", ServerConfigLoader.Config.Port);
            Assert.Equal("secret", ServerConfigLoader.Config.Password);

            // Any version other than Application.version counts as outdated, so the custom port
            // 7801 is dropped and the template's 7777 returns.
            WriteConfig("0.0.1", port: "7801");
            Program.Boot();
            Assert.Equal("7777", ServerConfigLoader.Config.Port);
            Assert.Equal(File.ReadAllText(Template), File.ReadAllText(ConfigPath));
        }
    }
}
