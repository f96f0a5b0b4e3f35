/*
 * Runs the pre-round countdown on the server. While the session is waiting for players, each
 * connect or disconnect either resets the timer (one member or fewer) or starts a once-per-second
 * countdown. When the countdown ends it starts the session. timeLeft is a SyncVar whose hook
 * raises the static TimeChanged event with the new value and defaultTime.
 */
using System;
using System.Collections;
using Mirror;
using UnityEngine;

namespace FacilityManager.Behaviours
{
    public class StartRoundTimer : NetworkBehaviour
    {
        public static event Action<float, float> TimeChanged;
        [SyncVar(hook = nameof(OnTimeChanged))]
        private float timeLeft;
        [SyncVar]
        private float defaultTime = 20f;
        private Coroutine coroutine;
        

        public override void OnStartServer()
        {
            // These subscriptions are made only on the server and are removed in OnStopServer, so
            // handlers do not pile up across server restarts.
            Game.Session.MemberConnected += OnMembersChanged;
            Game.Session.MemberDisconnected += OnMembersChanged;
            Game.Session.Started += ResetTimer;
        }

        public override void OnStopServer()
        {
            Game.Session.MemberConnected -= OnMembersChanged;
            Game.Session.MemberDisconnected -= OnMembersChanged;
            Game.Session.Started -= ResetTimer;
        }

        private void OnMembersChanged(int connectionId)
        {
            if (Game.Session.State != SessionState.WaitingForPlayers)
                return;

            if (Game.Session.MembersCount <= 1)
            {
                ResetTimer();
                return;
            }

            // ??= stops a second join from starting a parallel countdown; ResetTimer clears the
            // field so a later join can start a new one.
            coroutine ??= StartCoroutine(StartRoundCountdown());
        }

        /// <summary>
        /// Mirror passes the old value first and the new value second; only the new value is
        /// forwarded, with defaultTime as the total.
        /// </summary>
        private void OnTimeChanged(float endValue, float newValue)
        {
            TimeChanged?.Invoke(newValue, defaultTime);
        }

        private void ResetTimer()
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }

            timeLeft = defaultTime;
        }

        private IEnumerator StartRoundCountdown()
        {
            WaitForSeconds waiting = new WaitForSeconds(1f);

            // With defaultTime 20 the loop runs 20, 19, …, 0, -1, so it takes 21 one-second waits
            // before the session starts.
            while (timeLeft >= 0f)
            {
                yield return waiting;
                timeLeft = timeLeft - 1f;
            }
            
            Game.Session.StartSession();
        }
    }
}
