/*
 * Keeps one Discord SDK client for the whole game. The first instance becomes Singleton, survives
 * scene loads, creates the client in Awake and pumps SDK callbacks in Update. CurrentState starts
 * as None. It becomes FailedToRun if creating the client throws, or Connected once an activity
 * update reports Ok; any other result is only logged. Updates to the current user are raised
 * through ClientUserUpdate and cached in LastClientUser.
 */
using UnityEngine;
using Discord;
using System;

namespace FacilityManager.Utils
{
    public class DiscordController : MonoBehaviour
    {  
        [Header("App ID")]
        [SerializeField]
        private long applicationId;
        
        [Header("Presence")]
        public Presence Presence;

        public static DiscordController Singleton { get; private set; }

        public User LastClientUser { get; private set; }
        public State CurrentState { get; private set; }

        public event Action<User> ClientUserUpdate;

        private Discord.Discord _discord;

        private void Awake()
        {
            if (Singleton)
            {
                // A later duplicate destroys only this component, not its GameObject.
                Destroy(this);
                return;
            }
            Singleton = this;
            DontDestroyOnLoad(gameObject);

            // The presence start time is set once, in Unix seconds, when the singleton wakes.
            Presence.Timestamps = new ActivityTimestamps { Start = DateTimeOffset.Now.ToUnixTimeSeconds(), End = 0 };

            ConnectDiscord();
        }

        private void OnDestroy()
        {
            Disconnect();
        }

        private void Update()
        {
            // Without a client, Update disables itself. The same happens after a ResultException
            // from RunCallbacks, and callbacks then stop being pumped until the component is
            // enabled again.
            if (_discord == null)
            {
                enabled = false;
                return;
            }
            try
            {
                _discord.RunCallbacks();
            }
            catch (ResultException)
            {
                enabled = false;
            }
        }

        public void ConnectDiscord()
        {
            try
            {
                _discord = new Discord.Discord(applicationId, (ulong)CreateFlags.NoRequireDiscord);
            }
            catch (ResultException)
            {
                Debug.Log("Discord lib failed to run");
                CurrentState = State.FailedToRun;
                return;
            }
            UpdatePresence();
            var userManager = _discord.GetUserManager();

            // The event is raised before LastClientUser is updated, so a handler that reads
            // LastClientUser still sees the previous user.
            userManager.OnCurrentUserUpdate += () => {
                User user = userManager.GetCurrentUser();
                ClientUserUpdate?.Invoke(user);
                LastClientUser = user;
            };
        }
  
        public void Disconnect()
        {
            // Disposes whenever the client was created, whether or not an activity update
            // succeeded.
            if(_discord != null)
                _discord.Dispose();
        }

        public void UpdatePresence()
        {
            if (_discord != null)
            {
                Presence.UpdatePresence(_discord.GetActivityManager(), OnActivityUpdate);
            }
        }

        private void OnActivityUpdate(Result result)
        {
            if (result != Result.Ok)
            {
                Debug.Log("Activity update with result: " + result);
                return;
            }
            CurrentState = State.Connected;
        }

        public string GetState()
        {
            // None falls to the default branch and reads "Unknown state".
            switch (CurrentState)
            {
                case State.Connected:
                    return "Connected to Discord";
                case State.FailedToRun:
                    return "Failed to connect";
                default:
                    return "Unknown state";
            }   
        }

        public enum State
        {
            None,
            Connected,
            FailedToRun
        }
    }
}
