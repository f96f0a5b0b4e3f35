/*
 * Built-in plugin that reports game events to Discord and plays the opening announcement.
 * Initialize stores the PluginGame and subscribes to the session's start and finish events and to
 * the warhead's start, stop and detonation events. Each handler sends one Discord message through
 * FmServer. On session start it also schedules the containment breach announcement four seconds
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using FacilityManager.PluginApi;
using FacilityManager.Server;
using UnityEngine;

namespace FacilityManager.Core
{
    public class CorePlugin : PluginApi.Plugin
    {
        private PluginGame _game;

        public override FacilityManager.PluginApi.PluginInfo GetInfo()
        {
            // ApiCompatibilityLevel must equal Api.CompatibilityLevel exactly, or PluginLoader
            // rejects this plugin without calling Initialize.
            return new PluginApi.PluginInfo
            {
                ApiCompatibilityLevel = 40101,
                Name = "FM CorePlugin"
            };
        }

        public override void Initialize(PluginGame game)
        {
            _game = game;

            _game.Session.Started += OnSessionStarted;
            _game.Session.Finished += OnSessionFinished;

            _game.Warhead.OnStarted += OnWarheadStarted;
            _game.Warhead.OnStopped += OnWarheadStopped;
            _game.Warhead.OnDetonated += OnWarheadDetonated;
        }

        private void OnSessionStarted()
        {
            // Plugin is a plain class with no coroutine support, so the delay runs as a coroutine
            // on the session object.
            _game.Session.StartCoroutine(DelayStartAnnouncement());
            FmServer.SendDiscord($"New round started with {_game.Session.MembersCount} player(s).");
        }

        private void OnSessionFinished(string winner)
        {
            // winner is whatever string the session passes, such as "HUMAN" or "SCP" from
            // SessionSummary.
            FmServer.SendDiscord("Round ended. " + winner + " won.");
        }

        private void OnWarheadStarted()
        {
            FmServer.SendDiscord("Alpha warhead emergency detonation sequence engaged.");
        }

        private void OnWarheadStopped()
        {
            FmServer.SendDiscord("Alpha warhead detonation cancelled.");
        }

        private void OnWarheadDetonated()
        {
            FmServer.SendDiscord("Alpha warhead has been detonated.");
        }

        private IEnumerator DelayStartAnnouncement()
        {
            yield return new WaitForSeconds(4f);
            _game.Announcer.Say(AnnouncmentType.ContainmentBreach);
        }
    }
}
