// Player jobs (issue 5): movement, inventory, items, SCP-173, SCP-939, health, death, spectating, escape.
using System.Linq;
using FacilityManager.Behaviours;
using FacilityManager.Example;
using FacilityManager.Client;
using FacilityManager.Server;
using FacilityManager.UI;
using Mirror;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.VFX;
using Xunit;
using Left = UnityEngine.EventSystems.PointerEventData.InputButton;

namespace FacilityManager.Tests
{
    /// <summary>
    /// Each test hosts the game, adds other players through Program.Join, moves them with Place,
    /// and advances time with Frames and Engine.Step. Positions are chosen around a wall at z 10 in
    /// the scene.
    /// </summary>
    public class PlayerTests : GameTest
    {
        /// <summary>
        /// Mouse divides degrees by this value, so asking for 90 degrees sets the axis to about
        /// 25.35 for one step. The assertions then require the game to turn that many degrees.
        /// </summary>
        private const float Sensitivity = 3.55f;

        /// <summary>Another game instance joins and is spawned as the given class.</summary>
        private static Member Join(PlayerClass playerClass, out RemoteClient client)
        {
            // A second game instance joins on port 7777. Its member is taken to be the last in
            // Members.
            client = Program.Join(7777, "Other");
            Frames(0.2f);
            var member = Game.Session.Members.Last();
            member.SpawnAs(playerClass);
            Frames(0.2f);
            return member;
        }

        private static void Place(Component player, Vector3 position, float yaw = 0)
        {
            // The transform is set directly. The 0.2 s of frames lets movement and sight checks
            // see the new spot.
            player.transform.position = position;
            player.transform.rotation = Quaternion.Euler(0, yaw, 0);
            Frames(0.2f);
        }

        private static void Mouse(string axis, float degrees)
        {
            // The axis is held for a single 0.05 s step and then cleared, so the turn is applied
            // once.
            Input.SetAxis(axis, degrees / Sensitivity);
            Engine.Step(0.05f);
            Input.SetAxis(axis, 0);
            Frames(0.1f);
        }

        private static void Press(KeyCode key, float seconds = 0.2f)
        {
            Input.PressKey(key);
            Frames(seconds);
        }

        private static void ClickSlot(int slot, Left button = Left.Left)
        {
            // The pointer handler is called directly with a null EventSystem, so no raycast or UI
            // input is involved.
            Find<InventorySlotUI>("Slot" + slot).OnPointerDown(new PointerEventData(null) { button = button });
            Frames(0.2f);
        }

        private static void Click(int button, float seconds = 0.2f)
        {
            Input.ClickMouse(button);
            Frames(seconds);
        }

        private static int Count<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().Length;

        [Fact]
        public void HumanWalksSprintsJumpsAndLooksAround()
        {
            var player = HostAs<HumanPlayer>(PlayerClass.Guard);
            Place(player, Vector3.zero);
            var animator = player.GetComponent<Animator>();
            var steps = player.GetComponent<AudioSource>();

            Mouse("Mouse X", 90);
            Assert.Equal(90, player.transform.eulerAngles.y, 1);
            // −200 degrees goes past the limit, so the pitch clamps at 90. The +90 after it brings
            // the view back to level.
            Mouse("Mouse Y", -200);
            Assert.Equal(90, Find<MouseLook>().transform.localEulerAngles.x, 1);
            Mouse("Mouse Y", 90);

            Input.SetAxis("Vertical", 1);
            // After the 90 degree turn the player faces +x. One second of walking reaches x 2,
            // with playerSpeed 2.
            Frames(1);
            Assert.Equal(2, player.transform.position.x, 1);
            Assert.Equal(0, player.transform.position.z, 1);
            Assert.Equal(2, animator.GetFloat("playerSpeed"), 2);
            Assert.True((bool)player.GetComponent<HumanMovement>().Get("_isMoving"));
            Input.SetKey(KeyCode.LeftShift, true);
            // The sprinting second adds about 3 more units, ending near x 5.
            Frames(1);
            Assert.Equal(5, player.transform.position.x, 1);
            Input.SetKey(KeyCode.LeftShift, false);
            Input.SetAxis("Vertical", 0);
            Frames(0.2f);
            Assert.Equal(0, animator.GetFloat("playerSpeed"));
            Assert.False((bool)player.GetComponent<HumanMovement>().Get("_isMoving"));

            // The play count is taken before the jump. Landing must add exactly one play, of the
            // clip named landing.
            int landings = steps.PlayCount;
            Press(KeyCode.Space, 0.3f);
            Assert.True(player.transform.position.y > 1);
            Assert.Contains("Jump", animator.Triggers);
            Frames(1.2f);
            Assert.True(player.transform.position.y < 0.1f);
            Assert.Equal(landings + 1, steps.PlayCount);
            Assert.Equal("landing", steps.LastPlayed.name);
        }

