using System;
using System.Collections;
using FacilityManager.Client;
using FacilityManager.PluginApi;
using FacilityManager.PluginApi.Loader;
using FacilityManager.Server;
using FacilityManager.Utils;
using Mirror;
using UnityEngine;

/// <summary>
/// The game's network manager: starts and stops sessions, introduces the client to the server and
/// relaunches a session from LaunchData once the current one has stopped.
/// </summary>
public class FmNetManager : NetworkManager
{
    public static FmNetManager Singleton { get; private set; }

    public ushort Port
    {
        get => transport.Port;
        set => transport.Port = value;
    }

    public event Action ServerStarted;
    public event Action ClientStarted;

    private bool _relaunchPending;

    public override void Awake()
    {
        base.Awake();
        // A second manager destroys itself in base.Awake, so only the kept one becomes Singleton.
        if (singleton == this)
            Singleton = this;
    }

    public override void Start()
    {
        // A headless dedicated server takes its port and player limit from the server config.
        if (Application.isBatchMode)
        {
            Port = ushort.Parse(ServerConfigLoader.Config.Port);
            maxConnections = ServerConfigLoader.Config.MaxPlayers;
        }
        base.Start();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        if (Singleton == this)
            Singleton = null;
    }

    public void RunHost(ushort port)
    {
        Port = port;
        StartHost();
    }

    public void Connect(string address, ushort port)
    {
        networkAddress = address;
        Port = port;
        EventBus<string>.Post(EventId.DisplayConnectingProgress, Localization.GetText("connecting_to_server"));
        StartClient();
    }

    public void DisconnectSelf()
    {
        switch (mode)
        {
            case NetworkManagerMode.Host:
                StopHost();
                break;
            case NetworkManagerMode.ServerOnly:
                StopServer();
                break;
            case NetworkManagerMode.ClientOnly:
                StopClient();
                break;
        }
    }

    public override void OnStartServer()
    {
        ServerStarted?.Invoke();

        // The online scene is loaded now, so the plugins see the game's managers.
        new PluginLoader(new PluginGame()).LoadPlugin(typeof(FmNetManager).Assembly);

        MapSetup mapSetup = FindObjectOfType<MapSetup>();
        if (mapSetup != null)
            mapSetup.Setup();
    }

    public override void OnStartClient()
    {
        ClientStarted?.Invoke();
    }

    public override void OnClientConnect()
    {
        EventBus.Post(EventId.HideConnectingProgress);
        NetworkClient.Ready();

        DiscordController discord = DiscordController.Singleton;
        string username = discord != null && discord.LastClientUser.Username != null ? discord.LastClientUser.Username : "";
        NetworkClient.Send(new AuthorizeMessage { Username = username, GameVersion = Application.version });
        NetworkClient.Send(new ClientPreparedMessage());
    }

    public override void OnClientDisconnect()
    {
        // Also reached when a connect attempt fails, which must hide the progress as well.
        EventBus.Post(EventId.HideConnectingProgress);
    }

    public override void OnServerDisconnect(NetworkConnectionToClient conn)
    {
        // The session is gone when the game scene has already been unloaded.
        if (Game.Session != null)
            Game.Session.RemoveMember(conn);
        base.OnServerDisconnect(conn);
    }

    public override void OnStopServer()
    {
        ScheduleRelaunch();
    }

    public override void OnStopClient()
    {
        ScheduleRelaunch();
    }

    /// <summary>
    /// A host stops both its client and its server; the relaunch is scheduled only once.
    /// </summary>
    private void ScheduleRelaunch()
    {
        if (_relaunchPending)
            return;

        _relaunchPending = true;
        StartCoroutine(Relaunch());
    }

    private IEnumerator Relaunch()
    {
        // Waits one frame so the stop, and the offline scene load, have finished.
        yield return null;
        _relaunchPending = false;

        LaunchData data = LaunchData.Instance;
        if (data == null)
            yield break;
        data.DestroyData();

        switch (data.Type)
        {
            case LaunchData.LaunchType.RestartServer:
                Port = data.Port;
                StartServer();
                break;
            case LaunchData.LaunchType.RestartHost:
                RunHost(data.Port);
                break;
            case LaunchData.LaunchType.Client:
                yield return new WaitForSeconds(data.ServerWaitTime);
                Connect(data.Address, data.Port);
                break;
        }
    }
}
