// Stand-in for Mirror's NetworkManager: starts/stops server, host and client and drives their scene changes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mirror
{
    public enum NetworkManagerMode { Offline, ServerOnly, ClientOnly, Host }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton { get; private set; }

        // The scene load's operation while a network scene change is loading; null otherwise.
        public static AsyncOperation loadingSceneAsync;

        private static readonly List<Action<string>> s_pendingLoads = new List<Action<string>>();

        public bool dontDestroyOnLoad = true;
        public string networkAddress = "localhost";
        public int maxConnections = 100;
        public string onlineScene;
        public string offlineScene;
        public Transport transport;

        private bool _stopping;
        private int _sceneToken;

        public NetworkManagerMode mode { get; private set; }
        public bool isNetworkActive => NetworkServer.active || NetworkClient.active;

        // Keeps the first manager (across scenes); a later one destroys its own game object.
        public virtual void Awake()
        {
            if (singleton != null && singleton != this)
            {
                Debug.Log($"NetworkManager: one already exists; destroying the duplicate on {gameObject.name}");
                Destroy(gameObject);
                return;
            }
            singleton = this;
            if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
            if (transport == null) transport = GetComponent<Transport>();
            Transport.active = transport;
            NetworkLoop.Ensure();
        }

        public virtual void Start()
        {
            // A batch-mode run always starts a server in this stub; Mirror's own Start does so
            // only when its headless start setting asks for it.
            if (singleton == this && Application.isBatchMode) StartServer();
        }

        public virtual void OnDestroy()
        {
            if (singleton == this) singleton = null;
        }

        public void StartServer()
        {
            if (NetworkServer.active) return;
            mode = NetworkManagerMode.ServerOnly;
            if (Listen()) ChangeScene(onlineScene, FinishServerStart);
        }

        public void StartHost()
        {
            if (NetworkServer.active || NetworkClient.active) return;
            mode = NetworkManagerMode.Host;
            if (!Listen()) return;
            ChangeScene(onlineScene, () =>
            {
                FinishServerStart();
                NetworkClient.ConnectHost();
                OnStartHost();
                OnStartClient();
                OnServerConnect(NetworkServer.localConnection);
                OnClientConnect();
            });
        }

        // Connects through the in-process registry; the result arrives next frame (connect or refusal).
        public void StartClient()
        {
            if (NetworkClient.active) return;
            mode = NetworkManagerMode.ClientOnly;
            Transport.active = transport;
            NetworkClient.Connect(networkAddress, transport != null ? transport.Port : (ushort)7777);
            OnStartClient();
        }

        public void StopHost() => Stop(() => { OnStopHost(); StopClientCore(); StopServerCore(); });
        public void StopServer() => Stop(() => { if (mode == NetworkManagerMode.Host) StopClientCore(); StopServerCore(); });
        public void StopClient() => Stop(StopClientCore);

        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
        public virtual void OnStartHost() { }
        public virtual void OnStopHost() { }
        public virtual void OnServerConnect(NetworkConnectionToClient conn) { }
        public virtual void OnServerReady(NetworkConnectionToClient conn) => NetworkServer.SetClientReady(conn);
        /// <summary>
        /// Empty in this stub; Mirror's default instantiates playerPrefab, at a start position when
        /// there is one, and adds it with AddPlayerForConnection.
        /// </summary>
        public virtual void OnServerAddPlayer(NetworkConnectionToClient conn) { }
        public virtual void OnServerSceneChanged(string sceneName) { }
        /// <summary>
        /// Empty in this stub; Mirror's default readies the client and, with autoCreatePlayer set,
        /// sends the request to add a player.
        /// </summary>
        public virtual void OnClientConnect() { }
        public virtual void OnClientDisconnect() { }
        /// <summary>
        /// Also empty here, whereas Mirror's default readies a connected client and asks for a
        /// player when autoCreatePlayer is set and none exists yet.
        /// </summary>
        public virtual void OnClientSceneChanged() { }

        public virtual void OnServerDisconnect(NetworkConnectionToClient conn) => NetworkServer.DestroyPlayerForConnection(conn);

        // NetworkClient reached its RemoteServer: load the online scene as the server's scene message would.
        internal void ClientConnected()
        {
            ChangeScene(onlineScene, () => { OnClientConnect(); OnClientSceneChanged(); });
        }

        // The server dropped (or refused) this client.
        internal void ClientDisconnected()
        {
            OnClientDisconnect();
            StopClient();
        }

        internal static void ResetStatics()
        {
            s_pendingLoads.ForEach(pending => Engine.SceneLoaded -= pending);
            s_pendingLoads.Clear();
            singleton = null;
            loadingSceneAsync = null;
        }

        private bool Listen()
        {
            Transport.active = transport;
            NetworkServer.Listen(maxConnections);
            if (!NetworkServer.active) mode = NetworkManagerMode.Offline;
            return NetworkServer.active;
        }

        private void FinishServerStart()
        {
            NetworkServer.SpawnObjects();
            OnStartServer();
            OnServerSceneChanged(onlineScene);
        }

        // Stopping is not re-entrant: a stop that loads a scene (or whose callbacks stop again) runs once.
        private void Stop(Action stop)
        {
            if (_stopping) return;
            _stopping = true;
            try
            {
                stop();
            }
            finally
            {
                _stopping = false;
            }
        }

        private void StopServerCore()
        {
            if (!NetworkServer.active) return;
            OnStopServer();
            NetworkServer.Shutdown();
            mode = NetworkManagerMode.Offline;
            ChangeScene(offlineScene, null);
        }

        private void StopClientCore()
        {
            if (!NetworkClient.active) return;
            bool host = mode == NetworkManagerMode.Host;
            OnStopClient();
            NetworkConnectionToClient local = NetworkServer.localConnection;
            if (host && local != null)
            {
                NetworkServer.RemoveLocalConnection();
                OnServerDisconnect(local);
            }
            NetworkClient.Shutdown();
            _sceneToken++;
            if (host) return;
            mode = NetworkManagerMode.Offline;
            ChangeScene(offlineScene, null);
        }

        // Loads `scene` through the engine (unless unset or already active), then runs `then`, at once or
        // when a load deferred to the end of the frame has finished. A later stop cancels `then`.
        private void ChangeScene(string scene, Action then)
        {
            // Scene changes stay local in this stub: unlike Mirror's ServerChangeScene, no scene
            // message goes to clients and no client is marked not ready.
            int token = ++_sceneToken;
            if (string.IsNullOrEmpty(scene) || SceneManager.GetActiveScene().name == scene)
            {
                then?.Invoke();
                return;
            }
            bool done = false;
            Action<string> onLoaded = null;
            onLoaded = loaded =>
            {
                if (loaded != scene) return;
                Engine.SceneLoaded -= onLoaded;
                s_pendingLoads.Remove(onLoaded);
                done = true;
                loadingSceneAsync = null;
                if (token == _sceneToken && this != null) then?.Invoke();
            };
            Engine.SceneLoaded += onLoaded;
            s_pendingLoads.Add(onLoaded);
            AsyncOperation operation = SceneManager.LoadSceneAsync(scene);
            if (!done) loadingSceneAsync = operation;
        }
    }
}