        [Fact]
        public void BlockedPausedAndWalledPlayersStandStill()
        {
            var player = HostAs<HumanPlayer>(PlayerClass.Guard);
            Place(player, new Vector3(0, 0, 8));
            var movement = player.GetComponent<HumanMovement>();

            // While movement is blocked, neither held Vertical input nor a jump moves the player,
            // and the animator speed stays 0.
            movement.IsMovementBlocked = true;
            Input.SetAxis("Vertical", 1);
            Press(KeyCode.Space, 0.5f);
            Assert.Equal(8, player.transform.position.z, 2);
            Assert.True(player.transform.position.y < 0.1f);
            Assert.Equal(0, player.GetComponent<Animator>().GetFloat("playerSpeed"));

            movement.IsMovementBlocked = false;
            // Two seconds of walking from z 8 would pass z 10. The wall stops the player between 9
            // and 9.6.
            Frames(2);
            Assert.InRange(player.transform.position.z, 9, 9.6f); // the wall at z 10 stops it
            Input.SetAxis("Vertical", 0);

            // While paused, backward input and mouse movement must change nothing. After Escape
            // again, the mouse turns the player.
            Press(KeyCode.Escape);
            Assert.True(ClientManager.Ui.IsGamePaused);
            float z = player.transform.position.z;
            Input.SetAxis("Vertical", -1);
            Frames(0.5f);
            Input.SetAxis("Vertical", 0);
            Assert.Equal(z, player.transform.position.z, 3);
            Mouse("Mouse X", 90);
            Assert.Equal(0, player.transform.eulerAngles.y, 1);
            Press(KeyCode.E);
            Press(KeyCode.Escape);
            Assert.False(ClientManager.Ui.IsGamePaused);
            Mouse("Mouse X", 90);
            Assert.Equal(90, player.transform.eulerAngles.y, 1);
        }

        [Fact]
        public void SpectatorFliesAndGlidesToAStop()
        {
            var spectator = HostAs<Spectator>(PlayerClass.Spectator);
            // The spectator appears 10 units up at the origin.
            Assert.Equal(new Vector3(0, 10, 0), spectator.transform.position);
            Input.SetAxis("Vertical", 1);
            Frames(0.5f);
            Input.SetAxis("Vertical", 0);
            float released = spectator.transform.position.z;
            Assert.True(released > 0.5f);
            Frames(1);
            float glided = spectator.transform.position.z;
            // After release the spectator keeps gliding, at least 0.1 farther in the next second.
            Assert.True(glided > released + 0.1f);
            Frames(2);
            // Two more seconds must not change z after rounding to a whole number. The next second
            // then holds it to two decimals at the same height.
            Assert.Equal(glided, spectator.transform.position.z, 0);
            float stopped = spectator.transform.position.z;
            Frames(1);
            Assert.Equal(stopped, spectator.transform.position.z, 2);
            Assert.Equal(10, spectator.transform.position.y, 2);
        }

