/*
 * Client-side router for server messages. When the sibling FmNetManager reports that the client
 * has started, it registers one handler per message type. Most handlers forward their payload to
 * the event bus under a string key or to the room registry. The disconnect handler is different:
 * it shows a localized message box for the reason and then disconnects. On round end, a client
 * that is not also the server records launch data for the same address and port.
 */
using FacilityManager;
using FacilityManager.Client;
using FacilityManager.UI;
using FacilityManager.Utils;
using Mirror;
using System;
using UnityEngine;

/// <summary>
/// Unity adds an FmNetManager when this component is added, so the GetComponent call in Awake finds
/// one.
/// </summary>
[RequireComponent(typeof(FmNetManager))]
public class ClientMessageHandler : MonoBehaviour
{
    private FmNetManager _networkManager;

    private void Awake()
    {
        _networkManager = GetComponent<FmNetManager>();
        // Handlers are registered on every client start rather than once, since they are tied to
        // the client's lifetime.
        _networkManager.ClientStarted += OnClientStarted;
    }

    private void OnDestroy()
    {
        _networkManager.ClientStarted -= OnClientStarted;
    }

    private void OnClientStarted()
    {
        NetworkClient.RegisterHandler<DisconnectMessage>(OnDisconnect);
        NetworkClient.RegisterHandler<RoundFinishMessage>(OnRoundFinished);
        NetworkClient.RegisterHandler<UpdateServerInfoMessage>(OnUpdateServerInfo);
        NetworkClient.RegisterHandler<UpdateRoomPositionMessage>(OnUpdateRoomPosition);
        NetworkClient.RegisterHandler<UpdateHealthMessage>(OnUpdateHealthMessage);
        NetworkClient.RegisterHandler<DisplayHintMessage>(OnDisplayHintMessage);
        NetworkClient.RegisterHandler<DisplayUsingMessage>(OnDisplayUsingMessage);
        NetworkClient.RegisterHandler<DisplayDeathMessage>(OnDisplayDeath);
    }

    private void OnDisconnect(DisconnectMessage message)
    {
        // Each reason, including unknown ones, shows a box with the same title; only the
        // description key differs.
        switch (message.Type)
        {
            case DisconnectionReason.NotSameVersion:
                MessageBox.Message messageBox = new MessageBox.Message(Localization.GetText("connection_declined_title"),
                                                                        Localization.GetText("diffrent_server_version_desc"));
                MessageBox.Show(messageBox);
                break;

            case DisconnectionReason.Kick:
                MessageBox.Message kickMessage = new MessageBox.Message(Localization.GetText("connection_declined_title"),
                                                                         Localization.GetText("server_kick_desc"));
                MessageBox.Show(kickMessage);
                break;

            default:
                MessageBox.Message longServerVersion = new MessageBox.Message(Localization.GetText("connection_declined_title"),
                                                                              Localization.GetText("unknown_connection_error_desc"));
                MessageBox.Show(longServerVersion);
                break;
        }

        // The disconnect runs after the box is shown, whatever the reason.
        FmNetManager.Singleton.DisconnectSelf();
    }

    private void OnRoundFinished(RoundFinishMessage message) 
    {
        EventBus<string>.Post("DisplayRoundFinish", message.WinnerClass);

        // On a host the server is active in the same process, so only the finish event is posted
        // and no launch data is built.
        if (NetworkServer.active)
            return;

        // Creates launch data of type Client for the current address and port and stores the
        // server's restart delay on it.
        const int returnIndex = (int)LaunchData.LaunchType.Client;
        ushort port = FmNetManager.Singleton.Port;
        LaunchData launchData = LaunchData.Create((LaunchData.LaunchType)returnIndex, FmNetManager.Singleton.networkAddress, port);
        launchData.ServerWaitTime = message.ServerRestartSeconds;
    }

    private void OnUpdateServerInfo(UpdateServerInfoMessage message)
    {
        // Listeners must subscribe with this exact key string, spelling included, or they never
        // receive player data.
        EventBus<PlayerData[]>.Post("UpdaingPlayerData", message.Players);
    }

    private void OnUpdateRoomPosition(UpdateRoomPositionMessage message)
    {
        // Room placement is applied directly to the registry using the name, position and rotation
        // the server sent.
        Game.RoomRegistry.PlaceRoom(message.RoomName, message.Position, message.Rotation);
    }

    private void OnUpdateHealthMessage(UpdateHealthMessage message)
    {
        // Health and maximum health are posted together so listeners receive both in the same
        // event.
        EventBus<int, int>.Post("UpdateHealth", message.Health, message.MaxHealth);
    }

    private void OnDisplayHintMessage(DisplayHintMessage message)
    {
        EventBus<string, float>.Post("DisplayHint", message.Message, message.Duration);
    }

    private void OnDisplayUsingMessage(DisplayUsingMessage message)
    {
        EventBus<UseItemType>.Post("DisplayUsing", message.Type);
    }

    private void OnDisplayDeath(DisplayDeathMessage message)
    {
        // This message carries no fields that are read; it only triggers the death display.
        EventBus.Post("DisplayDeath");
    }
}
