// The example program doing the engine's part (building what the scenes would hold): the menu (offline) scene.
using FacilityManager.Server;
using FacilityManager.UI;
using FacilityManager.Utils;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the Menu scene, which Register ties to this method. The shared pieces come first
        /// (network manager if needed, across-scene UI, localization, Discord), then the menu
        /// canvas whose children hold the welcome text, connection panel and settings.
        /// </summary>
        private static void BuildMenu()
        {
            // The manager survives scene loads (NetworkManager.Awake keeps it). A second copy would destroy itself, but its
            // ServerConfigLoader would clear the shared Config on the way out, so the menu holds a manager only while none is kept.
            if (NetworkManager.singleton == null)
                BuildNetworkManager();
            BuildAcrossUI();
            Add<Localization>(Obj("Localization"));
            Add<DiscordController>(Obj("Discord")).Set("applicationId", 1L);

            // The canvas is a root object, and its transform parents every menu widget built
            // below. CentralServer stays at the scene root.
            var menu = Obj("MenuCanvas", null, typeof(Canvas)).transform;
            Add<InitialPresence>(Obj("InitialPresence", menu))
                .Set("startType", InitialPresence.Type.InMenu).Set("wellcomeText", Label("WelcomeText", menu));
            // One CentralServer instance holds the server-list and version addresses. It is shared
            // by the VersionChecker on its own object and by the connection panel.
            var central = Add<CentralServer>(Obj("CentralServer"))
                .Set("_fetchServersUrl", "http://127.0.0.1:8765/servers.txt")
                .Set("_getVersionUrl", "http://127.0.0.1:8765/version.txt");
            Add<VersionChecker>(central.gameObject).Set("_centalServer", central);
            BuildConnectionPanel(menu, central);
            BuildSettings(menu);
        }

        /// <summary>
        /// Everything networking needs sits on one object: the config loader, the KCP transport,
        /// FmNetManager and both message handlers. The transport is assigned before anything
        /// starts, because FmNetManager's Port property reads and writes transport.Port. Port 7777
        /// holds until RunHost, Connect or a batch-mode Start sets another.
        /// </summary>
        private static void BuildNetworkManager()
        {
            var go = Obj("NetworkManager", null, typeof(ServerConfigLoader));
            var transport = Add<KcpTransport>(go);
            transport.Port = 7777;
            var manager = Add<FmNetManager>(go);
            // These are the names Register gives to the two scene builders.
            manager.onlineScene = Game;
            manager.offlineScene = Menu;
            manager.transport = transport;
            Add<ServerMessageHandler>(go);
            Add<ClientMessageHandler>(go);
        }

        /// <summary>The popup and the loading panel both scenes use (SceneAcrossUI keeps them).</summary>
        private static void BuildAcrossUI()
        {
            var across = Obj("AcrossUI", null, typeof(SceneAcrossUI), typeof(Canvas)).transform;
            // Fader leaves the popup at alpha 0, so the message box starts invisible.
            var popup = Fader("MessageBox", across);
            var box = Add<MessageBox>(popup.gameObject).Set("_alphaAnimator", popup)
                .Set("_titleText", Label("MessageTitle", popup.transform))
                .Set("_descriptionText", Label("MessageDescription", popup.transform));
            Btn("MessageButton", popup.transform, box.OnButtonClick);

            // The connecting panel is a child of the LoadingUI object and also starts at alpha 0.
            // The bar, percent and status widgets inside it are the ones LoadingUI receives.
            var loading = Ui<LoadingUI>("LoadingUI", across);
            var connecting = Fader("ConnectingPanel", loading.transform).transform;
            loading.Set("progressBar", Ui<Image>("LoadingProgress", connecting))
                .Set("percentText", Label("LoadingPercent", connecting))
                .Set("statusText", Label("LoadingStatus", connecting));
        }

        private static void BuildConnectionPanel(Transform menu, CentralServer central)
        {
            // The list item is built as a root object and marked by Prefab before ConnectionPanel
            // receives it as its item template.
            var item = Obj("ServerListItem");
            Add<ServerListItem>(item).Set("_title", Label("ServerTitle", item.transform))
                .Set("_connectButton", Ui<Button>("Connect", item.transform));

            var panel = Obj("ConnectionPanel", menu).transform;
            var direct = Ui<Toggle>("DirectConnect", panel);
            var host = Ui<Toggle>("Host", panel);
            // Both toggles start unchecked without raising onValueChanged.
            direct.SetIsOnWithoutNotify(false);
            host.SetIsOnWithoutNotify(false);
            var connection = Add<ConnectionPanel>(panel.gameObject)
                .Set("_serverItemPrefab", Prefab(item))
                .Set("_serverListRoot", Obj("ServerList", panel).transform)
                .Set("_directConnectToggle", direct).Set("_hostToggle", host)
                .Set("_connectionStatus", Label("ConnectionStatus", panel))
                .Set("_ipAddress", Ui<InputField>("IpAddress", panel))
                .Set("_port", Ui<InputField>("Port", panel))
                .Set("_centralServer", central);
            // Only the direct-connect toggle gets a listener, added after the panel has all its
            // fields. The host toggle has none wired here.
            direct.onValueChanged.AddListener(connection.OnDirectConnectToggle);
            Btn("Play", panel, connection.Play);
            Btn("RefreshServers", panel, connection.UpdateServers);
            // The label gets the text Play up front, and its LocalizedText is given the key and
            // this same label.
            var playLabel = Label("PlayLabel", panel);
            playLabel.text = "Play";
            Add<LocalizedText>(playLabel.gameObject).Set("localizationKey", "mmenu_play").Set("localizableText", playLabel);
        }

        private static void BuildSettings(Transform menu)
        {
            var settings = Obj("Settings", menu, typeof(SettingsLoader), typeof(CursorUtils)).transform;
            Ui<AudioLevel>("AudioLevel", settings);
            Ui<Vsync>("Vsync", settings);
            // Options appends Low, Medium and High to the Quality object's dropdown, so their
            // indices are 0, 1 and 2. The localization option below ties element 0, Low, to its
            // key.
            var quality = Options(Ui<Quality>("Quality", settings).GetComponent<Dropdown>(), "Low", "Medium", "High");
            Add<LocalizationDropdownOption>(quality.gameObject).Set("localizationKey", "mmenu_quality_low")
                .Set("_localizationDropdown", quality).Set("_localizationElement", 0);
            Ui<ResolutionChanger>("Resolution", settings);
            // There are five framerate options, with index 0 being No limit. That is the only one
            // given a localization key here.
            var framerate = Options(Ui<FramerateLimiter>("FramerateLimiter", settings).GetComponent<Dropdown>(),
                "No limit", "30", "60", "120", "144");
            Add<LocalizationDropdownOption>(framerate.gameObject).Set("localizationKey", "mmenu_framelimit_nolimit")
                .Set("_localizationDropdown", framerate).Set("_localizationElement", 0);
            Ui<DebugFps>("DebugFps", settings);
            // FPSCounter, Exit, Website and GameFiles hang off the menu canvas, not the Settings
            // object.
            Ui<FPSCounter>("FPSCounter", menu);
            Ui<Language>("Language", settings).Set("menuSceneName", Menu);

            Ui<Exiter>("Exit", menu);
            Add<OpenUrl>(Ui<Button>("Website", menu).gameObject).Set("_url", "https://example.org");
            var files = Ui<GameFilesUI>("GameFiles", menu);
            // The screenshots button is a child of the GameFiles object and calls its
            // ExploreScreenshotFoler method.
            Btn("Open screenshots", files.transform, files.ExploreScreenshotFoler);
        }
    }
}