        [Fact]
        public void InventoryTakesSelectsDropsAndShowsItems()
        {
            var player = HostAs<HumanPlayer>(PlayerClass.Guard);
            var inventory = player.Inventory;
            // A guard starts with these three items in slots 0 to 2.
            Assert.Equal(new[] { ItemType.Keycard, ItemType.Flashlight, ItemType.Battery }, inventory.Slots.Select(s => s.Item.Type));

            Press(KeyCode.Tab);
            Assert.Equal(1, Alpha("InventoryUI"));
            var slot0 = Find<InventorySlotUI>("Slot0");
            // Slot 0 must show the icon of the keycard's variant 2.
            Assert.Same(Game.Items.GetItemDefinition(ItemType.Keycard).Variants[2].InventoryIcon,
                slot0.GetComponentInChildren<RawImage>().texture);
            Find<InventorySlotUI>("Slot1").OnPointerEnter(null);
            Assert.Equal("Flashlight", Text("ItemTitle"));

            // Selecting a slot closes the inventory and tints that slot red. Selecting another
            // slot turns the first back to white.
            ClickSlot(1);
            Assert.Equal(0, Alpha("InventoryUI"));
            Assert.Equal(ItemType.Flashlight, inventory.SelectedItem.Type);
            Assert.Equal(Color.red, Find<Image>("Slot1").color);
            ClickSlot(0);
            Assert.Equal(ItemType.Keycard, inventory.SelectedItem.Type);
            Assert.Equal(Color.white, Find<Image>("Slot1").color);
            Assert.Equal(Color.red, Find<Image>("Slot0").color);
            var triggers = player.GetComponent<Animator>().Triggers;
            // Switching items fires a hide trigger between the two pick-up triggers.
            Assert.Equal(new[] { "PickupFlashlight", "HideItem", "PickupKeycard" }, triggers.TakeLast(3));

            // At this spot, looking 52 degrees down aims at the grenade pickup. E removes it, and
            // the grenade takes slot 3.
            Place(player, new Vector3(-10, 0, -1.2f));
            Mouse("Mouse Y", -52);
            Press(KeyCode.E);
            Assert.Null(Find<ItemDrop>("GrenadePickup"));
            Assert.Equal(ItemType.Grenade, inventory.Slots.Last().Item.Type);
            Press(KeyCode.Tab);
            Assert.Equal("Grenade", Localization(3));
            Press(KeyCode.Tab);

            // Two batteries make six slots. At the next spot the pickup is refused, so the
            // SCP-420-J stays on the floor and the full-inventory tooltip shows.
            HostMember.AddItem(new ItemReference(ItemType.Battery, 0));
            HostMember.AddItem(new ItemReference(ItemType.Battery, 0));
            Place(player, new Vector3(-10, 0, 1.8f));
            Press(KeyCode.E, 0.3f);
            Assert.NotNull(Find<ItemDrop>("Scp420JPickup"));
            Assert.Equal(6, inventory.Slots.Count());
            Assert.Equal("Your inventory is full", Text("Tooltip"));

            // T drops the selected keycard and clears the selection. The newest ItemDrop found is
            // taken as that keycard.
            Press(KeyCode.T);
            Assert.Equal(5, inventory.Slots.Count());
            Assert.Null(inventory.SelectedItem);
            Assert.Equal(Color.white, Find<Image>("Slot0").color);
            var dropped = UnityEngine.Object.FindObjectsOfType<ItemDrop>().Last();
            Assert.Equal(ItemType.Keycard, dropped.Reference.Type);
            // After the drop the slots shift, so slot 0 holds the flashlight. A right click drops
            // it near the player, and a battery becomes first.
            ClickSlot(0, Left.Right);
            Assert.Equal(ItemType.Battery, inventory.Slots.First().Item.Type);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<ItemDrop>(), d => d.Reference.Type == ItemType.Flashlight
                && Vector3.Distance(d.transform.position, player.transform.position) < 2);
            // The same RawImage now shows the battery's icon, so icons follow the shifted slots.
            Assert.Same(Game.Items.GetItemDefinition(ItemType.Battery).Variants[0].InventoryIcon,
                slot0.GetComponentInChildren<RawImage>().texture);
        }

        /// <summary>
        /// This hovers the slot and returns the item title shown.
        /// </summary>
        private static string Localization(int slot)
        {
            Find<InventorySlotUI>("Slot" + slot).OnPointerEnter(null);
            return Text("ItemTitle");
        }

        [Fact]
        public void HumanLeavingTheRoundDropsEverything()
        {
            Host();
            Join(PlayerClass.Guard, out var client);
            int drops = Count<ItemDrop>();
            client.Disconnect();
            Frames(0.2f);
            // A guard who leaves drops all three starting items.
            Assert.Equal(drops + 3, Count<ItemDrop>());
        }

