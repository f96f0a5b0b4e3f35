/*
 * Drives the admin panel, facility power, pause menu and HUD end to end. Most tests host a game,
 * let a second client named Bob join through Program.Join, and then work the scene's UI controls
 * by name. The helpers build on each other: SignIn fills the panel's password field and clicks
 * Authorize, Pick selects a player row by its text, and SpawnAs picks a player and a class before
 * clicking Spawn. Clicks and key presses are followed by Frames, so the scene handles them before
 * assertions read game state, UI text, canvas-group alpha or the messages Bob received.
 */
using System;
using System.Linq;
using FacilityManager.Behaviours;
using FacilityManager.Client;
using FacilityManager.Example;
using FacilityManager.Server;
using FacilityManager.UI;
using FacilityManager.Utils;
using Mirror;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace FacilityManager.Tests
{
    /// <summary>Issue 6: admin sign-in and commands, facility power, pause menu and HUD, driven through the game scene's UI.</summary>
    public class AdminHudTests : GameTest
    {
        /// <summary>
        /// Bob's client, set by HostWithBob; tests read what the server sent him through
        /// ReceivedOf.
        /// </summary>
        private RemoteClient _bob;

        private static AdminPanelUI AdminUi => Find<AdminPanelUI>();
        /// <summary>
        /// Reads a named private field of the admin panel through Get and casts it, so tests act on
        /// the same controls the panel uses; a wrong T throws InvalidCastException.
        /// </summary>
        private static T Ui<T>(string field) => (T)AdminUi.Get(field);
        /// <summary>
        /// First throws InvalidOperationException when no member has that name, so a test fails at
        /// once if the player never joined.
        /// </summary>
        private static Member Member(string name) => global::Game.Session.Members.First(m => m.Username == name);

        /// <summary>Hosts from the menu, lets "Bob" join from another instance and, when asked, signs in on the panel.</summary>
        private void HostWithBob(bool signIn = true)
        {
            // Writes the server config before hosting; the tests then sign in with "secret", which
            // they expect to match ServerConfigLoader.Config.Password.
            WriteConfig(Application.version);
            Host();
            _bob = Program.Join(7777, "Bob");
            // Gives Bob's join time to reach the server, so that he is in the member list that
            // Pick and SpawnAs search.
            Frames(0.2f);
            if (signIn)
                SignIn("secret");
        }

        private static void SignIn(string password)
        {
            // Setting the field's text raises its onValueChanged, and the wait after Authorize
            // lets the answer arrive before callers check AuthResult or the panels.
            Ui<InputField>("_passwordField").text = password;
            Click("Authorize");
            Frames(0.2f);
        }

        /// <summary>
        /// FindIndex gives -1 for an unknown name, and the dropdown clamps that to row 0. A
        /// misspelt player therefore quietly selects the first row, which is the host.
        /// </summary>
        private static void Pick(string player) => Ui<Dropdown>("_selectedPlayer").value =
            Ui<Dropdown>("_selectedPlayer").options.FindIndex(o => o.text == player);

        private static void Command(string button)
        {
            // The short wait suits commands that act at once; tests that watch fades or timers
            // wait again themselves.
            Click(button);
            Frames(0.1f);
        }

        private static void SpawnAs(string player, PlayerClass playerClass)
        {
            Pick(player);
            // The enum value doubles as the dropdown row, so the class dropdown's options must
            // follow PlayerClass's order.
            Ui<Dropdown>("_selectedClass").value = (int)playerClass;
            Command("Spawn");
        }

        // ---- 1. Admin sign-in ----

        [Fact]
        public void SigningInWithTheConfigPasswordOpensTheControls()
        {
            HostWithBob(signIn: false);
            // A wrong password only reports the failure and keeps the controls hidden.
            SignIn("wrong");
            Assert.Equal("Failed to authorize", Text("AuthResult"));
            Assert.False(Ui<GameObject>("_controlsPanel").activeSelf);

            // A correct password swaps the auth panel for the controls and fills the player
            // dropdown with the host first, then Bob. Only the host's list row shows the admin
            // icon, because Bob has not signed in.
            SignIn(ServerConfigLoader.Config.Password);
            Assert.True(Ui<GameObject>("_controlsPanel").activeSelf);
            Assert.False(Ui<GameObject>("_authPanel").activeSelf);
            Assert.Equal(new[] { HostMember.Username, "Bob" }, Ui<Dropdown>("_selectedPlayer").options.Select(o => o.text));
            // ToDictionary keys the rows by username and would throw ArgumentException on a
            // duplicate name.
            var rows = Object.FindObjectsOfType<PlayerListItem>().ToDictionary(r => ((Text)r.Get("username")).text);
            Assert.True(((GameObject)rows[HostMember.Username].Get("_admIcon")).activeSelf);
            Assert.False(((GameObject)rows["Bob"].Get("_admIcon")).activeSelf);
        }

        [Fact]
        public void OnlySignedInConnectionsAreServedAndASecondSignInGetsNoAnswer()
        {
            HostWithBob(signIn: false);
            void Send(AdminPanel.RequestType type, string content = null)
            {
                _bob.Send(new AdminPanel.RequestMessage { Type = type, Content = content, IntArgs = new int[0] });
                Frames(0.1f);
            }

            // Before Bob signs in, his requests change nothing and get no response at all, not
            // even a failure.
            Send(AdminPanel.RequestType.StartRound);
            Send(AdminPanel.RequestType.StartWarhead);
            Assert.Equal(SessionState.WaitingForPlayers, global::Game.Session.State);
            Assert.Equal(WarheadManager.State.Idle, global::Game.Warhead.CurrentState);
            Assert.Empty(_bob.ReceivedOf<AdminPanel.ResponseMessage>());

            // Three attempts produce two answers: the wrong one gets AuthFailed, the first correct
            // one gets AuthSuccessfull, and the repeat gets nothing. Bob then appears as an admin
            // in the latest server info.
            Send(AdminPanel.RequestType.Authorization, "nope");
            Send(AdminPanel.RequestType.Authorization, "secret");
            Send(AdminPanel.RequestType.Authorization, "secret");
            Assert.Equal(new[] { AdminPanel.ResponseType.AuthFailed, AdminPanel.ResponseType.AuthSuccessfull },
                _bob.ReceivedOf<AdminPanel.ResponseMessage>().Select(r => r.Type));
            Assert.Contains(_bob.ReceivedOf<UpdateServerInfoMessage>().Last().Players, p => p.Username == "Bob" && p.IsAdmin);

            // Once authorized, Bob's own StartRound request takes effect.
            Send(AdminPanel.RequestType.StartRound);
            Assert.Equal(SessionState.InProgress, global::Game.Session.State);
        }

        // ---- 2. Admin commands ----

        [Fact]
        public void PlayerCommandsActOnTheChosenPlayer()
        {
            HostWithBob();
            SpawnAs("Bob", PlayerClass.Guard);
            var bob = (HumanPlayer)Member("Bob").PlayerObject;
            Assert.Equal(PlayerClass.Guard, Member("Bob").Class);

            foreach (int row in new[] { 3, 8 }) // "Keycard 3", "Grenade"
            {
                Ui<Dropdown>("_selectedItem").value = row;
                Command("GiveItem");
            }
            // Skip(3) must leave exactly the two given items, so the assertion expects the guard's
            // spawn kit to fill the first three entries and nothing to follow the new items.
            Assert.Equal(new[] { new ItemReference(ItemType.Keycard, 3), new ItemReference(ItemType.Grenade, 0) },
                bob.Inventory.Slots.Skip(3).Select(s => s.Reference));

            Ui<InputField>("_healthValue").text = "40";
            Command("SetHealth");
            Assert.Equal(40, bob.Health);
            // Bob's client is also told the new health.
            Assert.Equal(40, _bob.ReceivedOf<UpdateHealthMessage>().Last().Health);
            Ui<InputField>("_maxhealthValue").text = "30";
            Command("SetMaxHealth");
            // Lowering max health to 30, below the current 40, also pulls health down to 30.
            Assert.Equal((30, 30), (bob.MaxHealth, bob.Health));

            var lab = global::Game.RoomRegistry.GetRoom("Lab").transform;
            Ui<Dropdown>("_selectedRoom").value = Ui<Dropdown>("_selectedRoom").options.FindIndex(o => o.text == "Lab");
            Command("TeleportToRoom");
            // The room teleport places the player one unit behind the room's anchor: position
            // minus forward.
            Assert.Equal(lab.position - lab.forward, bob.transform.position);

            // With Bob still selected, TeleportTo leaves Bob and the host at the same position.
            Command("TeleportTo");
            Assert.Equal(bob.transform.position, HostMember.PlayerObject.transform.position);
        }

        [Fact]
        public void RoundAndWarheadCommands()
        {
            HostWithBob();
            Command("StartRound");
            Assert.Equal(SessionState.InProgress, global::Game.Session.State);
            Command("StartWarhead");
            Assert.Equal(WarheadManager.State.CountingDown, global::Game.Warhead.CurrentState);
            Command("StopWarhead");
            Assert.Equal(WarheadManager.State.Idle, global::Game.Warhead.CurrentState);
            Command("EndRound");
            Assert.Equal(SessionState.Finished, global::Game.Session.State);
            // Ending a round with no winner sends Bob exactly one RoundFinishMessage naming
            // NOBODY.
            Assert.Equal("NOBODY", _bob.ReceivedOf<RoundFinishMessage>().Single().WinnerClass);
        }

        [Fact]
        public void KickDropsTheChosenPlayerButNeverTheHost()
        {
            HostWithBob();
            // Kicking the host is refused: the host's client stays active and no kick dialog
            // appears.
            Pick(HostMember.Username);
            Command("Kick");
            Assert.True(NetworkClient.active);
            Assert.NotEqual(Text("MessageDescription"), Localization.GetText("server_kick_desc"));

            Pick("Bob");
            Command("Kick");
            // Bob receives exactly one DisconnectMessage, and its reason is Kick.
            Assert.Equal(DisconnectionReason.Kick, _bob.ReceivedOf<DisconnectMessage>().Single().Type);
        }

        [Fact]
        public void KickedClientShowsTheKickDialogAndDisconnects()
        {
            // Here the game is the client, and the test sends from the server end returned by
            // ConnectToRemote.
            var server = ConnectToRemote(7791);
            server.Send(new DisconnectMessage { Type = DisconnectionReason.Kick });
            Frames(0.3f);
            Assert.Equal(Localization.GetText("server_kick_desc"), Text("MessageDescription"));
            Assert.False(NetworkClient.active);
            Assert.NotNull(Find<ConnectionPanel>());
        }

        [Fact]
        public void CommandsThatCannotApplyAreIgnored()
        {
            HostWithBob();
            // The WaitingPlayer spawn is refused for a spawned player, so Bob stays DClass.
            SpawnAs("Bob", PlayerClass.DClass);
            SpawnAs("Bob", PlayerClass.WaitingPlayer);
            Assert.Equal(PlayerClass.DClass, Member("Bob").Class);

            var bob = (LivingPlayer)Member("Bob").PlayerObject;
            // Non-numeric health makes the click handler throw FormatException. Button.Click logs
            // the exception instead of passing it on, so the test looks for it in Log and sees
            // health still at 100.
            Ui<InputField>("_healthValue").text = "abc";
            Click("SetHealth");
            Frames(0.1f);
            Assert.Contains(Log, line => line.Contains(nameof(FormatException)));
            Assert.Equal(100, bob.Health);

            Pick(HostMember.Username); // still a waiting player: no health
            Ui<InputField>("_healthValue").text = "5";
            Ui<InputField>("_maxhealthValue").text = "5";
            Command("SetHealth");
            Command("SetMaxHealth");
            // Health commands on a waiting player neither fail nor turn the host into a living
            // player.
            Assert.IsType<WaitingPlayer>(HostMember.PlayerObject);
        }

        // ---- 3. Facility power ----

        [Fact]
        public void PowerSwitchesDarkenAndRestoreEveryLamp()
        {
            HostWithBob();
            var switches = Object.FindObjectsOfType<Lamp>();
            // lamps[i] is the Light on switches[i]. lamps[1] is dimmed to 0.6 first, so the test
            // can see each lamp return to its own intensity rather than to 1.
            var lamps = switches.Select(l => l.GetComponent<Light>()).ToArray();
            lamps[1].intensity = 0.6f;
            // The lamp material comes from a private field of the power object, so its emission
            // colour can be checked during fades.
            var glow = (Material)global::Game.Power.Get("_ezLampMaterial");
            switches[0].SwitchToState(true); // as a client that joined while the power was off hears it return

            Command("EnablePower"); // already on: dropped
            Frames(2.5f);
            Assert.Equal(new[] { 1f, 0.6f }, lamps.Select(l => l.intensity));

            // Timeline from DisablePower: at 0.8 the lamps still read 1 and 0.6, at 1.4 they are
            // between full and dark, and by 2.6 both are 0 with black emission.
            Command("DisablePower");
            Frames(0.8f);
            Command("EnablePower"); // a switch is pending: dropped
            Assert.Equal(new[] { 1f, 0.6f }, lamps.Select(l => l.intensity));
            Frames(0.6f);
            Assert.InRange(lamps[0].intensity, 0.05f, 0.95f);
            Assert.InRange(glow.GetColor("_EmissionColor").r, 0.05f, 0.95f); // fading from the lit colour
            Frames(1.2f);
            Assert.Equal(new[] { 0f, 0f }, lamps.Select(l => l.intensity));
            Assert.Equal(Color.black, glow.GetColor("_EmissionColor"));

            // Turning the power back on restores each lamp's own intensity and the white emission
            // within 2.2.
            Command("EnablePower");
            Frames(2.2f);
            Assert.Equal(new[] { 1f, 0.6f }, lamps.Select(l => l.intensity));
            Assert.Equal(Color.white, glow.GetColor("_EmissionColor"));

            // Turning one lamp off twice, the second time mid-fade, and then on again must bring
            // it back to 0.6, not to the partly faded value it had when the second off came.
            switches[1].SwitchToState(false);
            Frames(0.5f);
            switches[1].SwitchToState(false); // again, mid-fade
            Frames(1.2f);
            switches[1].SwitchToState(true);
            Frames(1.2f);
            Assert.Equal(0.6f, lamps[1].intensity);
        }

        // ---- 4. Pause menu ----

        [Fact]
        public void EscapeTogglesThePauseMenuWhichListsPlayersAndPausesInput()
        {
            HostWithBob();
            Input.PressKey(KeyCode.Tab); // a waiting player may not switch the inventory
            Frames(0.1f);
            // The inventory stays hidden because Tab was pressed while the host was still a
            // waiting player.
            Assert.Equal(0, Alpha("InventoryUI"));
            SpawnAs(HostMember.Username, PlayerClass.DClass);
            Frames(0.1f);
            Assert.False(Cursor.visible);

            Input.PressKey(KeyCode.Escape);
            Frames(0.1f);
            // Escape opens the pause menu, shows and frees the cursor, and lists both players. In
            // sibling order, only the first row shows the admin icon.
            Assert.Equal(1, Alpha("PauseMenu"));
            Assert.True(Cursor.visible);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            Assert.Equal("2 player(s) connected to the server", Text("ConnectedCount"));
            Assert.Equal(new[] { true, false }, Object.FindObjectsOfType<PlayerListItem>()
                .OrderBy(r => r.transform.GetSiblingIndex()).Select(r => ((GameObject)r.Get("_admIcon")).activeSelf));

            var body = HostMember.PlayerObject.transform;
            // While the game is paused, mouse movement leaves the body's rotation at identity;
            // once the menu closes, the same held axis turns it.
            Input.SetAxis("Mouse X", 10);
            Frames(0.1f);
            Assert.Equal(Quaternion.identity, body.rotation);
            Input.PressKey(KeyCode.Escape);
            Frames(0.2f);
            Assert.Equal(0, Alpha("PauseMenu"));
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Assert.NotEqual(Quaternion.identity, body.rotation);
            // Zeroes the axis so that the held mouse input does not carry into the rest of the
            // test.
            Input.SetAxis("Mouse X", 0);

            // Now that the host is spawned, Tab opens the inventory, and a second Tab closes it
            // and hides the cursor again.
            Input.PressKey(KeyCode.Tab);
            Frames(0.1f);
            Assert.Equal(1, Alpha("InventoryUI"));
            Input.PressKey(KeyCode.Tab);
            Frames(0.1f);
            Assert.False(Cursor.visible);
            Input.PressKey(KeyCode.Escape);
            Frames(0.1f);
            // The ClosePauseMenu button closes the menu as Escape does, leaving the cursor hidden.
            Click("ClosePauseMenu");
            Frames(0.1f);
            Assert.Equal(0, Alpha("PauseMenu"));
            Assert.False(Cursor.visible);

            Input.PressKey(KeyCode.Escape);
            Frames(0.1f);
            // Disconnecting from the pause menu stops the host's server, returns to the connection
            // panel and drops Bob.
            Click("DisconnectFromServer");
            Frames(0.2f);
            Assert.False(NetworkServer.active);
            Assert.NotNull(Find<ConnectionPanel>());
            Assert.False(_bob.IsConnected);
        }

        // ---- 5. HUD ----

        [Fact]
        public void HudShowsTheClassOnSpawnTheWinnerAndTheDeathScreen()
        {
            HostWithBob();
            SpawnAs(HostMember.Username, PlayerClass.Guard);
            Frames(0.3f);
            Assert.Equal("YOU ARE Guard", Text("YouAreText"));
            Assert.Equal(1, Alpha("OnSpawn"));
            // Kept so that, after the round ends, the test can check that the spawn notice was
            // deactivated.
            var onSpawn = Find<CanvasGroup>("OnSpawn").gameObject;

            Pick(HostMember.Username);
            // Setting the host's own health to 0 brings up the death screen, which is gone 4
            // later.
            Ui<InputField>("_healthValue").text = "0";
            Command("SetHealth");
            Frames(0.3f);
            Assert.Equal(1, Alpha("DeathScreen"));
            Frames(4f);
            Assert.Equal(0, Alpha("DeathScreen"));

            Command("StartRound");
            Command("EndRound");
            Frames(0.3f);
            Assert.Equal("NOBODY WON", Text("WinnerText"));
            Assert.Equal(1, Alpha("OnRoundEnd"));
            Frames(8f); // the round ended just after the spawn: its notice goes too
            Assert.False(onSpawn.activeSelf);
        }

        [Fact]
        public void HintsAndItemUseShowOnTheHud()
        {
            HostWithBob();
            SpawnAs(HostMember.Username, PlayerClass.DClass);
            Ui<Dropdown>("_selectedItem").value = 7; // "Heal kit"
            // Seven heal kits are more than the inventory holds, so the tooltip shows the
            // full_inventory hint. It is mid-fade-in at once, fully white after 1.1 and clear 4
            // later.
            for (int i = 0; i < 7; i++)
                Command("GiveItem");
            var tooltip = Find<Text>("Tooltip");
            Assert.Equal(Localization.GetText("full_inventory"), tooltip.text);
            Assert.InRange(tooltip.color.a, 0.05f, 0.95f); // fading in
            Frames(1.1f);
            Assert.Equal(Color.white, tooltip.color);
            Frames(4f);
            Assert.Equal(Color.clear, tooltip.color);

            Input.PressKey(KeyCode.Tab);
            Frames(0.1f);
            // Slot0 is selected with a left-button pointer-down, and mouse button 1 then uses the
            // heal kit.
            Find<InventorySlotUI>("Slot0").OnPointerDown(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
            Frames(0.2f);
            Input.ClickMouse(1);
            Frames(0.5f);
            Assert.Equal(Localization.GetText("use_healkit"), Text("UseTitle"));
            Assert.Equal(1, Alpha("UseItemUI"));
            // Half a second in, the fill is between 0.05 and 0.2, which puts a full use at roughly
            // 2.5 to 10. Five later, the panel is hidden and the fill image disabled.
            Assert.InRange(Find<Image>("UseProgress").fillAmount, 0.05f, 0.2f);
            Frames(5f);
            Assert.Equal(0, Alpha("UseItemUI"));
            Assert.False(Find<Image>("UseProgress").enabled);
        }

        [Fact]
        public void ItemUseShowsOneUseAtATime()
        {
            // Posting DisplayUsing straight to the event bus skips items and sign-in. A second
            // post while the grenade use is shown is ignored, but once the panel has hidden, the
            // next post is shown.
            HostWithBob(signIn: false);
            EventBus<UseItemType>.Post(EventId.DisplayUsing, UseItemType.ThrowGrenade);
            Frames(0.5f);
            EventBus<UseItemType>.Post(EventId.DisplayUsing, UseItemType.UseHealKit);
            Assert.Equal(Localization.GetText("use_throw_grenade"), Text("UseTitle"));
            Frames(1f);
            Assert.Equal(0, Alpha("UseItemUI"));
            EventBus<UseItemType>.Post(EventId.DisplayUsing, UseItemType.UseHealKit);
            Assert.Equal(Localization.GetText("use_healkit"), Text("UseTitle"));
        }

        [Fact]
        public void MessageBoxShowsOneMessageAtATime()
        {
            Program.Boot();
            Frames(0.1f);
            // Two failing attempts queue two messages: the empty address shows first, and the
            // empty port appears only after the first is dismissed. A second click then hides the
            // box.
            DirectConnect("", "7777");
            DirectConnect("127.0.0.1", "");
            Frames(0.5f);
            Assert.Equal(Localization.GetText("ip_address_empty"), Text("MessageDescription"));
            Assert.Equal(1, Alpha("MessageBox"));

            Click("MessageButton");
            Frames(0.5f);
            Assert.Equal(Localization.GetText("port_empty"), Text("MessageDescription"));
            Assert.Equal(1, Alpha("MessageBox"));
            Click("MessageButton");
            Frames(0.5f);
            Assert.Equal(0, Alpha("MessageBox"));
        }

        [Fact]
        public void LoadingPanelShowsTheConnectingMessageAndHidesIt()
        {
            Program.Boot();
            Frames(0.1f);
            var status = Find<LoadingUI>().Get("statusText");
            DirectConnect("127.0.0.1", "7790"); // nothing listens there: the attempt fails and the panel hides
            Assert.Equal(Localization.GetText("connecting_to_server"), ((Text)status).text);
            Frames(0.5f);
            Assert.Equal(0, Find<LoadingUI>().GetComponentInChildren<CanvasGroup>().alpha);

            // A connection that succeeds leaves the loading panel hidden as well.
            ConnectToRemote(7791);
            Assert.Equal(0, Find<LoadingUI>().GetComponentInChildren<CanvasGroup>().alpha);
            Assert.True(NetworkClient.isConnected);
        }
    }
}
