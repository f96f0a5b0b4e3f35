// The example program doing the engine's part (building what the scenes would hold): the game scene's client side and HUD.
using System;
using System.Linq;
using System.Reflection;
using FacilityManager.Client;
using FacilityManager.Server;
using FacilityManager.UI;
using FacilityManager.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the local player's side of the game scene: mouse look with the camera under it,
        /// one canvas holding every HUD piece, first-person animations and presence, then a
        /// "Client" object whose ClientManager and GameUI are wired to the pieces built here. The
        /// admin passed in is the AdminPanel that BuildManagers put on the Game object, so the
        /// admin UI drives that same component.
        /// </summary>
        private static void BuildClient(AdminPanel admin)
        {
            var look = Obj("MouseLook");
            // The boxcast origin is a point at the look object's own position.
            var mouseLook = Add<MouseLook>(look).Set("boxcastOrigin", Point("BoxcastOrigin", look.transform, Vector3.zero));
            // The camera sits in the local player's head: it shares the player layer, which interaction rays skip,
            // and its small collider lets trigger zones see it.
            var camera = Obj("Camera", look.transform, typeof(Camera));
            // The MainCamera tag is what Unity's Camera.main looks up.
            camera.tag = "MainCamera";
            camera.layer = PlayerLayer;
            Box(camera, Vector3.one * 0.2f);

            var canvas = Obj("Canvas", null, typeof(Canvas));
            var c = canvas.transform;
            BuildHealthbar(c);
            // The tooltip animates over 1 s between clear and white; its text starts clear, so
            // nothing shows until it is first animated in.
            var tooltip = Ui<TooltipMessage>("Tooltip", c).Set("animationDuration", 1f).Set("interpolation", Linear())
                .Set("fadeOutColor", Color.clear).Set("fadeInColor", Color.white);
            tooltip.GetComponent<Text>().color = Color.clear;
            BuildUseItemUI(c);
            var stats = Ui<RoundStats>("RoundStats", c);
            // The round stats use two separate faders: one holds the "you are" text, the other the
            // winner text.
            var onSpawn = Fader("OnSpawn", stats.transform);
            var onRoundEnd = Fader("OnRoundEnd", stats.transform);
            stats.Set("_onSpawn", onSpawn).Set("_youAreText", Label("YouAreText", onSpawn.transform))
                .Set("_onRoundEnd", onRoundEnd).Set("_winnerText", Label("WinnerText", onRoundEnd.transform));
            Ui<DeathScreenUI>("DeathScreenUI", c).Set("_deathScreen", Fader("DeathScreen", c));
            var pause = BuildPauseMenu(c);
            var inventory = BuildInventory(c);
            var startRound = BuildStartRound(c);
            BuildAdminPanel(c, admin);

            var fp = Obj("FPAnimations", null, typeof(Animator));
            // The volume420J child is handed to FPAnimations together with a 3 s linear curve.
            Add<FPAnimations>(fp).Set("animationCurve", Linear()).Set("animationLength", 3f)
                .Set("volume420J", Obj("Volume420J", fp.transform));
            Add<InitialPresence>(Obj("InitialPresence")).Set("startType", InitialPresence.Type.InGame);

            var client = Obj("Client");
            // ClientManager and GameUI sit on the same object; GameUI gets the inventory,
            // start-round and pause UIs built above, the tooltip and the canvas.
            Add<ClientManager>(client).Set("_mouseLook", mouseLook);
            Add<GameUI>(client).Set("_inventoryUi", inventory).Set("_startRound", startRound).Set("_pauseMenu", pause)
                .Set("tooltip", tooltip).Set("canvas", canvas.GetComponent<Canvas>());
        }

        /// <summary>
        /// Each color animator runs for a quarter second on a linear curve, going from red at zero
        /// to white when full; the health bar and the vignette each get their own.
        /// </summary>
        private static UIColorAnimator ColorAnimator(Image image) => Add<UIColorAnimator>(image.gameObject)
            .Set("AnimationDuration", 0.25f).Set("interpolationCurve", Linear()).Set("zeroColor", Color.red).Set("fillColor", Color.white);

        /// <summary>
        /// The progress bar and the vignette are separate images, each with its own animator on its
        /// own object, so the two animate independently.
        /// </summary>
        private static void BuildHealthbar(Transform c)
        {
            var healthbar = Ui<Healthbar>("Healthbar", c);
            var bar = Ui<Image>("HealthBarProgress", healthbar.transform);
            var vignette = Ui<Image>("HealthVignette", healthbar.transform);
            healthbar.Set("interpolationCurve", Linear())
                .Set("_healthbarColorAnimator", ColorAnimator(bar)).Set("_healthVinneteAnimator", ColorAnimator(vignette))
                .Set("_healthBarProgress", bar).Set("_healthVinnete", vignette).Set("_healthText", Label("HealthText", healthbar.transform));
        }

        private static void BuildUseItemUI(Transform c)
        {
            var useItem = Ui<UseItemUI>("UseItemUI", c);
            Fade(useItem.GetComponent<UIAlphaAnimator>());
            var progress = Ui<UIFillAnimator>("UseProgress", useItem.transform).Set("interpolationCurve", Linear());
            progress.GetComponent<Image>().fillAmount = 0; // the use bar starts empty
            // UseItemDefinition is a private struct of UseItemUI: build the array (in UseItemType order) by reflection.
            var type = typeof(UseItemUI).GetNestedType("UseItemDefinition", BindingFlags.NonPublic);
            var uses = new (string title, float time)[]
            {
                ("use_reload_flashlight", 6f), ("use_throw_grenade", 1.2f), ("use_healkit", 5f), ("use_scp420j", 6f)
            };
            // The element type is only known at run time, so the array comes from
            // Array.CreateInstance. Activator makes a boxed default struct, FieldInfo.SetValue
            // changes that box in place, and the finished box is copied into the array slot. For
            // example, entry 1 becomes the grenade throw with a 1.2 s using time.
            var definitions = Array.CreateInstance(type, uses.Length);
            for (int i = 0; i < uses.Length; i++)
            {
                object definition = Activator.CreateInstance(type);
                type.GetField("Title").SetValue(definition, uses[i].title);
                type.GetField("UsingTime").SetValue(definition, uses[i].time);
                definitions.SetValue(definition, i);
            }
            useItem.Set("_useItemDefinition", definitions).Set("_progressBar", progress)
                .Set("_progressBarImage", progress.GetComponent<Image>()).Set("_titleText", Label("UseTitle", useItem.transform));
        }

        /// <summary>
        /// The pause menu starts hidden. Its two buttons call PauseMenu methods by name, and the
        /// sensitivity slider is limited to 0.1 through 10.
        /// </summary>
        private static PauseMenu BuildPauseMenu(Transform c)
        {
            var pause = Ui<PauseMenu>("PauseMenu", c);
            Hidden(pause);
            // The player list row is built as a scene object and then turned into the prefab the
            // pause menu instantiates per player.
            var item = Obj("PlayerListItem");
            Add<PlayerListItem>(item).Set("_admIcon", Obj("AdminIcon", item.transform)).Set("username", Label("Username", item.transform));
            pause.Set("playerListItemPrefab", Prefab(item)).Set("playerListRoot", Obj("PlayerList", pause.transform).transform)
                .Set("_connectedCountText", Label("ConnectedCount", pause.transform));
            Btn(pause.transform, pause, nameof(PauseMenu.ClosePauseMenu));
            Btn(pause.transform, pause, nameof(PauseMenu.DisconnectFromServer));
            var sensitivity = Ui<SensetivityLevel>("Sensetivity", pause.transform).GetComponent<Slider>();
            sensitivity.minValue = 0.1f;
            sensitivity.maxValue = 10f;
            return pause;
        }

        /// <summary>
        /// Builds six slots under one root. All slots share one title label and one blank 64x64
        /// icon texture.
        /// </summary>
        private static InventoryUI BuildInventory(Transform c)
        {
            var inventory = Ui<InventoryUI>("InventoryUI", c);
            Hidden(inventory);
            var title = Label("ItemTitle", inventory.transform);
            var slotsRoot = Obj("Slots", inventory.transform).transform; // a slot's sibling index is its inventory index
            var blankIcon = new Texture2D(64, 64);
            // ToArray runs the lambda at once and in order, so Slot0 to Slot5 exist, with their
            // components set, before the array is stored.
            inventory.Set("slots", Enumerable.Range(0, 6).Select(i =>
            {
                var border = Ui<Image>("Slot" + i, slotsRoot);
                return Add<InventorySlotUI>(border.gameObject).Set("_inventoryUi", inventory).Set("blankIcon", blankIcon)
                    .Set("slotImage", Ui<RawImage>("SlotImage", border.transform)).Set("itemTitle", title);
            }).ToArray());
            return inventory;
        }

        private static StartRoundUI BuildStartRound(Transform c)
        {
            var startRound = Ui<StartRoundUI>("StartRoundUI", c);
            Hidden(startRound);
            // The button calls StartRound on this StartRoundUI directly, not by name.
            var button = Btn("StartRoundButton", startRound.transform, startRound.StartRound);
            var timer = Ui<UIFillAnimator>("TimeCircle", startRound.transform).Set("interpolationCurve", Linear());
            startRound.Set("_startRoundButton", button.gameObject).Set("_timeCirclebar", timer)
                .Set("_playersConnectedText", Label("PlayersConnected", startRound.transform));
            return startRound;
        }

        /// <summary>
        /// The controls panel is switched off at the end, so only the password panel shows at
        /// first.
        /// </summary>
        private static void BuildAdminPanel(Transform c, AdminPanel admin)
        {
            var adminUi = Ui<AdminPanelUI>("AdminPanelUI", c);
            var auth = Obj("AuthPanel", adminUi.transform).transform;
            var controls = Obj("ControlsPanel", adminUi.transform);
            var ct = controls.transform;
            adminUi.Set("_adminPanel", admin).Set("_authPanel", auth.gameObject)
                .Set("_passwordField", Ui<InputField>("Password", auth)).Set("_resultText", Label("AuthResult", auth))
                .Set("_controlsPanel", controls)
                .Set("_selectedPlayer", Ui<Dropdown>("PlayersDropdown", ct))
                .Set("_selectedClass", Options(Ui<Dropdown>("ClassesDropdown", ct), Enum.GetNames(typeof(PlayerClass))))
                .Set("_selectedItem", Options(Ui<Dropdown>("ItemsDropdown", ct), "Keycard 0", "Keycard 1", "Keycard 2",
                    "Keycard 3", "Flashlight", "Battery", "SCP-420-J", "Heal kit", "Grenade"))
                .Set("_selectedRoom", Ui<Dropdown>("RoomsDropdown", ct))
                .Set("_healthValue", Ui<InputField>("Health", ct)).Set("_maxhealthValue", Ui<InputField>("MaxHealth", ct));
            Btn(auth, adminUi, nameof(AdminPanelUI.Authorize));
            // Each name is an AdminPanelUI method, giving thirteen buttons on the controls panel.
            foreach (var command in new[] { "GiveItem", "Spawn", "StartRound", "EndRound", "SetHealth", "SetMaxHealth",
                "StartWarhead", "StopWarhead", "EnablePower", "DisablePower", "Kick", "TeleportTo", "TeleportToRoom" })
                Btn(ct, adminUi, command);
            controls.SetActive(false);
        }
    }
}