        [Fact]
        public void SelectedKeycardShowsItsTextureInHand()
        {
            var player = HostAs<HumanPlayer>(PlayerClass.Guard);
            ClickSlot(0);
            Assert.Equal("Keycard2", player.GetComponentInChildren<PlayerRagdoll>().transform.Find("Keycard")
                .GetComponent<MeshRenderer>().sharedMaterial.name);
        }

        [Fact]
        public void FlashlightDrainsWhileHeldAndReloadsFromABattery()
        {
            var player = HostAs<HumanPlayer>(PlayerClass.Guard);
            var light = player.GetComponentInChildren<Light>();
            ClickSlot(1);
            var flashlight = player.Inventory.SelectedItem;
            Assert.True(light.enabled);
            // Held for 5 s plus the click frames, the working time falls into 114–115.
            Frames(5);
            Assert.InRange((float)flashlight.Get("_workingTime"), 114, 115);
            ClickSlot(0);
            Assert.False(light.enabled);
            // Once another item is selected, the light is off and the working time stays frozen.
            float kept = (float)flashlight.Get("_workingTime");
            Frames(3);
            Assert.Equal(kept, (float)flashlight.Get("_workingTime"));

            ClickSlot(1);
            Frames(2);
            // R starts the reload within 0.4 s. The battery is gone, the use UI is visible, and
            // interaction is blocked.
            Press(KeyCode.R, 0.4f);
            Assert.DoesNotContain(player.Inventory.Slots, s => s.Item.Type == ItemType.Battery);
            Assert.Equal("Reloading the flashlight", Text("UseTitle"));
            Assert.Equal(1, Alpha("UseItemUI"));
            Assert.False(player.CanInteract);
            // Selecting another slot during the reload is refused, so the flashlight stays
            // selected.
            ClickSlot(0);
            Assert.Same(flashlight, player.Inventory.SelectedItem);
            Frames(6);
            Assert.True(player.CanInteract);
            // Six seconds later the reload has ended, with working time back at 119–120 and the
            // light on.
            Assert.InRange((float)flashlight.Get("_workingTime"), 119, 120);
            Assert.True(light.enabled);

            Press(KeyCode.R);
            Assert.Equal("You have no battery to reload with", Text("Tooltip"));
            // The flashlight then runs until its time is spent, and the light goes off.
            Frames(121, 1);
            Assert.False(light.enabled);
        }

        [Fact]
        public void HealKitHealsAfterFiveSecondsUpToTheMaximumAndEnds420J()
        {
            var player = HostAs<HumanPlayer>(PlayerClass.Guard);
            HostMember.AddItem(new ItemReference(ItemType.HealKit, 0));
            HostMember.AddItem(new ItemReference(ItemType.HealKit, 0));
            // 70 damage leaves 30 health. The SCP-420-J buff is active so the test can check that
            // healing ends it.
            player.Hurt(70, PlayerClass.Scp939);
            player.GetComponent<SCP420JBuff>().Activate();
            Frames(1);
            var volume = Find<FPAnimations>().transform.Find("Volume420J");
            // Slot 3 is the first heal kit, after the three starting items.
            ClickSlot(3);

            // A left click does nothing with a heal kit, so CanInteract stays true.
            Click(0);
            Assert.True(player.CanInteract);
            // With the right click, health is still 30 at 4.7 s and the kit is kept. By 5.1 s
            // health is 90 and the kit is used: +60.
            Click(1, 4.7f);
            Assert.Equal("Using the heal kit", Text("UseTitle"));
            Assert.Equal(30, player.Health);
            Assert.Equal(5, player.Inventory.Slots.Count());
            Frames(0.4f);
            Assert.Equal(90, player.Health);
            Assert.Equal(4, player.Inventory.Slots.Count());
            Frames(1);
            Assert.True(volume.localPosition.z < -0.05f);

            // The second kit shifts into slot 3. 90 + 60 is capped at 100.
            ClickSlot(3);
            Click(1, 5.1f);
            Assert.Equal(100, player.Health);
            Assert.Equal(3, player.Inventory.Slots.Count());
        }

