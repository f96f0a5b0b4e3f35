// Issue 3, the start: hosting, dedicated server, join, lobby and round start, round end and restart, webhook reports.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using FacilityManager.Behaviours;
using FacilityManager.Client;
using FacilityManager.Example;
using FacilityManager.Server;
using FacilityManager.UI;
using FacilityManager.Utils;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace FacilityManager.Tests
{
    public class StartTests : GameTest
    {
        /// <summary>
        /// The shared teardown runs first and only then is the config file deleted.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            File.Delete(ConfigPath); // the next boot starts from the template again
        }

        /// <summary>
        /// The members are re-read on every access, so each use sees the current membership in
        /// session order.
        /// </summary>
        private static Member[] Members => Game.Session.Members.ToArray();

        /// <summary>Hosts from the menu and lets another instance join.</summary>
        private static RemoteClient HostWithJoined(string name = "Player1")
        {
            Host();
            var client = Program.Join(7777, name);
            // The pause lets the joining instance authorize and spawn before the caller inspects
            // members.
            Frames(0.3f);
            return client;
        }

        [Fact]
        public void HostingStartsTheServerSetsUpTheMapAndOpensTheLobby()
        {
            Program.Boot();
            Frames(0.1f);
            ((Toggle)Find<ConnectionPanel>().Get("_hostToggle")).isOn = true;
            Click("Play");
            Frames(0.1f);
            Assert.False(NetworkServer.active);
            Assert.Equal(Localization.GetText("port_empty"), Text("MessageDescription"));

            Host("7777");
            Assert.True(NetworkServer.active);
            Assert.Equal(NetworkManagerMode.Host, FmNetManager.Singleton.mode);
            Assert.Single(Log, l => l == "[Plugin Loader] FM CorePlugin initialized");
            Assert.Single(Log, l => l == "[Server/Pre-Round] Map is set up! ");
            // Only two of the three rooms' positions are checked: one must sit at z = 30 and one
            // at z = -30.
            var ends = new[] { "Lab", "Storage", "SpareRoom" }.Select(n => Find<Transform>(n).position).ToArray();
            Assert.Contains(new Vector3(0, 0, 30), ends);
            Assert.Contains(new Vector3(0, 0, -30), ends);
            var spots = new[] { (3f, 3f), (-3f, 3f), (3f, -3f), (-3f, -3f), (0f, 6f) };
            var items = UnityEngine.Object.FindObjectsOfType<ItemDrop>().Select(i => (i.transform.position.x, i.transform.position.z));
            // Of the five candidate spots, exactly four distinct ones must hold an item drop, and
            // the setup object and spot markers are gone afterwards.
            Assert.Equal(4, items.Where(spots.Contains).Distinct().Count());
            Assert.Null(Find<MapSetup>());
            Assert.Null(Find<Transform>("ItemSpot0"));

            var host = Assert.Single(Members);
            Assert.IsType<WaitingPlayer>(host.PlayerObject);
            // The lobby panel is fully visible and both counters report the host as the only
            // player.
            Assert.Equal(1f, Find<StartRoundUI>().GetComponent<CanvasGroup>().alpha);
            Assert.Equal("1 player(s) connected to the server", Text("ConnectedCount"));
            Assert.Equal("1", Text("PlayersConnected"));
        }

        [Fact]
        public void DedicatedServerTakesPortAndPlayerLimitFromTheConfig()
        {
            // With maxPlayers 2 the first two joins are accepted and the third is refused, leaving
            // members P1 and P2 in join order.
            WriteConfig(Application.version, port: "7790", maxPlayers: "2");
            Program.Boot(headless: true);
            Frames(0.3f);
            Assert.Equal(NetworkManagerMode.ServerOnly, FmNetManager.Singleton.mode);
            Assert.Equal(7790, FmNetManager.Singleton.Port);
            var clients = Enumerable.Range(1, 3).Select(i => Program.Join(7790, "P" + i)).ToArray();
            Frames(0.3f);
            Assert.True(clients[0].IsConnected && clients[1].IsConnected);
            Assert.True(clients[2].WasRefused);
            Assert.Equal(new[] { "P1", "P2" }, Members.Select(m => m.Username));
        }

        [Fact]
        public void AJoiningInstanceIsAuthorizedAndSpawnedAsWaitingPlayer()
        {
            // An empty username is stored as #UnnamedPlayer#, and looking up the member by
            // connection id returns the same object.
            var client = HostWithJoined("");
            var member = Members[1];
            Assert.Equal("#UnnamedPlayer#", member.Username);
            Assert.IsType<WaitingPlayer>(member.PlayerObject);
            Assert.Same(member, Game.Session.GetMember(client.ConnectionId));
            var rooms = client.ReceivedOf<UpdateRoomPositionMessage>().ToArray();
            // Each room arrives as one message, in registry order, with its current position; the
            // latest server info lists two players, the host and the joiner.
            Assert.Equal(Game.RoomRegistry.List.Select(r => (r.name, r.transform.position)), rooms.Select(r => (r.RoomName, r.Position)));
            Assert.Equal(2, client.ReceivedOf<UpdateServerInfoMessage>().Last().Players.Length);
        }

        [Fact]
        public void JoinRefusesAnotherVersionSpawnsSpectatorsMidRoundAndTellsOfAFinishedRound()
        {
            HostWithJoined();
            var other = InProcessNetwork.Connect(7777);
            // A raw connection claiming version 0.0.1 gets a single NotSameVersion disconnect and
            // is not added as a member.
            other.Send(new AuthorizeMessage { Username = "Old", GameVersion = "0.0.1" });
            Frames(0.2f);
            Assert.Equal(DisconnectionReason.NotSameVersion, other.ReceivedOf<DisconnectMessage>().Single().Type);
            Assert.Equal(2, Members.Length);

            Click("StartRoundButton");
            // Joining after the round has started spawns the newcomer as a Spectator.
            var late = Program.Join(7777, "Late");
            Frames(0.2f);
            Assert.IsType<Spectator>(Members.Single(m => m.Username == "Late").PlayerObject);

            Game.Session.Finish("SCP");
            // A join after the round is finished receives exactly one RoundFinishMessage.
            var last = Program.Join(7777, "Last");
            Frames(0.2f);
            Assert.Equal("Someone", last.ReceivedOf<RoundFinishMessage>().Single().WinnerClass);
        }

        [Fact]
        public void AClientPlacesTheServersRoomsAndLeavesWhenDeclinedForItsVersion()
        {
            // The game connects as a client to an in-process server on 7800, authorizing with its
            // own version and sending one prepared message.
            var server = ConnectToRemote(7800);
            Assert.Equal(Application.version, server.ReceivedOf<AuthorizeMessage>().Single().GameVersion);
            Assert.Single(server.ReceivedOf<ClientPreparedMessage>());
            // A room position pushed by the server moves the local room.
            server.Send(new UpdateRoomPositionMessage { RoomName = "Lab", Position = new Vector3(5, 0, 50), Rotation = Quaternion.identity });
            Frames(0.1f);
            Assert.Equal(new Vector3(5, 0, 50), Game.RoomRegistry.GetRoom("Lab").transform.position);

            // A NotSameVersion disconnect shows the declined title and version text, stops the
            // client and returns to the menu scene.
            server.Send(new DisconnectMessage { Type = DisconnectionReason.NotSameVersion });
            Frames(0.2f);
            Assert.Equal(Localization.GetText("connection_declined_title"), Text("MessageTitle"));
            Assert.Equal(Localization.GetText("diffrent_server_version_desc"), Text("MessageDescription"));
            Assert.False(NetworkClient.active);
            Assert.Equal(Scenes.Menu, SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void DirectConnectWarnsOnEmptyFieldsAndHidesTheProgressWhenNothingListens()
        {
            Program.Boot();
            Frames(0.1f);
            // An empty address and then an empty port each raise their own message, which is
            // dismissed before the next attempt.
            DirectConnect("", "7801");
            Assert.Equal(Localization.GetText("ip_address_empty"), Text("MessageDescription"));
            Click("MessageButton");
            DirectConnect("127.0.0.1", "");
            Assert.Equal(Localization.GetText("port_empty"), Text("MessageDescription"));
            Click("MessageButton");
            Assert.False(NetworkClient.active);

            // With nothing listening on 7801 the connecting status shows first, then within 0.5 s
            // the client is inactive and the panel hidden.
            DirectConnect("127.0.0.1", "7801");
            Assert.Equal(Localization.GetText("connecting_to_server"), Text("LoadingStatus"));
            Frames(0.5f);
            Assert.False(NetworkClient.active);
            Assert.Equal(0f, Find<CanvasGroup>("ConnectingPanel").alpha);

            InProcessNetwork.Listen(7801); // a listener is on this machine: another address does not reach it
            DirectConnect("203.0.113.9", "7801");
            Frames(0.5f);
            Assert.False(NetworkClient.active);
            Assert.Equal(0f, Find<CanvasGroup>("ConnectingPanel").alpha);
        }

        [Fact]
        public void TwoMembersStartTheRoundAfterTheCountdown()
        {
            HostWithJoined();
            var timer = Find<StartRoundTimer>();
            // The countdown starts at 20 s; after 5 s about 15 remain and the circle fill is about
            // 0.75, that is 15 of 20.
            Assert.Equal(20f, (float)timer.Get("timeLeft"));
            Frames(5f, 0.1f);
            Assert.InRange((float)timer.Get("timeLeft"), 14f, 16f);
            Assert.InRange(Find<Image>("TimeCircle").fillAmount, 0.7f, 0.8f);
            // At about 20.5 s the session is still waiting and by 21.5 s it is in progress, so the
            // start lands just after the timer reaches zero.
            Frames(15.5f, 0.1f);
            Assert.Equal(SessionState.WaitingForPlayers, Game.Session.State);
            Frames(1f, 0.1f);
            Assert.Equal(SessionState.InProgress, Game.Session.State);

            // With two members one becomes human and one SCP; the human holds its class start
            // items and stands within 0.2 of one of the three human spawns, the SCP at ScpSpawn.
            var players = Members.Select(m => (LivingPlayer)m.PlayerObject).ToArray();
            var human = players.Single(p => p.Type == PlayerType.Human);
            Assert.Single(players, p => p.Type == PlayerType.Scp);
            Assert.Equal(human.Properties.StartItems, human.GetComponent<InventoryBehaviour>().Slots.Select(s => s.Reference));
            Assert.Contains(Enumerable.Range(0, 3), i => Vector3.Distance(Find<Transform>("HumanSpawn" + i).position, human.transform.position) < 0.2f);
            var scpAt = players.Single(p => p.Type == PlayerType.Scp).transform.position;
            Assert.True(Vector3.Distance(Find<Transform>("ScpSpawn").position, scpAt) < 0.2f, $"SCP at {scpAt}");
            Assert.Equal("YOU ARE " + ((LivingPlayer)Members[0].PlayerObject).Class, Text("YouAreText"));
            var announcer = Find<AudioSource>("AnnouncerAudio");
            // The announcer stays silent for the round's first 3 s and has played
            // ContainmentBreach by 4 s.
            Frames(3f, 0.1f);
            Assert.Null(announcer.LastPlayed);
            Frames(1f, 0.1f);
            Assert.Equal(nameof(AnnouncmentType.ContainmentBreach), announcer.LastPlayed.name);
        }

        [Fact]
        public void TheLobbyTimerResetsForOneMemberAndTheStartButtonDealsClasses()
        {
            var client = HostWithJoined();
            var timer = Find<StartRoundTimer>();
            Frames(3f, 0.1f);
            // Dropping to one member resets the timer to 20, and with one member it never starts
            // the round, even after 25 s.
            client.Disconnect();
            Frames(2f, 0.1f);
            Assert.Equal(20f, (float)timer.Get("timeLeft"));
            Frames(25f, 0.5f);
            Assert.Equal(SessionState.WaitingForPlayers, Game.Session.State);

            Program.Join(7777, "A");
            Program.Join(7777, "B");
            Frames(0.2f);
            // The start button starts at once with three members, dealing two humans and one SCP.
            Click("StartRoundButton");
            Assert.Equal(SessionState.InProgress, Game.Session.State);
            var types = Members.Select(m => m.PlayerObject.Type).ToArray();
            Assert.Equal(2, types.Count(t => t == PlayerType.Human));
            Assert.Equal(1, types.Count(t => t == PlayerType.Scp));
        }

        [Fact]
        public void RoundEndShowsTheWinnerEverywhereAndRestartsTheHost()
        {
            WriteConfig(Application.version);
            var client = HostWithJoined();
            Click("StartRoundButton");
            var scp = (LivingPlayer)Members.Single(m => m.PlayerObject.Type == PlayerType.Scp).PlayerObject;
            // A 10000-point hit from a Guard kills the SCP and ends the round as a human win; the
            // client gets one finish message with restart seconds 2.
            scp.Hurt(10000, PlayerClass.Guard);
            Frames(0.2f);
            Assert.Equal(SessionState.Finished, Game.Session.State);
            Assert.Equal("HUMAN WON", Text("WinnerText"));
            var finish = client.ReceivedOf<RoundFinishMessage>().Single();
            Assert.Equal(("HUMAN", 2), (finish.WinnerClass, finish.ServerRestartSeconds));

            // The host keeps the old session through 7.5 s, and by 8.5 s a new one exists in host
            // mode with only the host, the client having been dropped.
            var session = Game.Session;
            Frames(7.5f, 0.1f);
            Assert.Same(session, Game.Session);
            Frames(1f, 0.1f);
            Assert.NotSame(session, Game.Session);
            Assert.Equal(NetworkManagerMode.Host, FmNetManager.Singleton.mode);
            Assert.Equal(SessionState.WaitingForPlayers, Game.Session.State);
            Assert.IsType<WaitingPlayer>(Assert.Single(Members).PlayerObject);
            Assert.False(client.IsConnected);
        }

        [Fact]
        public void ADedicatedServerRestartsAsAServerOnItsPort()
        {
            WriteConfig(Application.version, port: "7791");
            Program.Boot(headless: true);
            Frames(0.3f);
            var client = Program.Join(7791, "P1");
            Frames(0.2f);
            // The session is started and finished directly, skipping the lobby; after 8.5 s the
            // server is back in server-only mode on 7791 and waiting.
            Game.Session.StartSession();
            Game.Session.Finish("SCP");
            Frames(8.5f, 0.1f);
            Assert.Equal((NetworkManagerMode.ServerOnly, (ushort)7791), (FmNetManager.Singleton.mode, FmNetManager.Singleton.Port));
            Assert.True(NetworkServer.active);
            Assert.Equal(SessionState.WaitingForPlayers, Game.Session.State);
            Assert.False(client.IsConnected);
        }

        [Fact]
        public void SessionSummaryEndsTheRoundByItsRules()
        {
            // Outcome hosts a fresh two-member game and starts the round, then applies the setup
            // to the summary and evaluates it; it returns null when no winner is declared.
            string Outcome(Action<SessionSummary> setup)
            {
                HostWithJoined();
                Click("StartRoundButton");
                string winner = null;
                Game.Session.Finished += w => winner = w;
                setup(Game.Session.Summary);
                Game.Session.Summary.CalculateRoundEnding();
                return winner;
            }

            // Three escapes of ten humans do not end the round, but four do, as a human win.
            Assert.Null(Outcome(s => (s.HumansAtStart, s.Escapes) = (10, 3)));
            Assert.Equal("HUMAN", Outcome(s => (s.HumansAtStart, s.Escapes) = (10, 4)));
            // A detonated warhead is a human win, and turning the only human into a spectator is
            // an SCP win.
            Assert.Equal("HUMAN", Outcome(s => Game.Warhead.Set("_state", WarheadManager.State.Detonated)));
            Assert.Equal("SCP", Outcome(s => Members.Single(m => m.PlayerObject.Type == PlayerType.Human).SpawnAs(PlayerClass.Spectator)));
            // With a Guard's kill of an Scp939 recorded and the SCP made a spectator, humans win.
            Assert.Equal("HUMAN", Outcome(s =>
            {
                s.Kills.Add(new SessionSummary.Kill(PlayerClass.Guard, PlayerClass.Scp939));
                Members.Single(m => m.PlayerObject.Type == PlayerType.Scp).SpawnAs(PlayerClass.Spectator);
            }));
        }

        [Fact]
        public void APureClientReconnectsAfterTheServersWaitTimeUnlessItDisconnects()
        {
            var server = ConnectToRemote(7802);
            // A finish message with 2 seconds stores client launch data with port 7802 and a wait
            // time of 2.
            server.Send(new RoundFinishMessage { WinnerClass = "SCP", ServerRestartSeconds = 2 });
            Frames(0.1f);
            Assert.Equal("SCP WON", Text("WinnerText"));
            Assert.Equal((LaunchData.LaunchType.Client, (ushort)7802, 2f),
                (LaunchData.Instance.Type, LaunchData.Instance.Port, LaunchData.Instance.ServerWaitTime));
            // After the server drops it, the client is still inactive at 1.5 s and connected again
            // by 2.5 s, which is the server's second connection.
            server.Disconnect();
            Frames(1.5f);
            Assert.False(NetworkClient.active);
            Frames(1f);
            Assert.True(NetworkClient.isConnected);
            Assert.Equal(2, server.Connections.Count);

            server.Send(new RoundFinishMessage { WinnerClass = "SCP", ServerRestartSeconds = 1 });
            Frames(0.1f);
            // Disconnecting by hand clears the launch data, so no reconnect follows and the count
            // stays at 2.
            Click("DisconnectFromServer");
            Assert.Null(LaunchData.Instance);
            Frames(2f);
            Assert.False(NetworkClient.active);
            Assert.Equal(2, server.Connections.Count);
        }

        [Fact]
        public void WebhookReportsArePostedAsContentAndNoneSendsNothing()
        {
            // Port 0 makes the system pick a free port, and the listener is stopped again so that
            // HttpListener can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/hook/";
            probe.Stop();
            var posts = new ConcurrentQueue<string>();
            using var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // The background loop stores each request body in the queue and closes the response.
            Task.Run(async () =>
            {
                while (true)
                {
                    var context = await listener.GetContextAsync();
                    posts.Enqueue(new StreamReader(context.Request.InputStream).ReadToEnd());
                    context.Response.Close();
                }
            });

            WriteConfig(Application.version, webhook: url);
            HostWithJoined();
            Click("StartRoundButton");
            Game.Warhead.StartCountdown();
            Game.Warhead.StopCountdown();
            Game.Session.Finish("HUMAN");
            Game.Warhead.Detonate();
            // Each report is expected as a form body content=url-encoded text, and both lists are
            // sorted because posts can arrive in any order.
            var expected = Members.Select(m => $"{m.Username} spawned in round as WaitingPlayer.")
                .Concat(Members.Select(m => $"{m.Username} spawned in round as {m.Class}."))
                .Concat(new[] { "New round started with 2 player(s).", "Alpha warhead emergency detonation sequence engaged.",
                    "Alpha warhead detonation cancelled.", "Alpha warhead has been detonated.", "Round ended. HUMAN won." })
                .Select(m => "content=" + WebUtility.UrlEncode(m)).OrderBy(m => m).ToArray();
            // Frames are pumped for up to 5 s until as many posts have arrived as are expected.
            for (var until = DateTime.Now.AddSeconds(5); posts.Count < expected.Length && DateTime.Now < until; Thread.Sleep(10))
                Frames(0.05f);
            Assert.Equal(expected, posts.OrderBy(m => m));

            posts.Clear();
            // With a config written without a webhook, a started round and countdown post nothing,
            // even after a short wait.
            WriteConfig(Application.version);
            HostWithJoined();
            Click("StartRoundButton");
            Game.Warhead.StartCountdown();
            Frames(0.5f);
            Thread.Sleep(200);
            Assert.Empty(posts);
        }
    }
}
