/*
 * Server-side singleton that runs the global blink cycle, gives keycard access rules by variant
 * and posts messages to a Discord webhook. Awake stores the instance and its PlayerSpawner, so the
 * static Spawner and SendDiscord rely on it having run. When the server starts, an endless
 * coroutine keeps SculptureStopper.PlayersBlinking false for openEyesTime and then true for
 * closeEyesTime.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.Networking;
using Mirror;

using FacilityManager.Behaviours;

namespace FacilityManager.Server
{
    public class FmServer : NetworkBehaviour
    {
        [Header("Global blinking params")]
        [SerializeField]
        private float closeEyesTime = 0.4f;
        [SerializeField]
        private float openEyesTime = 2f;

        [Header("Access rules")]
        [SerializeField]
        private CardreaderAccess[] _keycardAccessRules;

        private PlayerSpawner _playerSpawner;

        public static PlayerSpawner Spawner => Singleton._playerSpawner;

        public static FmServer Singleton { get; private set; }


        private void Awake()
        {
            Singleton = this;
            _playerSpawner = GetComponent<PlayerSpawner>();
        }

        public override void OnStartServer()
        {
            base.OnStartServer();

            StartCoroutine(ActivatePlayerBlinking());
        }

        public CardreaderAccess GetKeycardAccess(int accessNumber)
        {
            // Only numbers past the end of the rules array are rejected, with ArgumentException.
            if (accessNumber >= _keycardAccessRules.Length)
            {
                throw new ArgumentException("Unknows variant for access rules");
            }

            return _keycardAccessRules[accessNumber];
        }

        private IEnumerator ActivatePlayerBlinking()
        {
            var waitingWhenSee = new WaitForSeconds(openEyesTime);
            var waitingWhenBlink = new WaitForSeconds(closeEyesTime);

            // With the default values, one cycle lasts 2.4 seconds, and players count as blinking
            // for 0.4 of them.
            while (true)
            {
                yield return waitingWhenSee; // We don't blink

                SculptureStopper.PlayersBlinking = true;
                yield return waitingWhenBlink;
                SculptureStopper.PlayersBlinking = false;
            }
        }

        public static void SendDiscord(string message)
        {
            var url = ServerConfigLoader.Config.DiscordWebhook;
            // The literal value "none" in the config turns webhook posting off.
            if (ServerConfigLoader.Config.DiscordWebhook == "none") { return; }

            Singleton.StartCoroutine(Singleton.SendToDiscord(url, message));
        }

        private IEnumerator SendToDiscord(string webhookUrl, string message)
        {
            WWWForm form = new WWWForm();
            form.AddField("content", message);

            // The request is disposed when the coroutine ends after the send; its result is not
            // read.
            using var webhook = UnityWebRequest.Post(webhookUrl, form);
            yield return webhook.SendWebRequest();
        }
    }
}
