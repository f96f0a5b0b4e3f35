// Test helpers: boot the example's scenes, step the frame loop, find objects, read the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FacilityManager.Example;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FacilityManager.Tests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly List<string> Log = new List<string>();

        protected static string ConfigPath => Path.Combine(Application.streamingAssetsPath, "server_config.cfg");

        protected GameTest()
        {
            Engine.Reset();
            // Each test is a fresh game process: the blink flag is static and may have been left mid-blink.
            Behaviours.SculptureStopper.PlayersBlinking = false;
            Application.logMessageReceived += OnLog;
        }

        public virtual void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            // Stop as a user would, so players unsubscribe from the static event bus before the world is cleared.
            FacilityManager.Client.LaunchData.Instance?.DestroyData();
            if (FmNetManager.Singleton != null)
                FmNetManager.Singleton.DisconnectSelf();
            Engine.Reset();
        }

        private void OnLog(string condition, string stackTrace, LogType type) => Log.Add(condition);

        protected static void Frames(float seconds, float step = 0.05f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += step)
                Engine.Step(step);
        }

        protected static T Find<T>(string name = null) where T : Component =>
            Object.FindObjectsOfType<T>().FirstOrDefault(c => name == null || c.gameObject.name == name);

        protected static void Click(string name) => Find<Button>(name).Click();

        protected static string Text(string name) => Find<Text>(name).text;

        protected static float Alpha(string name) => Find<CanvasGroup>(name).alpha;

        /// <summary>The host's own member (connection 0) in the running session.</summary>
        protected static Server.Member HostMember => global::Game.Session.GetMember(NetworkServer.localConnection);

        /// <summary>Hosts from the menu and spawns the host's own player as the given class, as the admin panel would.</summary>
        protected static T HostAs<T>(PlayerClass playerClass) where T : Behaviours.Player
        {
            Host();
            HostMember.SpawnAs(playerClass);
            Frames(0.3f);
            return (T)HostMember.PlayerObject;
        }

        /// <summary>What a user does in the menu to host: the port field, the Host toggle, Play.</summary>
        protected static void Host(string port = "7777")
        {
            Program.Boot();
            Frames(0.1f);
            var panel = Find<UI.ConnectionPanel>();
            ((InputField)panel.Get("_port")).text = port;
            ((Toggle)panel.Get("_hostToggle")).isOn = true;
            Click("Play");
            Frames(0.5f);
        }

        /// <summary>What a user does in the menu to join directly: the direct-connect toggle, address and port, Play.</summary>
        protected static void DirectConnect(string address, string port)
        {
            var panel = Find<UI.ConnectionPanel>();
            ((Toggle)panel.Get("_directConnectToggle")).isOn = true;
            ((InputField)panel.Get("_ipAddress")).text = address;
            ((InputField)panel.Get("_port")).text = port;
            Click("Play");
        }

        /// <summary>A pure client: the menu's direct connect to a remote server played by the test.</summary>
        protected static RemoteServer ConnectToRemote(ushort port)
        {
            if (Find<UI.ConnectionPanel>() == null)
            {
                Program.Boot();
                Frames(0.1f);
            }
            var server = InProcessNetwork.Listen(port);
            DirectConnect("127.0.0.1", port.ToString());
            Frames(0.5f);
            return server;
        }

        protected static void WriteConfig(string version, string port = "7777", string maxPlayers = "20", string webhook = "none")
        {
            File.WriteAllText(ConfigPath,
                $"CONFIG_VERSION = \"{version}\"\nserver_wait_time = \"2\"\nserver_port = \"{port}\"\n" +
                $"discord_webhook = \"{webhook}\"\nadmin_password = \"secret\"\nmax_players = \"{maxPlayers}\"\n");
        }
    }
}
