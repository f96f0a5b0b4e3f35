/*
 * Server-side round state and member list. Members join through AddMember, which spawns them as
 * waiting players before the round starts and as spectators after it, and leave through
 * RemoveMember. Each change re-evaluates the round ending and broadcasts the member list, with
 * admin flags taken from AdminPanel. StartSession works only while WaitingForPlayers and assigns
 * roles in random order. Finish works only while InProgress; it broadcasts the winner and
 * schedules a restart 8 seconds later, so within this class State only moves forward.
 */
using System;
using System.Collections.Generic;
using Mirror;
using UnityEngine;

using FacilityManager.Behaviours;
using FacilityManager.Client;

namespace FacilityManager.Server
{
    public class GameSession : MonoBehaviour
    {
        public event Action<int> MemberConnected;
        public event Action<int> MemberDisconnected;
        public event Action Started;
        public event Action<string> Finished;

        [SerializeField]
        private AdminPanel _adminPanel;

        private List<Member> _members;

        public SessionState State { get; private set; }
        public SessionSummary Summary { get; private set; }

        public IEnumerable<Member> Members => _members;
        public int MembersCount => _members.Count;

        private void Awake()
        {
            _members = new List<Member>();
            Summary = new SessionSummary();
        }

        public Member GetMember(NetworkConnection conn)
        {
            // Find returns null when no member holds that connection.
            return _members.Find((Member player) => player.Connection == conn);
        }

        public Member GetMember(int connectionId)
        {
            return GetMember(NetworkServer.connections[connectionId]);
        }



        public void StartSession()
        {
            if (State != SessionState.WaitingForPlayers) { return; }

            State = SessionState.InProgress;
            // A copy, so members can be removed as they are drawn without changing _members.
            List<Member> membersToSpawn = new List<Member>(_members);

            // Each pass draws one random remaining member, so i counts how many are assigned; e.g.
            // with four members the first drawn is human, the second SCP and the last two human,
            // giving HumansAtStart of 3.
            for (int i = 0; membersToSpawn.Count != 0; i++)
            {
                var member = membersToSpawn[UnityEngine.Random.Range(0, membersToSpawn.Count)];
                membersToSpawn.Remove(member);
                switch (i)
                {
                    case 0: // Always human
                        member.SpawnAsRandomHuman();
                        Summary.HumansAtStart++;
                        break;
                    case 1: // Always SCP
                        member.SpawnAsRandomScp();
                        break;
                    default:
                        member.SpawnAsRandomHuman();
                        Summary.HumansAtStart++;
                        break;
                }
            }

            // Raised only after every member has been spawned.
            Started?.Invoke();
        }

        public void Finish(string winner)
        {
            if (State != SessionState.InProgress) { return; }

            State = SessionState.Finished;
            // Clients get the winner text and the configured restart wait, while the restart here
            // is scheduled after a fixed 8 seconds.
            NetworkServer.SendToAll(new RoundFinishMessage
            {
                WinnerClass = winner,
                ServerRestartSeconds = ServerConfigLoader.Config.ServerWaitTime
            });

            Invoke(nameof(RestartServer), 8f); // Small time for a game to end
            Finished?.Invoke(winner);
        }



        internal void SendMemberInfo()
        {
            List<PlayerData> players = new List<PlayerData>();
            foreach (Member member in _members)
            {
                // The admin flag comes from AdminPanel's authorized connection list.
                bool isAdmin = _adminPanel.IsAuthorized(member.Connection);
                players.Add(new PlayerData(member.Username, member.Connection.connectionId, isAdmin));
            }

            NetworkServer.SendToAll(new UpdateServerInfoMessage { Players = players.ToArray() });
        }

        internal void AddMember(NetworkConnection conn, string username)
        {
            Member newMember = new Member(conn, username);
            _members.Add(newMember);

            // Players who join after the round has started spectate until the next round.
            PlayerClass spawnClass = State == SessionState.WaitingForPlayers ? PlayerClass.WaitingPlayer : PlayerClass.Spectator;
            newMember.SpawnAs(spawnClass);

            MemberConnected?.Invoke(conn.connectionId);
            OnMembersChanged();
        }

        internal void RemoveMember(NetworkConnection connection)
        {
            // A connection that belongs to no member raises no event and sends no broadcast.
            if (_members.RemoveAll((Member m) => m.Connection == connection) == 0)
            {
                return;
            }

            MemberDisconnected?.Invoke(connection.connectionId);
            OnMembersChanged();
        }

        private void OnMembersChanged()
        {
            // A join or leave can change whether the round should end, so that is checked before
            // clients are updated.
            Summary.CalculateRoundEnding();
            SendMemberInfo();
        }

        /// <summary>
        /// Starts creating new game instance
        /// </summary>
        private void RestartServer()
        {
            // ServerOnly restarts as a server and Host as a host; any other mode keeps the server
            // restart default.
            var type = LaunchData.LaunchType.RestartServer;
            if (NetworkManager.singleton.mode == NetworkManagerMode.ServerOnly)
            {
                type = LaunchData.LaunchType.RestartServer;
            }
            else if (NetworkManager.singleton.mode == NetworkManagerMode.Host)
            {
                type = LaunchData.LaunchType.RestartHost;
            }

            // Records how the next instance should launch, on the current port, before this one
            // disconnects.
            LaunchData.Create(type, "", FmNetManager.Singleton.Port);
            FmNetManager.Singleton.DisconnectSelf();
        }
    }
}
