// The example program doing the engine's part (building what the scenes would hold): boots the menu and runs the frame loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FacilityManager.Server;
using FacilityManager.UI;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace FacilityManager.Example
{
    /// <summary>
    /// Main parses the command line, boots the menu, runs a per-frame handler that hosts and then
    /// joins extra clients, drives the engine loop and finally prints a report for each joined
    /// client.
    /// </summary>
    public static class Program
    {
        private const string Usage = "usage: [host PORT | server] [--players N] [--seconds S]";

        /// <summary>
        /// Returns 2 after printing the usage when an argument is bad, else 0. An option that takes
        /// a value but comes last reads past the array and throws IndexOutOfRangeException, "host
        /// 70000" overflows ushort, and an unknown word throws FormatException; the filtered catch
        /// handles all three.
        /// </summary>
        public static int Main(string[] args)
        {
            string mode = null;
            ushort hostPort = 7777;
            int players = 0;
            // With no --seconds, Engine.Run is given an unbounded length.
            float seconds = float.PositiveInfinity;
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case "host": mode = "host"; hostPort = ushort.Parse(args[++i]); break;
                        case "server": mode = "server"; break;
                        case "--players": players = int.Parse(args[++i]); break;
                        // Invariant culture makes "1.5" parse the same whatever the machine's
                        // locale.
                        case "--seconds": seconds = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
                        default: throw new FormatException("unknown option " + args[i]);
                    }
                }
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException)
            {
                Console.Error.WriteLine(e.Message + "\n" + Usage);
                return 2;
            }

            // The renderer's stand-in: every UI text that changes is printed.
            Text.TextChanged += text => Console.WriteLine($"[{text.gameObject.name}] {text.text}");
            // Cancelling the default termination keeps the process alive, so the loop ends through
            // QuitRequested and the client report below still prints.
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                Application.QuitRequested = true;
            };
            Boot(headless: mode == "server");

            bool played = mode != "host";
            float joinAt = float.PositiveInfinity;
            var clients = new List<RemoteClient>();
            // Acts as a small state machine each frame. In host mode the first frame clicks Play.
            // While no server is active, the join time is cleared. The first frame with a server
            // arms it 0.5 s ahead, and once that time is reached every missing player joins at
            // once. With --players 2 and the server up at time 1.0, Player1 and Player2 both join
            // on the first frame at or after 1.5.
            Engine.FrameStarted += () =>
            {
                if (!played)
                {
                    played = true;
                    PlayAsHost(hostPort);
                }
                else if (!NetworkServer.active)
                    joinAt = float.PositiveInfinity;
                else if (float.IsPositiveInfinity(joinAt))
                    joinAt = Time.time + 0.5f; // other instances join a moment later, once they have loaded
                else if (clients.Count < players && Time.time >= joinAt && FmNetManager.Singleton != null)
                {
                    // Starting at clients.Count means only missing players join. A null result
                    // from Join is still added, so a failed join is not retried.
                    for (int i = clients.Count; i < players; i++)
                        clients.Add(Join(FmNetManager.Singleton.Port, "Player" + (i + 1)));
                }
            };
            Engine.Run(seconds, 1f / 60f, realTime: true);
            // A null entry means Connect found nothing on the port. Otherwise the received
            // messages are grouped by type name into one "Name xN" entry per message type.
            for (int i = 0; i < clients.Count; i++)
            {
                var client = clients[i];
                Console.WriteLine(client == null ? $"Player{i + 1}: no server listening"
                    : $"Player{i + 1}: connection {client.ConnectionId}, connected {client.IsConnected}, received "
                      + string.Join(", ", client.Received.GroupBy(r => r.type.Name).Select(g => $"{g.Key} x{g.Count()}")));
            }
            return 0;
        }

        /// <summary>
        /// Resets the engine first so a repeat call starts from an empty world; the scenes must be
        /// registered before the menu can be loaded.
        /// </summary>
        public static void Boot(bool headless = false)
        {
            Engine.Reset();
            Application.isBatchMode = headless;
            Scenes.Register();
            Engine.LoadScene(Scenes.Menu);
        }

        /// <summary>Another game instance joining: it connects, then sends what FmNetManager's client sends on connect.</summary>
        public static RemoteClient Join(ushort port, string username)
        {
            // When nothing listens or the connection failed, the client is returned without
            // sending anything; Main's report then shows it as null or as connected False.
            var client = InProcessNetwork.Connect(port);
            if (client == null || !client.IsConnected)
                return client;
            client.Send(new AuthorizeMessage { Username = username, GameVersion = Application.version });
            client.Send(new ClientPreparedMessage());
            return client;
        }

        /// <summary>What a user does in the menu to host: type the port, turn Host on, click Play.</summary>
        private static void PlayAsHost(ushort port)
        {
            // Needs the menu scene loaded. The panel's private fields are reached through Get, and
            // First throws if no button is named Play.
            var panel = Object.FindObjectOfType<ConnectionPanel>();
            ((InputField)panel.Get("_port")).text = port.ToString();
            ((Toggle)panel.Get("_hostToggle")).isOn = true;
            Object.FindObjectsOfType<Button>().First(button => button.gameObject.name == "Play").Click();
        }
    }
}
