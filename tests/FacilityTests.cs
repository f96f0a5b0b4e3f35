/*
 * Drives facility interactions end to end through the GameTest harness. Each test hosts, spawns
 * the host as a class, moves the player's transform beside a named scene object and presses E,
 * then steps frames so timers and animations advance. Results are read back from scene state:
 * animator triggers on doors, the last clip and play count of audio sources, button material
 * colours, UI texts and fields of panels and controllers. The tests cover doors, the checkpoint,
 * keycard readers, the elevator, the alpha warhead countdown with its webhook notice and
 * detonation, and the evacuation shelter that depends on that countdown.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using FacilityManager.Behaviours;
using FacilityManager.Client;
using FacilityManager.Example;
using FacilityManager.Server;
using FacilityManager.UI;
using Mirror;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

namespace FacilityManager.Tests
{
    public class FacilityTests : GameTest
    {
        /// <summary>Gives an item and selects its slot the way the inventory UI does.</summary>
        private static void Hold(HumanPlayer player, ItemType type, int variant = 0)
        {
            HostMember.AddItem(new ItemReference(type, variant));
            // Selects the last slot, so this works only while a newly added item is appended at
            // the end of the inventory.
            EventBus<int>.Post("SelectInventorySlot", player.Inventory.Slots.Count() - 1);
            // With the default 0.05 s step, 0.1 s runs two frames, which lets the selection apply
            // before the caller acts.
            Frames(0.1f);
        }

        /// <summary>Stands the player 1.5 m in front of (south of) the named object at eye height, facing it, and presses E.</summary>
        private static void PressE(Player player, string target, float distance = 1.5f)
        {
            Vector3 at = Named(target).transform.position;
            // Only x and z come from the target and height is set to 0; the identity rotation
            // looks along +z, toward the target lying distance metres ahead.
            player.transform.position = new Vector3(at.x, 0, at.z - distance);
            player.transform.rotation = Quaternion.identity;
            Input.PressKey(KeyCode.E);
            Frames(0.1f);
        }

        /// <summary>
        /// First throws if no Transform in the scene has that name, so a misspelt object name fails
        /// the test at once.
        /// </summary>
        private static GameObject Named(string name) =>
            UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.name == name).gameObject;
        private static GameObject Panel(string field) => (GameObject)Find<AlphaWarheadPanel>().Get(field);

        /// <summary>The guard's keycard (level 2, warhead access) unlocks the alpha warhead panel; its start button starts.</summary>
        private static void StartWarheadFromPanel(HumanPlayer guard)
        {
            EventBus<int>.Post("SelectInventorySlot", 0);
            Frames(0.1f);
            PressE(guard, "AlphaWarheadReader");
            PressE(guard, "WarheadStartButton");
        }

        /// <summary>
        /// Parses the countdown label, which shows "---" when idle, so this throws unless a
        /// countdown is running.
        /// </summary>
        private static int SecondsLeft => int.Parse(Text("WarheadSecondsLeft"));
        private static Color LampColor => Find<Lamp>().GetComponent<Light>().color;

        /// <summary>A local HTTP endpoint set as the server config's Discord webhook; keeps the posted contents.</summary>
        private sealed class Webhook : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            private readonly ConcurrentQueue<string> _contents = new ConcurrentQueue<string>();

            public Webhook()
            {
                // Binding to port 0 lets the OS pick a free loopback port; the probe is stopped so
                // the HttpListener can register that same port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                string url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
                probe.Stop();
                _listener.Prefixes.Add(url);
                _listener.Start();
                // Background loop: each request body is read whole, URL-decoded and queued, and
                // the response is closed empty.
                Task.Run(async () =>
                {
                    while (_listener.IsListening)
                    {
                        var context = await _listener.GetContextAsync();
                        using (var reader = new StreamReader(context.Request.InputStream))
                            _contents.Enqueue(WebUtility.UrlDecode(reader.ReadToEnd()));
                        context.Response.Close();
                    }
                });
                // The endpoint reaches the game through the config file, so it takes effect on the
                // next boot.
                WriteConfig(Application.version, webhook: url);
            }

            public bool Received(string text)
            {
                // Polls up to 100 times, each advancing 0.05 s of game frames and sleeping 20 ms
                // of wall time, so that both the game and the listener thread can deliver the
                // post; that is at most 5 s of game time.
                for (int i = 0; i < 100 && !_contents.Any(c => c.Contains(text)); i++)
                {
                    Frames(0.05f);
                    System.Threading.Thread.Sleep(20);
                }
                return _contents.Any(c => c.Contains(text));
            }

            public void Dispose()
            {
                _listener.Close();
                // Restores the config with its default values, including webhook "none".
                WriteConfig(Application.version);
            }
        }

        private static T Of<T>(string name) where T : Component => Named(name).GetComponent<T>();
        /// <summary>
        /// Name of the clip last played on the object's AudioSource, or null when nothing has
        /// played.
        /// </summary>
        private static string Last(string name) => Of<AudioSource>(name).LastPlayed?.name;
        private static int Plays(string name) => Of<AudioSource>(name).PlayCount;
        /// <summary>
        /// Snapshot of the trigger names set on the object's Animator so far, in order, so tests
        /// can compare the whole sequence.
        /// </summary>
        private static string[] Triggers(string door) => Of<Animator>(door).Triggers.ToArray();
        private static Color Light(string button) => Of<Renderer>(button).materials[0].color;

        [Fact]
        public void ButtonWithinReachOpensItsDoorAndFlashesSuccess()
        {
            var player = HostAs<HumanPlayer>(PlayerClass.DClass);
            PressE(player, "DoorButton");
            Assert.Equal(new[] { "Open" }, Triggers("Door"));
            Assert.Equal("door_open", Last("Door"));
            // About 0.55 s after the press the button shows the green success colour, and 1.5 s
            // after that it is back to its default.
            Frames(0.45f);
            Assert.True(Light("DoorButton").r < 0.2f && Light("DoorButton").g > 0.9f, "success flash");
            Frames(1.5f);
            Assert.True(Light("DoorButton").r > 0.8f, "back to the default light");
        }

        [Fact]
        public void DoorIgnoresPressesWhileMovingAndButtonsNeedReach()
        {
            var player = HostAs<HumanPlayer>(PlayerClass.DClass);
            Assert.Equal(new[] { "Open" }, Triggers("OpenOnStartDoor"));
            // At 3 m the button is out of reach, so the door receives no trigger.
            PressE(player, "DoorButton", distance: 3f);
            Assert.Empty(Triggers("Door"));
            PressE(player, "DoorButton");
            // This second press, 0.1 s after the first, lands while the door is still opening and
            // is ignored.
            PressE(player, "DoorButton");
            Assert.Equal(new[] { "Open" }, Triggers("Door"));
            Frames(1f);
            // After 1 s the door has stopped moving, so this press closes it; the two plays are
            // the open and close sounds.
            PressE(player, "DoorButton");
            Assert.Equal(new[] { "Open", "Close" }, Triggers("Door"));
            Assert.Equal("door_close", Last("Door"));
            Assert.Equal(2, Plays("Door"));
        }

        [Fact]
        public void CheckpointOpensOnceAndClosesAfterItsWaitTime()
        {
            var player = HostAs<HumanPlayer>(PlayerClass.DClass);
            PressE(player, "CheckpointButton");
            Assert.Equal(new[] { "Open" }, Triggers("CheckpointDoor"));
            Assert.Equal("checkpoint", Last("Checkpoint"));
            // Pressing while the checkpoint is open is ignored: no second sound and no second
            // trigger.
            Frames(1f);
            PressE(player, "CheckpointButton");
            Assert.Equal(1, Plays("Checkpoint"));
            Assert.Equal(new[] { "Open" }, Triggers("CheckpointDoor"));
            // The checkpoint closes by itself about 3 s after opening, with no press.
            Frames(2f);
            Assert.Equal(new[] { "Open", "Close" }, Triggers("CheckpointDoor"));
            Assert.Equal(2, Plays("Checkpoint"));
            Assert.Equal("door_close", Last("CheckpointDoor"));
        }

        [Fact]
        public void KeycardSharingAFlagSwipesAndUnlocksTheReader()
        {
            var player = HostAs<HumanPlayer>(PlayerClass.DClass);
            Hold(player, ItemType.Keycard, 0);
            Assert.IsType<Keycard>(player.Inventory.SelectedItem);
            PressE(player, "MaintenanceReader");
            // Two plays on the reader: the card swipe and then access_granted.
            Assert.Equal(2, Plays("MaintenanceReader"));
            Assert.Equal("access_granted", Last("MaintenanceReader"));
            Assert.Equal(new[] { "Open" }, Triggers("MaintenanceDoor"));
        }

        [Fact]
        public void ReadersDenyWithoutASharedFlagAndLetScpsInOnlyWhereAllowed()
        {
            var player = HostAs<HumanPlayer>(PlayerClass.DClass);
            var tooltip = Find<TooltipMessage>().GetComponent<Text>();
            PressE(player, "WarheadReader"); // empty hand
            Assert.Equal((1, "access_denied"), (Plays("WarheadReader"), Last("WarheadReader")));
            Assert.Equal("Access denied", tooltip.text);
            Frames(0.4f);
            // About 0.5 s after the denial the reader shows the red denied colour.
            Assert.True(Light("WarheadReader").g < 0.2f && Light("WarheadReader").r > 0.9f, "denied flash");
            Hold(player, ItemType.Flashlight);
            PressE(player, "WarheadReader"); // not a card: no swipe
            // A non-card item adds one play, a denial with no swipe sound.
            Assert.Equal(2, Plays("WarheadReader"));
            Hold(player, ItemType.Keycard, 1); // maintenance + admin: no warhead flag
            PressE(player, "WarheadReader");
            // A card lacking the warhead flag adds two plays: the swipe plus access_denied.
            Assert.Equal((4, "access_denied"), (Plays("WarheadReader"), Last("WarheadReader")));
            Assert.Empty(Triggers("WarheadDoor"));

            HostMember.SpawnAs(PlayerClass.Scp939);
            Frames(0.2f);
            var scp = HostMember.PlayerObject;
            PressE(scp, "WarheadReader");
            // An SCP gets a denial with no swipe at the warhead reader, while the maintenance
            // reader grants it entry on a single play.
            Assert.Equal((5, "access_denied"), (Plays("WarheadReader"), Last("WarheadReader")));
            PressE(scp, "MaintenanceReader");
            Assert.Equal((1, "access_granted"), (Plays("MaintenanceReader"), Last("MaintenanceReader")));
            Assert.Equal(new[] { "Open" }, Triggers("MaintenanceDoor"));
        }

        [Fact]
        public void ElevatorCarriesWhoeverStandsInTheCabinToTheOtherFloor()
        {
            var player = HostAs<HumanPlayer>(PlayerClass.DClass);
            var down = Named("DownTeleporter").transform;
            var up = Named("UpTeleporter").transform;
            // Reaches the in-elevator snapshot through the teleporter's _effectsZone and the
            // zone's _inElevatorSnapshot fields, so it can be compared with the active snapshot.
            var inSnapshot = (AudioMixerSnapshot)((GameObject)down.GetComponent<ElevatorTeleporter>().Get("_effectsZone"))
                .GetComponent<ElevatorEffectsZone>().Get("_inElevatorSnapshot");
            // In the cabin, 0.5 m off its centre, turned to face the call button (west).
            player.transform.position = down.position + new Vector3(0.5f, 0, 0.1f);
            player.transform.rotation = Quaternion.Euler(0, -90, 0);
            Input.PressKey(KeyCode.E);
            Frames(0.1f);
            // A single press from inside the cabin both opens and closes the down doors within 0.1
            // s; the up doors stay untouched until arrival.
            Assert.Equal(new[] { "Open", "Close" }, Triggers("ElevatorDownDoors"));
            Assert.Empty(Triggers("ElevatorUpDoors"));
            Frames(0.4f);
            // At 0.5 s both floors' buttons show the moving state and the in-elevator audio
            // snapshot is active.
            Assert.True(Light("ElevatorDownButton").g > 0.9f && Light("ElevatorDownButton").r < 0.2f, "moving state");
            Assert.True(Light("ElevatorUpButton").r < 0.2f, "moving state upstairs");
            Assert.Same(inSnapshot, AudioMixerSnapshot.Current);
            Input.PressKey(KeyCode.E); // ignored during the trip
            Frames(1.4f);
            // The player's offset in the down car is recorded 1.9 s after the press, just before
            // the carry, and then checked against the up car.
            Vector3 offset = down.InverseTransformPoint(player.transform.position);
            Frames(0.2f);
            // Carried keeping its pose relative to the car: the up floor's car faces east, so the player now faces north.
            Assert.True(Vector3.Distance(up.TransformPoint(offset), player.transform.position) < 0.05f, "carried keeping its pose");
            // The yaw is compared to one decimal place.
            Assert.Equal(0f, player.transform.eulerAngles.y, 1);
            Frames(1f);
            Assert.Equal(new[] { "Open" }, Triggers("ElevatorUpDoors"));
            // After arrival the up doors open, the controller's _currentPosition is InUp, the
            // effects zone is gone and the snapshot has switched away.
            Assert.Equal(ElevatorController.Position.InUp, Find<ElevatorController>().Get("_currentPosition"));
            Assert.False(UnityEngine.Object.FindObjectsOfType<ElevatorEffectsZone>().Any());
            Assert.NotSame(inSnapshot, AudioMixerSnapshot.Current);
            Frames(0.5f);
            Assert.Equal(new[] { "Open", "Close" }, Triggers("ElevatorDownDoors")); // the call during the trip made no second one
            player.transform.position = up.position + new Vector3(0.5f, 0, 0.1f); // facing the up floor's call button
            player.transform.rotation = Quaternion.Euler(0, -90, 0);
            Input.PressKey(KeyCode.E); // still in the 1 s lockout
            Frames(0.6f);
            // Skip(1) passes over the arrival's Open, so any later trigger would mean the press
            // during the lockout acted.
            Assert.Empty(Triggers("ElevatorUpDoors").Skip(1));
            Input.PressKey(KeyCode.E);
            Frames(0.1f);
            // Once the lockout is over, the same press opens and closes the up doors.
            Assert.Equal(new[] { "Open", "Close" }, Triggers("ElevatorUpDoors"));
        }

        [Fact]
        public void WarheadPanelUnlocksByCardAndCountsDownUntilStopped()
        {
            using var webhook = new Webhook();
            var guard = HostAs<HumanPlayer>(PlayerClass.Guard);
            // Both panel buttons stay hidden until a card unlocks the panel.
            Assert.False(Panel("_startButton").activeSelf || Panel("_stopButton").activeSelf);
            Assert.Equal("Alpha Warhead: locked", Text("AwStatusText"));
            EventBus<int>.Post("SelectInventorySlot", 0);
            Frames(0.1f);
            PressE(guard, "AlphaWarheadReader");
            // The reader's collider is switched off after a successful unlock, so it cannot be
            // used again.
            Assert.False(Of<Collider>("AlphaWarheadReader").enabled);
            Assert.True(Panel("_startButton").activeSelf && Panel("_stopButton").activeSelf);
            Assert.False(Panel("_unlockText").activeSelf);
            Assert.Equal("Alpha Warhead: unlocked", Text("AwStatusText"));

            PressE(guard, "WarheadStartButton");
            Assert.Equal("COUNTING DOWN", Text("WarheadReady"));
            Assert.Equal(Color.red, LampColor);
            Assert.Equal("warhead_90", Last("WarheadAudio"));
            int start = SecondsLeft;
            // That is 24 half-second steps; the range allows one second either way because the
            // label changes once a second.
            Frames(12f, 0.5f);
            Assert.InRange(SecondsLeft, start - 13, start - 11);
            // The progress ring fill is the remaining seconds over 90, clamped to 0..1 and
            // compared to three decimals.
            Assert.Equal(Mathf.Clamp01(SecondsLeft / 90f), Of<Image>("WarheadProgress").fillAmount, 3);
            Assert.True(webhook.Received("Alpha warhead emergency detonation sequence engaged."));

            PressE(guard, "WarheadStopButton");
            // Stopping resets the label, the seconds and the ring, turns the lamp white and
            // returns the manager to Idle.
            Assert.Equal(("READY", "---", 1f), (Text("WarheadReady"), Text("WarheadSecondsLeft"), Of<Image>("WarheadProgress").fillAmount));
            Assert.Equal(Color.white, LampColor);
            Assert.Equal("detonation_canceled", Last("WarheadAudio"));
            Assert.Equal(WarheadManager.State.Idle, Game.Warhead.CurrentState);

            PressE(guard, "WarheadStartButton");
            Frames(95f, 0.37f); // slow frames: the once-a-second sample goes from 11 to 9
            PressE(guard, "WarheadStopButton");
            // This late stop is refused, so the display still reads COUNTING DOWN.
            Assert.Equal("COUNTING DOWN", Text("WarheadReady"));
        }

        [Fact]
        public void WarheadStoppedLateResumesAt30AndDetonatesOnceInevitable()
        {
            // A second client named Other joins on the host's port, so the round has two members,
            // one guard and one SCP.
            Host();
            Program.Join(7777, "Other");
            Frames(0.2f);
            Click("StartRoundButton");
            var other = Game.Session.Members.First(m => m != HostMember);
            HostMember.SpawnAs(PlayerClass.Guard);
            other.SpawnAs(PlayerClass.Scp939);
            Frames(0.2f);
            var guard = (HumanPlayer)HostMember.PlayerObject;
            var scp = (LivingPlayer)other.PlayerObject;
            StartWarheadFromPanel(guard);
            // 72 s in half-second steps leaves between 11 and 30 seconds on the count.
            Frames(72f, 0.5f);
            Assert.InRange(SecondsLeft, 11, 30);
            PressE(guard, "WarheadStopButton");
            Assert.Equal("READY", Text("WarheadReady"));
            PressE(guard, "WarheadStartButton");
            // Restarting after that stop plays the 30 s clip and shows 36 seconds instead of a
            // fresh 90 s run.
            Assert.Equal("warhead_30", Last("WarheadAudio"));
            Assert.Equal(36, SecondsLeft);

            Frames(27f, 0.5f);
            // With fewer than 10 seconds left, the stop press is refused.
            Assert.InRange(SecondsLeft, 0, 9);
            PressE(guard, "WarheadStopButton");
            Assert.Equal("COUNTING DOWN", Text("WarheadReady"));
            var ring = Of<Image>("WarheadProgress");
            // Samples the ring colour four times, 0.25 s apart; seeing both red and white shows it
            // alternates once the countdown can no longer be stopped.
            var colors = Enumerable.Range(0, 4).Select(_ => { Frames(0.25f, 0.25f); return ring.color; }).ToList();
            Assert.Contains(Color.red, colors);
            Assert.Contains(Color.white, colors);

            Frames(12f, 0.5f);
            // Another 12 s reaches detonation, which spawns an ExplosionZone.
            Assert.Equal(WarheadManager.State.Detonated, Game.Warhead.CurrentState);
            Assert.NotNull(Find<ExplosionZone>());
            // Assert.False on a Unity object uses Unity's overloaded bool, which is false once the
            // object has been destroyed.
            Assert.False(scp); // the blast kills every class at full health
            Assert.False(guard);
            // The first-person animator receives the Explode trigger, and the win screen names the
            // human side.
            Assert.Contains("Explode", Find<FPAnimations>().GetComponent<Animator>().Triggers);
            Assert.Equal("HUMAN WON", Text("WinnerText"));
        }

        [Fact]
        public void EvacShelterOpensOnlyDuringTheWarheadCountdown()
        {
            var guard = HostAs<HumanPlayer>(PlayerClass.Guard);
            Assert.Equal("Evacuation shelter: locked", Text("EvacStatusText"));
            EventBus<int>.Post("SelectInventorySlot", 0);
            Frames(0.1f);
            PressE(guard, "EvacShelterReader");
            // While the shelter is locked its reader plays no sound at all.
            Assert.Equal(0, Plays("EvacShelterReader"));

            StartWarheadFromPanel(guard);
            // Starting the countdown puts the shelter in emergency, enables its reader and shows
            // the unlock prompt.
            Assert.Equal("Evacuation shelter: emergency", Text("EvacStatusText"));
            Assert.True(Of<Collider>("EvacShelterReader").enabled);
            Assert.True(((GameObject)Find<EvacShelterPanel>().Get("_unlockText")).activeSelf);
            EventBus<int>.Post("SelectInventorySlot", 0);
            // The keycard then unlocks the shelter and opens its gate.
            PressE(guard, "EvacShelterReader");
            Assert.Equal("Evacuation shelter: unlocked", Text("EvacStatusText"));
            Assert.Equal(new[] { "Open" }, Triggers("EvacGate"));

            // Stopping the countdown relocks the shelter, closes the gate and disables the reader
            // again.
            PressE(guard, "WarheadStopButton");
            Assert.Equal("Evacuation shelter: locked", Text("EvacStatusText"));
            Assert.Equal(new[] { "Open", "Close" }, Triggers("EvacGate"));
            Assert.False(Of<Collider>("EvacShelterReader").enabled);
        }
    }
}
