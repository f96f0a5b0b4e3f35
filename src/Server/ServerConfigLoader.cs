/*
 * Loads server settings into properties at Awake and exposes the instance through the static
 * Config until it is destroyed. It creates a "Facility Manager" folder under the application data
 * path. It then reads server_config.cfg from the streaming assets folder, copying the template
 * there if the file is missing. If the file's CONFIG_VERSION differs from Application.version, the
 * file is replaced by the template and parsed again, so values edited in the older file are lost.
 */
using FacilityManager.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace FacilityManager.Server
{
    public class ServerConfigLoader : MonoBehaviour
    {
        public static ServerConfigLoader Config { get; private set; }

        public int ServerWaitTime { get; private set; }
        public string Password { get; private set; }
        public int MaxPlayers { get; private set; }
        public string DiscordWebhook { get; private set; }
        public string Port { get; private set; }

        private void Awake()
        {
            Config = this;

            string userDocumentsConfig = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/Facility Manager";
            Directory.CreateDirectory(userDocumentsConfig);

            string template = $"{Application.streamingAssetsPath}/Templates/server_config_template.cfg";
            string main = $"{userDocumentsConfig}/server_config.cfg";
            main = $"{Application.streamingAssetsPath}/server_config.cfg";

            Deserializer deserializer = new Deserializer();

            if (!File.Exists(main))
            {
                File.Copy(template, main);
            }

            string txt = File.ReadAllText(main);

            Dictionary<string, string> values = deserializer.Parse(txt);

            // CONFIG_VERSION and every key read below must be present, or the dictionary lookup
            // throws.
            if (values["CONFIG_VERSION"] != Application.version)
            {
                File.Delete(main);
                File.Copy(template, main);


                txt = File.ReadAllText(main);
                values = deserializer.Parse(txt);
            }

            // Convert.ToInt32 throws on a value that isn't a whole number, which stops the
            // remaining settings from loading.
            ServerWaitTime = Convert.ToInt32(values["server_wait_time"]);
            // Port is kept as text, unlike the numeric settings.
            Port = values["server_port"];
            DiscordWebhook = values["discord_webhook"];
            Password = values["admin_password"];
            MaxPlayers = Convert.ToInt32(values["max_players"]);
        }

        private void OnDestroy()
        {
            // From here on, Config is null until another loader wakes.
            Config = null;
        }
    }
}