        [Fact]
        public void Scp420JShowsItsEffectAfterSixSeconds()
        {
            var player = HostAs<HumanPlayer>(PlayerClass.Guard);
            HostMember.AddItem(new ItemReference(ItemType.Scp420J, 0));
            var volume = Find<FPAnimations>().transform.Find("Volume420J");
            ClickSlot(3);
            // At 5.8 s the item is still unused. About 1.2 s later it is consumed and the volume
            // is active.
            Click(1, 5.8f);
            Assert.Equal("Using SCP-420-J", Text("UseTitle"));
            Assert.Equal(4, player.Inventory.Slots.Count());
            Assert.False(volume.gameObject.activeSelf);
            Frames(1.2f);
            Assert.Equal(3, player.Inventory.Slots.Count());
            Assert.True(volume.gameObject.activeSelf);
            Assert.InRange(volume.localPosition.z, -0.29f, -0.01f);
        }

        [Fact]
        public void GrenadeIsThrownFarOrNearFromHeadHeight()
        {
            var player = HostAs<HumanPlayer>(PlayerClass.Guard);
            // Yaw 90 faces +x, so throw velocities point along x.
            Place(player, new Vector3(0, 0, 2), 90);
            HostMember.AddItem(new ItemReference(ItemType.Grenade, 0));
            HostMember.AddItem(new ItemReference(ItemType.Grenade, 0));
            ClickSlot(3);
            // With the left click, nothing is thrown at 1.1 s and interaction is blocked. By 1.3 s
            // the grenade exists and interaction is back.
            Click(0, 1.1f);
            Assert.Equal("Throwing the grenade", Text("UseTitle"));
            Assert.Null(Find<GrenadeEntity>());
            Assert.False(player.CanInteract);
            Frames(0.2f);
            var far = Find<GrenadeEntity>();
            Assert.True(player.CanInteract);
            // The grenade starts within 1 unit of the local point (0.1, 1.65, 0), near head
            // height.
            Assert.True(Vector3.Distance(player.transform.TransformPoint(0.1f, 1.65f, 0), far.transform.position) < 1);
            Assert.Equal(new Vector3(10, 3, 0), far.GetComponent<Rigidbody>().velocity, new VectorComparer(0.5f));

            ClickSlot(3);
            // The right-click throw is slower and flatter, about (3, 2, 0). Using two grenades
            // leaves three slots.
            Click(1, 1.3f);
            var near = UnityEngine.Object.FindObjectsOfType<GrenadeEntity>().Single(g => g != far);
            Assert.Equal(new Vector3(3, 2, 0), near.GetComponent<Rigidbody>().velocity, new VectorComparer(0.5f));
            Assert.Equal(3, player.Inventory.Slots.Count());
        }

