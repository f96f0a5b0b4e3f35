// Menu jobs: server list, version check, settings, language, screenshots and links, Discord presence.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Discord;
using FacilityManager.Client;
using FacilityManager.Example;
using FacilityManager.UI;
using FacilityManager.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace FacilityManager.Tests
{
    /// <summary>
    /// Each test boots the game through Program.Boot or Host and drives it with Engine.Step,
    /// Frames, Click and Find. Dispose then puts back the preferences, engine settings, files and
    /// folders that these tests change, so the next test starts from defaults. xUnit creates a new
    /// instance for each test, so the field initialisers below take a fresh snapshot every time.
    /// </summary>
    public class MenuTests : GameTest
    {
        /// <summary>
        /// These are the preference keys the tests can write. Dispose deletes each of them, so a
        /// saved choice such as a 60 fps limit or a language does not carry into the next test's
        /// boot.
        /// </summary>
        private static readonly string[] Keys = { AudioLevel.AUDIO_LEVEL_IDSTR, Vsync.StringId, FramerateLimiter.StringId,
            DebugFps.StringId, SensetivityLevel.SENSETIVITY_IDSTR, Language.StringId };
        /// <summary>
        /// The game reads this file at boot. BootWithOverride writes it and deletes it right after,
        /// so only that one boot sees it.
        /// </summary>
        private static string OverridePath => Path.Combine(Application.streamingAssetsPath, "servers_override.txt");
        private static string Languages => Path.Combine(Application.streamingAssetsPath, "Languages");
        private static readonly string Lang = "Testish" + Environment.ProcessId; // other test runs may share the folder
        private static string AppData => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Facility Manager");
        private static string Shots => Path.Combine(AppData, "Screenshots");
        /// <summary>
        /// Both flags are taken when the instance is created, before the test body runs. Dispose
        /// only removes a folder that did not exist before, which keeps any earlier screenshots in
        /// place.
        /// </summary>
        private readonly bool _appDataExisted = Directory.Exists(AppData), _shotsExisted = Directory.Exists(Shots);

        public override void Dispose()
        {
            // Deleting a key only drops the saved value. The lines after it reset the values the
            // menu had already applied to the engine.
            foreach (var key in Keys)
                PlayerPrefs.DeleteKey(key);
            // Saving after the deletes makes the removals persistent, so a later boot cannot load
            // them back.
            PlayerPrefs.Save();
            AudioListener.volume = 1;
            QualitySettings.vSyncCount = 1;
            QualitySettings.SetQualityLevel(2);
            Application.targetFrameRate = -1;
            Screen.SetResolution(1920, 1080, Screen.fullScreenMode);
            // File.Delete does nothing when the file is absent, so tests that never wrote a
            // language file pass through this line.
            File.Delete(Path.Combine(Languages, Lang + ".cfg"));
            // Screenshots sits inside AppData, so it is checked on its own flag first. AppData is
            // then removed only if the test created it as well.
            if (!_shotsExisted && Directory.Exists(Shots))
                Directory.Delete(Shots, true);
            if (!_appDataExisted && Directory.Exists(AppData))
                Directory.Delete(AppData, true);
            // One test sets this to false. Resetting it here lets later boots connect to Discord
            // again.
            DiscordStandIn.ClientRunning = true;
            base.Dispose();
        }

        /// <summary>The central server played by an HttpListener on a free port: answers servers.txt and version.txt.</summary>
        private sealed class Central : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            /// <summary>
            /// The port comes from FreePort, so parallel or repeated runs do not collide on a fixed
            /// port.
            /// </summary>
            public readonly string Url = $"http://127.0.0.1:{FreePort()}/";
            /// <summary>
            /// Servers and Version are volatile because the test thread changes them between
            /// requests while the listener task reads them.
            /// </summary>
            public volatile string Servers = "", Version = "fmver-" + Application.version;
            /// <summary>
            /// Status is applied to every response, whatever path was asked for.
            /// </summary>
            public volatile int Status = 200;
            /// <summary>
            /// A path is enqueued only after its response is closed, so once a path shows up here
            /// the game has already been sent that answer.
            /// </summary>
            public readonly ConcurrentQueue<string> Served = new ConcurrentQueue<string>();

            public Central()
            {
                _listener.Prefixes.Add(Url);
                _listener.Start();
                // The loop runs on a pool thread and answers one request at a time until the
                // listener is closed.
                Task.Run(async () =>
                {
                    while (true)
                    {
                        HttpListenerContext context;
                        // GetContextAsync throws once Dispose closes the listener. The catch ends
                        // the loop and with it the task.
                        try { context = await _listener.GetContextAsync(); }
                        catch (Exception) { return; }
                        string path = context.Request.Url.AbsolutePath;
                        // Any path other than /servers.txt gets the version text, so the version
                        // URL only needs a different path.
                        byte[] body = Encoding.UTF8.GetBytes(path == "/servers.txt" ? Servers : Version);
                        // Because the status covers both files, a 404 fails the server list and
                        // the version check together.
                        context.Response.StatusCode = Status;
                        context.Response.OutputStream.Write(body);
                        context.Response.Close();
                        Served.Enqueue(path);
                    }
                });
            }

            public void Dispose() => _listener.Close();
        }

        /// <summary>The central server's stand-in as README starts it: npm's http-server on stubs/central-server at 127.0.0.1:8765.</summary>
        private sealed class CentralStandIn : IDisposable
        {
            private readonly Process _process;

            public CentralStandIn()
            {
                // This walks up from the test output folder to the folder holding
                // FacilityManager.slnx. The npx command's relative folder is resolved from there.
                var root = new DirectoryInfo(AppContext.BaseDirectory);
                while (!File.Exists(Path.Combine(root.FullName, "FacilityManager.slnx")))
                    root = root.Parent;
                _process = Process.Start(new ProcessStartInfo("npx", "--yes http-server@14 stubs/central-server -a 127.0.0.1 -p 8765 -s")
                    { WorkingDirectory = root.FullName });
                var clock = Stopwatch.StartNew(); // the first start also installs it
                // This polls every 200 ms until the port accepts a connection, the process exits,
                // or 120 s pass. On exit or timeout the constructor still returns, and the test
                // then fails on its own Until.
                while (!Listening() && !_process.HasExited && clock.Elapsed.TotalSeconds < 120)
                    Thread.Sleep(200);
            }

            private static bool Listening()
            {
                // A connect that completes means something is listening on the port. The using
                // declaration closes the client at once.
                try { using var client = new TcpClient("127.0.0.1", 8765); return true; }
                catch (SocketException) { return false; }
            }

            public void Dispose()
            {
                // Kill(true) ends the whole process tree, so the server started under npx stops
                // too. WaitForExit holds Dispose until it has stopped, freeing port 8765 for the
                // next test.
                _process.Kill(true);
                _process.WaitForExit();
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the OS choose a free loopback port. Stopping the probe releases that
            // port, either for the HttpListener or, in the failed-fetch test, to leave nothing
            // listening there.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Starts the game with StreamingAssets/servers_override.txt pointing at baseUrl (read in CentralServer.Awake).</summary>
        private static void BootWithOverride(string baseUrl, string newline = "\n")
        {
            // The file holds two lines, the list URL and then the version URL, each ending in the
            // given newline. Passing "\r\n" produces a file with Windows line endings.
            File.WriteAllText(OverridePath, $"{baseUrl}servers.txt{newline}{baseUrl}version.txt{newline}");
            // The finally deletes the file even when Boot throws, so a later plain Program.Boot
            // uses the scene's URLs.
            try { Program.Boot(); }
            finally { File.Delete(OverridePath); }
        }

        private static void Until(Func<bool> done, float seconds = 5)
        {
            // The timeout counts real time, because the HTTP answers arrive on other threads. Each
            // pass advances the game 0.05 s and sleeps 5 ms to let those threads run.
            var clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed.TotalSeconds < seconds)
            {
                Engine.Step(0.05f);
                Thread.Sleep(5);
            }
            // done is checked once more here, so a timeout fails as an assertion with a message
            // instead of passing silently.
            Assert.True(done(), "timed out");
        }

        private static void UntilVersionServed(Central central)
        {
            // The wait needs both the version request at the listener and the list answer handled
            // by the game. Settle then gives the version answer time to be handled, so a missing
            // dialog is not just a late one.
            Until(() => central.Served.Contains("/version.txt") && Status != "Fetching the server list...");
            Settle();
        }

        /// <summary>Steps for 0.3 s of real time, for answers on their way to reach the game.</summary>
        private static void Settle()
        {
            var clock = Stopwatch.StartNew();
            // Each pass sleeps at least 10 ms, so this runs at most about 30 passes, roughly 1.5 s
            // of game time.
            while (clock.Elapsed.TotalSeconds < 0.3)
            {
                Engine.Step(0.05f);
                Thread.Sleep(10);
            }
        }

        private static string Status => Find<Text>("ConnectionStatus").text;
        private static string PopupTitle => Find<Text>("MessageTitle").text;
        private static ServerListItem[] Entries => Object.FindObjectsOfType<ServerListItem>();
        /// <summary>
        /// Each entry's private _title text is read and sorted, so the assertions do not depend on
        /// the order entries were created.
        /// </summary>
        private static string[] Titles => Entries.Select(e => ((Text)e.Get("_title")).text).OrderBy(t => t).ToArray();
        /// <summary>
        /// Single throws unless exactly one entry has the title, so a missing or duplicated entry
        /// fails the click.
        /// </summary>
        private static void ClickEntry(string title) =>
            Entries.Single(e => ((Text)e.Get("_title")).text == title).GetComponentInChildren<Button>().Click();
        /// <summary>
        /// This is the activity the game last handed to the activity manager of the newest
        /// DiscordStandIn.
        /// </summary>
        private static Discord.Activity Presence => DiscordStandIn.Last.GetActivityManager().LastActivity;

        /// <summary>
        /// This test uses the server started from the repository, so it checks the shipped
        /// stubs/central-server files: two servers and a version file matching this build.
        /// </summary>
        [Fact]
        public void ServerListComesFromTheCentralServerStandInAndAnEntryConnects()
        {
            using var standIn = new CentralStandIn();
            Program.Boot(); // the scene's URLs: the stand-in of stubs/central-server on 127.0.0.1:8765 (README)
            Until(() => Entries.Length == 2);
            Assert.Equal("", Status);
            Assert.Equal(new[] { "Local stand-in server", "Second stand-in server" }, Titles);
            Assert.True(string.IsNullOrEmpty(PopupTitle)); // version.txt names this build

            Frames(0.1f);
            // Clicking an entry copies its address and port into the connection panel and the
            // network manager and starts connecting, as the four checks below show.
            ClickEntry("Second stand-in server");
            Assert.Equal("127.0.0.1", ((InputField)Find<ConnectionPanel>().Get("_ipAddress")).text);
            Assert.Equal("7778", ((InputField)Find<ConnectionPanel>().Get("_port")).text);
            Assert.Equal("127.0.0.1", FmNetManager.Singleton.networkAddress);
            Assert.Equal(7778, FmNetManager.Singleton.Port);
            Assert.Equal("Connecting to the server...", Find<Text>("LoadingStatus").text);
        }

        /// <summary>
        /// Server lines hold a name, an address and a port, split by three backslashes (each \\ in
        /// the literal is one). The blank line between A and B must be skipped, giving three
        /// entries.
        /// </summary>
        [Fact]
        public void OverrideFileListSkipsBlankLinesReusesEntriesAndReportsAnEmptyList()
        {
            using var central = new Central { Servers = "A\\\\\\10.0.0.1\\\\\\7001\n\nB\\\\\\10.0.0.2\\\\\\7002\nC\\\\\\10.0.0.3\\\\\\7003\n" };
            // With "\r\n", a carriage return ends each URL line, and neither request may break
            // because of it.
            BootWithOverride(central.Url, "\r\n"); // saved with Windows line endings
            Until(() => Entries.Length == 3);
            Assert.Equal("", Status);
            Assert.Equal(new[] { "A", "B", "C" }, Titles);
            Until(() => central.Served.Contains("/version.txt")); // the version URL came from the override too

            // The new body has no trailing newline, so its only line must parse without one.
            central.Servers = "D\\\\\\10.0.0.4\\\\\\7004";
            Click("RefreshServers");
            // The status changes at once on click, before any answer arrives.
            Assert.Equal("Fetching the server list...", Status);
            Until(() => Entries.Length == 1);
            Assert.Equal(new[] { "D" }, Titles);
            ClickEntry("D");
            Assert.Equal("10.0.0.4", FmNetManager.Singleton.networkAddress);
            Assert.Equal(7004, FmNetManager.Singleton.Port);

            // An empty body must clear every entry and set the empty-list status rather than leave
            // the previous D entry.
            central.Servers = "";
            Click("RefreshServers");
            Until(() => Status == "No servers are available.");
            Assert.Empty(Entries);
        }

        /// <summary>
        /// The 404 applies to version.txt too, so the 9.9.9 version answer also arrives as a
        /// failure and must not open the dialog.
        /// </summary>
        [Fact]
        public void FailedFetchShowsTheErrorAndNoVersionDialog()
        {
            using var central = new Central { Status = 404, Version = "fmver-9.9.9" };
            BootWithOverride(central.Url);
            Until(() => Status == "Failed to fetch the server list.");
            UntilVersionServed(central);
            Assert.True(string.IsNullOrEmpty(PopupTitle));

            // FreePort returns a port with nothing listening, so the request is refused rather
            // than answered.
            BootWithOverride($"http://127.0.0.1:{FreePort()}/"); // nothing listens there
            Until(() => Status == "Failed to fetch the server list.");
            // Settle is used instead of UntilVersionServed because no request ever reaches a
            // listener here.
            Settle();
            Assert.True(string.IsNullOrEmpty(PopupTitle));
        }

        /// <summary>
        /// The answer "fmver-9.9.9" must be named as version 9.9.9, so the prefix is stripped
        /// before the number goes into the description.
        /// </summary>
        [Fact]
        public void AnotherVersionShowsTheNewVersionDialogNamingIt()
        {
            using var central = new Central { Version = "fmver-9.9.9" };
            BootWithOverride(central.Url);
            Until(() => PopupTitle == "New version available");
            Assert.Equal("Version 9.9.9 of the game is available to download.", Find<Text>("MessageDescription").text);
        }

        [Fact]
        public void SameVersionOrAnotherPrefixShowsNothing()
        {
            using var central = new Central();
            // The first answer equals this build's version, and the second lacks the fmver-
            // prefix. Neither may open the dialog.
            foreach (var answer in new[] { "fmver-" + Application.version, "ver-9.9.9" })
            {
                central.Version = answer;
                // Earlier paths are drained so that UntilVersionServed waits for this boot's own
                // version request, not the previous boot's.
                while (central.Served.TryDequeue(out _)) { }
                BootWithOverride(central.Url);
                UntilVersionServed(central);
                // The answer is the assertion message, naming which case failed.
                Assert.True(string.IsNullOrEmpty(PopupTitle), answer);
            }
        }

        /// <summary>
        /// Each control applies its value at once, as the checks right after it show. Quality 0
        /// sets level 0, resolution 0 gives 1280×720, and limiter index 2 gives 60, saved as the
        /// string "60". DebugFps is saved as the int 1.
        /// </summary>
        [Fact]
        public void SettingsAreAppliedSavedAndLoadedOnRestart()
        {
            Program.Boot();
            Frames(0.1f);
            Find<Slider>("AudioLevel").value = 0.25f;
            Find<Toggle>("Vsync").isOn = false;
            Find<Dropdown>("Quality").value = 0;
            Find<Dropdown>("Resolution").value = 0;
            Find<Dropdown>("FramerateLimiter").value = 2;
            Find<Toggle>("DebugFps").isOn = true;
            Assert.Equal(0.25f, AudioListener.volume);
            Assert.Equal(0, QualitySettings.vSyncCount);
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Assert.Equal((1280, 720), (Screen.width, Screen.height));
            Assert.Equal(60, Application.targetFrameRate);
            Assert.Equal("60", PlayerPrefs.GetString(FramerateLimiter.StringId));
            Assert.Equal(1, PlayerPrefs.GetInt(DebugFps.StringId));

            // Restart: only the saved preferences bring the settings back.
            AudioListener.volume = 1;
            // The live values are reset by hand before the second boot, so matching values after
            // it can only come from PlayerPrefs.
            QualitySettings.vSyncCount = 1;
            Application.targetFrameRate = -1;
            Program.Boot();
            Frames(0.5f);
            Assert.Equal(0.25f, AudioListener.volume);
            Assert.Equal(0, QualitySettings.vSyncCount);
            Assert.Equal(60, Application.targetFrameRate);
            // The dropdowns must show the saved choices as well as the engine applying them.
            Assert.Equal((0, 0), (Find<Dropdown>("Quality").value, QualitySettings.GetQualityLevel()));
            Assert.Equal((0, 1280, 720), (Find<Dropdown>("Resolution").value, Screen.width, Screen.height));
            Assert.Equal(2, Find<Dropdown>("FramerateLimiter").value);
            Assert.False(Find<Toggle>("Vsync").isOn);
            Assert.True(Find<Toggle>("DebugFps").isOn);
            Assert.Equal("FPS: 20", Find<Text>("FPSCounter").text);

            // The sensitivity slider acts in a hosted game. The second Host shows the value is
            // loaded again from the saved preference.
            Host();
            Find<Slider>("Sensetivity").value = 0.5f;
            Assert.Equal(0.5f, ClientManager.Camera.MouseSensetivity);
            Assert.Equal(0.5f, PlayerPrefs.GetFloat(SensetivityLevel.SENSETIVITY_IDSTR));
            Host();
            Assert.Equal(0.5f, ClientManager.Camera.MouseSensetivity);
        }

        [Fact]
        public void FpsCounterStaysHiddenAndNoLimitIsSavedAsMinusOne()
        {
            // A saved "60" must select index 2 on boot. DebugFps has no saved value, since Dispose
            // deletes it, so no FPSCounter may exist.
            PlayerPrefs.SetString(FramerateLimiter.StringId, "60");
            Program.Boot();
            Frames(0.1f);
            Assert.Null(Find<FPSCounter>());
            Assert.Equal(2, Find<Dropdown>("FramerateLimiter").value);
            // Index 0 means no limit. It is saved as "-1" and applied as
            // Application.targetFrameRate -1, the engine's value for no target rate.
            Find<Dropdown>("FramerateLimiter").value = 0;
            Assert.Equal("-1", PlayerPrefs.GetString(FramerateLimiter.StringId));
            Assert.Equal(-1, Application.targetFrameRate);
        }

        [Fact]
        public void ChoosingALanguageSavesItAndTheRestartDialogQuits()
        {
            // Only the file's name matters for the dropdown. Its one line uses the key = "text"
            // form the language loader reads.
            File.WriteAllText(Path.Combine(Languages, Lang + ".cfg"), "mmenu_play = \"Spielen\"\n");
            Program.Boot();
            Frames(0.1f);
            var dropdown = Find<Dropdown>("Language");
            Assert.Contains("English", dropdown.options.Select(o => o.text));
            Assert.Contains(Lang, dropdown.options.Select(o => o.text));
            Assert.Equal("English", dropdown.options[dropdown.value].text);

            // FindIndex gives the option's position. Setting value fires the change that saves the
            // language and raises the restart popup.
            dropdown.value = dropdown.options.FindIndex(o => o.text == Lang);
            Assert.Equal(Lang, PlayerPrefs.GetString(Language.StringId));
            Assert.Equal("Restart Required", PopupTitle);
            // Quitting comes only from the popup's button, not from the choice itself.
            Assert.False(Application.QuitRequested);
            Click("MessageButton");
            Assert.True(Application.QuitRequested);
        }

        [Fact]
        public void TextsComeFromTheLanguageThenEnglishThenTheKey()
        {
            // A 404 server makes the list fail quickly and keeps any version dialog off the menu.
            using var central = new Central { Status = 404 };
            BootWithOverride(central.Url);
            Frames(0.1f);
            Assert.Equal("Play", Find<Text>("PlayLabel").text); // English keeps the authored texts
            Assert.Equal("Low", Find<Dropdown>("Quality").options[0].text);

            // This file defines two keys. Every other key must fall back to the English text.
            File.WriteAllText(Path.Combine(Languages, Lang + ".cfg"), "mmenu_play = \"Spielen\"\nmmenu_framelimit_nolimit = \"Ohne\"\n");
            PlayerPrefs.SetString(Language.StringId, Lang);
            BootWithOverride(central.Url);
            Until(() => Status == "Failed to fetch the server list."); // English: the language lacks the key
            Assert.Equal("Spielen", Find<Text>("PlayLabel").text);
            Assert.Equal("Ohne", Find<Dropdown>("FramerateLimiter").options[0].text);
            Assert.Equal("Low", Find<Dropdown>("Quality").options[0].text); // English: the language lacks the key
            Assert.Equal("no_such_text", Localization.GetText("no_such_text")); // in no language: the key
            Object.Destroy(new GameObject("Copy").AddComponent<Localization>()); // a copy leaves the first in place
            Frames(0.1f);
            Assert.Equal("Spielen", Localization.GetText("mmenu_play"));

            PlayerPrefs.SetString(Language.StringId, "Klingon"); // no such file: back to English, saved
            Program.Boot();
            Frames(0.1f);
            Assert.Equal("English", PlayerPrefs.GetString(Language.StringId));
            Assert.Equal("Low", Find<Dropdown>("Quality").options[0].text);
        }

        [Fact]
        public void WithoutEnglishTheCriticalErrorIsLoggedAndTheGameQuits()
        {
            // English.cfg is moved back in the finally, so a throwing boot cannot leave it missing
            // for later tests.
            string english = Path.Combine(Languages, "English.cfg"), aside = english + ".aside";
            File.Move(english, aside);
            try { Program.Boot(); }
            finally { File.Move(aside, english); }
            Assert.Contains("[Localization] CRITICAL ERR: Can't found default English language", Log);
            Assert.True(Application.QuitRequested);
        }

        [Fact]
        public void F5WritesAScreenshotWhileTheUiIsHidden()
        {
            Host();
            // The files already there are recorded so that the new screenshot is the one
            // difference afterwards.
            var before = Directory.Exists(Shots) ? Directory.GetFiles(Shots) : new string[0];
            var canvas = Find<Canvas>("Canvas");
            bool? shownAfterLateUpdate = null;
            // ??= records only the first LateFrame after the press, which is the canvas state in
            // the frame the shot is taken.
            Action watch = () => shownAfterLateUpdate ??= canvas.enabled;
            Engine.LateFrame += watch;
            try
            {
                Input.PressKey(KeyCode.F5);
                Engine.Step(0.05f);
            }
            finally { Engine.LateFrame -= watch; }

            // The canvas must be hidden at that late update and shown again once the step ends.
            Assert.False(shownAfterLateUpdate);
            Assert.True(canvas.enabled);
            // Single fails unless exactly one new file appeared.
            var shot = Directory.GetFiles(Shots).Except(before).Single();
            try
            {
                // The name must be a run of non-space characters, a space, one or two digits, two
                // dot-separated pairs of digits, then anything, ending in .png.
                Assert.Matches(@"^\S+ \d{1,2}\.\d{2}\.\d{2}.*\.png$", Path.GetFileName(shot));
                // These are the first four bytes of the PNG file signature.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(shot).Take(4));
            }
            finally { File.Delete(shot); }
        }

        [Fact]
        public void MenuButtonsOpenTheScreenshotFolderTheWebsiteAndQuit()
        {
            Program.Boot();
            Frames(0.1f);
            Click("Open screenshots");
            Assert.True(Directory.Exists(Shots));
            Assert.Equal("file://" + Shots + "/", Application.OpenedUrls.Single());
            Click("Website");
            // Last is used because the list still holds the folder URL opened first.
            Assert.Equal("https://example.org", Application.OpenedUrls.Last());
            Assert.False(Application.QuitRequested);
            Click("Exit");
            Assert.True(Application.QuitRequested);
        }

        [Fact]
        public void DiscordPresenceFollowsTheMenuTheGameAndSpawns()
        {
            WriteConfig(Application.version);
            Program.Boot();
            Frames(1.2f);
            Assert.Equal("Welcome, " + Environment.UserName, Find<Text>("WelcomeText").text);
            // In the menu the presence state is "In Menu". Each later step below changes it:
            // hosting, starting the round, then respawning.
            Assert.Equal("In Menu", Presence.State);
            Assert.Equal("Connected to Discord", DiscordController.Singleton.GetState());

            Host();
            Assert.Equal("Ready to play", Presence.State);
            Click("StartRoundButton");
            Frames(0.2f);
            // The round assigns one of three classes, so only the pattern is fixed.
            Assert.Matches("^Playing as (DClass|Scientist|Guard)$", Presence.State);

            // Once the Authorize click succeeds, the class dropdown and Spawn let the host respawn
            // as Spectator.
            Find<InputField>("Password").text = "secret";
            Click("Authorize");
            Frames(0.2f);
            Find<Dropdown>("ClassesDropdown").value = (int)PlayerClass.Spectator;
            Click("Spawn");
            Frames(0.2f);
            Assert.Equal("Waiting as Spectator", Presence.State);
        }

        [Fact]
        public void WithoutADiscordClientTheStateReadsFailedAndPresenceIsSkipped()
        {
            // Last is captured before the boot. With no client running, the boot must leave it
            // unchanged and the round must start without errors.
            var last = DiscordStandIn.Last;
            DiscordStandIn.ClientRunning = false;
            Program.Boot();
            Frames(1.2f);
            Assert.Equal("Failed to connect", Find<Text>("WelcomeText").text);

            Host();
            Click("StartRoundButton");
            Frames(0.2f);
            Assert.True(ClientManager.IsPlaying);
            Assert.Same(last, DiscordStandIn.Last);
            // Any logged line containing "Exception" fails the test.
            Assert.DoesNotContain(Log, line => line.Contains("Exception"));
        }
    }
}
