/*
 * Server-side handlers for the client handshake and spectator requests, registered with Mirror
 * once FmNetManager reports that the server has started. A client first authorizes with its game
 * version and username, which adds it to the session as a member. Once it reports being prepared,
 * it receives all room data and, if the round is over, a round finish notice. A spectator request
 * spawns the sender only if it is a member with no player object.
 */
using UnityEngine;
using Mirror;
using FacilityManager.Client;

namespace FacilityManager.Server
{
    public class ServerMessageHandler : MonoBehaviour
    {
        private FmNetManager _networkManager;

        private void Awake()
        {
            _networkManager = GetComponent<FmNetManager>();

            _networkManager.ServerStarted += OnServerStarted;
        }

        private void OnDestroy()
        {
            _networkManager.ServerStarted -= OnServerStarted;
        }

        private void OnServerStarted()
        {
            NetworkServer.RegisterHandler<AuthorizeMessage>(OnAuthorize);
            NetworkServer.RegisterHandler<ClientPreparedMessage>(OnClientPrepared);
            NetworkServer.RegisterHandler<SpawnSpectatorMessage>(OnSpawnSpectator);
        }

        private void OnAuthorize(NetworkConnection conn, AuthorizeMessage message)
        {
            // A client with a different version gets a disconnect notice and is never added as a
            // member.
            if (message.GameVersion != Application.version)
            {
                conn.Send(new DisconnectMessage { Type = DisconnectionReason.NotSameVersion });
                return;
            }

            // An empty username is replaced; a null one is not.
            if (message.Username == "") message.Username = "#UnnamedPlayer#";

            Game.Session.AddMember(conn, message.Username);
        }

        private void OnClientPrepared(NetworkConnection conn, ClientPreparedMessage message)
        {
            Game.RoomRegistry.SendAllData(conn);

            if (Game.Session.State == SessionState.Finished)
            {
                // A fixed placeholder is sent as the winner, and the restart seconds come from
                // ServerWaitTime.
                conn.Send(new RoundFinishMessage { WinnerClass = "Someone", ServerRestartSeconds = ServerConfigLoader.Config.ServerWaitTime });
            }
        }

        private void OnSpawnSpectator(NetworkConnection conn, SpawnSpectatorMessage message)
        {
            Member member = Game.Session.GetMember(conn);

            if (member == null) return;
            // Members that already have a player object, including a spectator from an earlier
            // request, are ignored, so repeated clicks from ClientManager spawn at most once.
            if (member.PlayerObject != null) return;

            member.SpawnAs(PlayerClass.Spectator);
        }
    }
}