        [Fact]
        public void GrenadeExplosionHurtsIgnitesPushesAndShows()
        {
            var player = HostAs<HumanPlayer>(PlayerClass.Guard);
            Place(player, new Vector3(0, 0, 2));
            // Both joined players stand 2 units to either side at z 9. A grenade pickup lies at z
            // 8 and a battery at z 6.5, all ahead of the host at z 2.
            var human = (LivingPlayer)Join(PlayerClass.DClass, out _).PlayerObject;
            var scp = (LivingPlayer)Join(PlayerClass.Scp939, out _).PlayerObject;
            Place(human, new Vector3(2, 0, 9));
            Place(scp, new Vector3(-2, 0, 9));
            Game.Items.Spawn(new ItemReference(ItemType.Grenade, 0), new Vector3(0, 0.5f, 8), Quaternion.identity);
            Game.Items.Spawn(new ItemReference(ItemType.Battery, 0), new Vector3(0, 0.5f, 6.5f), Quaternion.identity);
            HostMember.AddItem(new ItemReference(ItemType.Grenade, 0));
            // The last Rigidbody found is taken as the battery just spawned.
            var battery = UnityEngine.Object.FindObjectsOfType<Rigidbody>().Last();
            ClickSlot(3);

            // The host faces +z. After 2.3 s the grenade is thrown and has hit the wall.
            Click(0, 1.3f + 1);
            var grenade = Find<GrenadeEntity>();
            Assert.True(grenade.GetComponent<AudioSource>().PlayCount > 0); // it hit the wall
            Frames(1.8f);
            Vector3 at = grenade.transform.position;
            // Health is still full 1.8 s later. After 0.4 s more the grenade is destroyed, so
            // Unity's bool check is false.
            Assert.Equal(100, human.Health);
            Frames(0.4f);
            Assert.False(grenade);
            // Damage falls linearly from 100 to 0 at 4 units, times the multiplier, with the int
            // cast truncating. Distance 2 with multiplier 2 gives 100·2/4·2 = 100. Distance 2.5
            // with multiplier 1 gives 37.5, so 37.
            int Damage(Component target, int multiplier) =>
                (int)(100 * (4 - Vector3.Distance(target.transform.position, at)) / 4 * multiplier);
            Assert.Equal(100 - Damage(human, 2), human.Health);
            // SCP-939 starts at 1500 and takes the plain amount, while a human takes double.
            Assert.Equal(1500 - Damage(scp, 1), scp.Health);
            // The thrower at z 2 is left unhurt.
            Assert.Equal(100, player.Health);
            // The floor grenade near the blast becomes a live GrenadeEntity credited to the Guard.
            // It is no longer an ItemDrop.
            var chained = Find<GrenadeEntity>();
            Assert.Equal(PlayerClass.Guard, chained.Get("_throwerClass"));
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<ItemDrop>(), d => d.Reference.Type == ItemType.Grenade && d.name != "GrenadePickup");
            // The blast pushes the battery toward −z, away from the explosion.
            Assert.True(battery.velocity.z < -1);
            var effect = Find<VisualEffect>("ExplosionEffect");
            Assert.Equal(1, effect.PlayCount);
            // The effect plays once and is unparented, so it can outlive the destroyed grenade.
            Assert.Null(effect.transform.parent);
        }

        [Fact]
        public void Scp173IsStoppedByAnOpenEyedLookInSightAndBlinks()
        {
            var player = HostAs<HumanPlayer>(PlayerClass.Guard);
            var scp = (Scp173)Join(PlayerClass.Scp173, out _).PlayerObject;
            // The human at z 6 faces +z, with SCP-173 2.5 units ahead and in sight.
            Place(player, new Vector3(0, 0, 6));
            Place(scp, new Vector3(0, 0, 8.5f));
            Assert.Equal(0.4f, WaitForBlink(scp), 1);
            Frames(0.1f);
            Assert.True(scp.Movement.IsMovementBlocked);
            Place(scp, new Vector3(0, 0, 10.5f)); // behind the wall
            Assert.False(scp.Movement.IsMovementBlocked);
            Place(scp, new Vector3(0, 0, 8.5f));
            // Turning 180 degrees looks away and frees SCP-173. Turning back holds it again.
            Mouse("Mouse X", 180);
            Frames(0.2f);
            Assert.False(scp.Movement.IsMovementBlocked);
            Mouse("Mouse X", 180);
            Assert.True(scp.Movement.IsMovementBlocked);
            Assert.Equal(0.4f, WaitForBlink(scp), 1);
            Frames(0.2f);
            Assert.True(scp.Movement.IsMovementBlocked);
            // The first SCP-173 moves behind the human, while the second stands in view and must
            // be held.
            var second = (Scp173)Join(PlayerClass.Scp173, out var secondClient).PlayerObject;
            Place(scp, new Vector3(0, 0, 3)); // the first listed is behind the human
            Place(second, new Vector3(0, 0, 8.5f));
            Assert.True(second.Movement.IsMovementBlocked);
            scp.Hurt(5000, PlayerClass.Guard); // the first listed is dead, its member yet to respawn
            Frames(0.2f);
            Assert.True(second.Movement.IsMovementBlocked);

            var announcer = Find<AudioSource>("AnnouncerAudio");
            int said = announcer.PlayCount;
            // When the second client leaves, Scp173Contained is announced exactly once.
            secondClient.Disconnect();
            Frames(0.2f);
            Assert.Equal((said + 1, "Scp173Contained"), (announcer.PlayCount, announcer.LastPlayed.name));
        }

        /// <summary>Steps through the next blink (all eyes shut: the look no longer holds SCP-173); returns how long it lasted.</summary>
        private static float WaitForBlink(Scp173 scp)
        {
            // The value stays −1 until the first step with every player blinking. The loop allows
            // at most 100 steps, 5 s of game time.
            float shut = -1;
            for (int i = 0; i < 100; i++)
            {
                Engine.Step(0.05f);
                if (SculptureStopper.PlayersBlinking && shut < 0)
                    shut = Time.time;
                // After 0.15 s of blink, SCP-173 must be free on every step until the blink ends.
                if (shut >= 0 && SculptureStopper.PlayersBlinking && Time.time > shut + 0.15f)
                    Assert.False(scp.Movement.IsMovementBlocked);
                if (shut >= 0 && !SculptureStopper.PlayersBlinking)
                    return Time.time - shut;
            }
            // If no full blink happens in time, −1 is returned and the caller's comparison with
            // 0.4 fails.
            return -1;
        }

        [Fact]
        public void Scp173SnapsTheNeckOfAHumanInReach()
        {
            var scp = HostAs<Scp173>(PlayerClass.Scp173);
            var human = Join(PlayerClass.Scientist, out var client);
            Place(scp, Vector3.zero);
            Place(human.PlayerObject, new Vector3(0, 0, 3.5f));
            // At 3.5 units the click misses. At 1.5 it kills, and the member's PlayerObject
            // becomes null.
            Click(0);
            Assert.NotNull(human.PlayerObject);
            Place(human.PlayerObject, new Vector3(0, 0, 1.5f));
            Click(0);
            Assert.Null(human.PlayerObject);
            // The victim's client gets exactly one death message, the sound plays once, and the
            // kill is recorded as SCP-173 on a Scientist.
            Assert.Single(client.ReceivedOf<DisplayDeathMessage>());
            Assert.Equal(1, Find<AudioSource>("NeckSnapAudio").PlayCount);
            Assert.Contains(new SessionSummary.Kill(PlayerClass.Scp173, PlayerClass.Scientist), Game.Session.Summary.Kills);
        }

        [Fact]
        public void Scp939BitesWithACooldownAndSeesOnlyMovingOrCloseHumans()
        {
            var scp = HostAs<Scp939>(PlayerClass.Scp939);
            var human = (HumanPlayer)Join(PlayerClass.DClass, out var client).PlayerObject;
            Place(scp, new Vector3(0, 0, 8.5f));
            Place(human, new Vector3(0, 0, 10.7f)); // behind the wall, within reach
            // Through the wall, even within reach, the bite does nothing.
            Click(0);
            Assert.Equal(100, human.Health);
            Place(scp, Vector3.zero);
            Place(human, new Vector3(0, 0, 1.5f));
            // At 1.5 units the bite takes 45, and the victim's client is sent the new 55.
            Click(0);
            Assert.Equal(55, human.Health);
            Assert.Equal(55, client.ReceivedOf<UpdateHealthMessage>().Last().Health);
            Assert.Contains("Bite", scp.GetComponent<Animator>().Triggers);
            // This click comes 0.2 s after the bite and is refused by the cooldown. 2.5 s later
            // the next bite lands: 55 → 10.
            Click(0, 2);
            Assert.Equal(55, human.Health);
            Frames(0.5f);
            Click(0);
            Assert.Equal(10, human.Health);

            var body = human.GetComponentInChildren<PlayerRagdoll>().transform.Find("Body").GetComponent<MeshRenderer>();
            // The body renderer follows what SCP-939 sees. A still human is hidden at 1.5 and 3
            // units but shown at 0.8.
            Assert.False(body.enabled);
            Place(human, new Vector3(0, 0, 0.8f));
            Assert.True(body.enabled);
            Place(human, new Vector3(0, 0, 3));
            Assert.False(body.enabled);
            // The human's client reports that it walks (its movement command, as its own Update sends it).
            typeof(MovementBehaviour).GetMethod("CmdUpdateMovingState", System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Instance).Invoke(human.GetComponent<HumanMovement>(), new object[] { 2f, true });
            Frames(0.1f);
            // Once the human reports moving, the body shows even at 3 units.
            Assert.True(body.enabled);

            // The host leaving SCP-939 to become a Spectator announces containment and shows the
            // body again.
            HostMember.SpawnAs(PlayerClass.Spectator);
            Frames(0.2f);
            Assert.Equal("Scp939Contained", Find<AudioSource>("AnnouncerAudio").LastPlayed.name);
            Assert.True(body.enabled);
        }

        [Fact]
        public void HealthBarFollowsHealthAndDeathLeadsToSpectating()
        {
            Host();
            Game.Session.StartSession();
            Frames(0.3f);
            // After StartSession the host's object is cast to HumanPlayer.
            var player = (HumanPlayer)HostMember.PlayerObject;
            var model = player.GetComponentInChildren<PlayerRagdoll>();
            Assert.Equal("HP: 100", Text("HealthText"));

            player.Hurt(30, PlayerClass.Scp939);
            Frames(0.7f);
            Assert.Equal("HP: 70", Text("HealthText"));
            // At 70 of 100 health, after 0.7 s the bar fill lies between 0.69 and 0.74.
            Assert.InRange(Find<Image>("HealthBarProgress").fillAmount, 0.69f, 0.74f);

            player.Hurt(100, PlayerClass.Scp939);
            // Kills.Single below proves the second same-frame hit records no kill.
            player.Hurt(10, PlayerClass.Scp173); // a second hit in the same frame: dead already
            Frames(0.5f);
            Assert.Equal("HP: 0", Text("HealthText"));
            // The player object is destroyed, the death screen is shown, and the ragdoll model
            // survives with no parent.
            Assert.False(player);
            Assert.Equal(1, Alpha("DeathScreen"));
            Assert.True(model);
            Assert.Null(model.transform.parent);
            Assert.Equal(new SessionSummary.Kill(PlayerClass.Scp939, HostMember.Class), Game.Session.Summary.Kills.Single());
            Assert.Equal(SessionState.Finished, Game.Session.State);
            // After 3.9 s more the death screen has faded out.
            Frames(3.9f);
            Assert.Equal(0, Alpha("DeathScreen"));

            // A click after death spawns a Spectator, and the health UI is disabled.
            Click(0, 0.3f);
            Assert.IsType<Spectator>(HostMember.PlayerObject);
            Assert.False(Find<Text>("HealthText").enabled);
            Assert.False(Find<Image>("HealthBarProgress").enabled);
        }

        [Fact]
        public void HumanEscapingBecomesASpectatorAndEndsTheRound()
        {
            var scp = HostAs<Scp939>(PlayerClass.Scp939);
            // At z −10 the host's SCP-939 is out of the way, and no escapes are counted before the
            // session starts.
            Place(scp, new Vector3(0, 0, -10));
            Assert.IsType<Scp939>(HostMember.PlayerObject);
            Assert.Equal(0, Game.Session.Summary.Escapes);
            Game.Session.StartSession();
            Frames(0.3f);

            // From (3, 0, 0), walking backward for 5.5 s reaches the escape. The host then becomes
            // a Spectator, the round finishes, and the human side wins.
            Place(HostMember.PlayerObject, new Vector3(3, 0, 0));
            Input.SetAxis("Vertical", -1);
            Frames(5.5f);
            Input.SetAxis("Vertical", 0);
            Assert.IsType<Spectator>(HostMember.PlayerObject);
            Assert.Equal(1, Game.Session.Summary.Escapes);
            Assert.Equal(SessionState.Finished, Game.Session.State);
            Assert.Contains("HUMAN", Text("WinnerText"));
        }

        private class VectorComparer : System.Collections.Generic.IEqualityComparer<Vector3>
        {
            private readonly float _tolerance;
            public VectorComparer(float tolerance) => _tolerance = tolerance;
            /// <summary>
            /// Two vectors are equal when their distance is within the tolerance, for example (10,
            /// 3, 0) and (10.3, 3.2, 0) at 0.5.
            /// </summary>
            public bool Equals(Vector3 a, Vector3 b) => (a - b).magnitude <= _tolerance;
            /// <summary>
            /// A constant hash keeps vectors that Equals treats as equal from being hashed apart.
            /// </summary>
            public int GetHashCode(Vector3 v) => 0;
        }
    }
}
