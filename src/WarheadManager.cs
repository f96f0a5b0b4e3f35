/*
 * Runs a detonation countdown on the server with a synced state, while clients get text, a
 * progress ring, audio and light color through RPCs. StartCountdown, allowed only from Idle, sets
 * a DateTime clock and starts DecrementingTime, which reports once per second. Meanwhile, server
 * Update subtracts unscaled frame time from the clock. When the clock's hour drops below 1, the
 * state becomes Detonated and an explosion zone is spawned; from then on, neither starting nor
 * stopping has any effect. A stop with 30 seconds or fewer left makes later starts use the
 * 30-second clock.
 */
using System;
using System.Collections;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager
{

    public class WarheadManager : NetworkBehaviour
    {
        [SerializeField, Header("Canvas elements")]
        private Text readyText;
        [SerializeField]
        private Text secondsLeftText;
        [SerializeField]
        private Image circleProgress;
        
        [SerializeField, Header("Audio clips")]
        private AudioClip detonationCanceled;
        [SerializeField]
        private AudioClip main90Sec;
        [SerializeField]
        private AudioClip resume30Sec;
        
        [SerializeField, Header("Other stuff")]
        private PowerManager powerController;
        [SerializeField]
        private GameObject _explosionZone;
        [SerializeField]
        private AudioSource audioSource;
        
        private Coroutine _blinkingCoroutine;
        private DateTime _time;
        [SyncVar]
        private State _state;
        public State CurrentState => _state;
        
        private bool _detonationInevitable;
        private bool _wasPaused;
        private int _initTime;
        
        public event Action OnStarted;
        public event Action OnStopped;
        public event Action OnDetonated;

        public override void OnStartServer()
        {
            _detonationInevitable = false;
            _state = State.Idle;
            _wasPaused = false;
        }

        public override void OnStartClient()
        {
            // Lets a client that joins mid-countdown catch up from the synced state. The Detonated
            // state also shows red light and "COUNTING DOWN".
            if (_state != State.Idle)
            {
                powerController.SetLightColor(Color.red);
                readyText.text = "COUNTING DOWN";
            }
        }

        private void Update()
        {
            // The clock advances only on the server. Unscaled time keeps Time.timeScale from
            // slowing it.
            if (!isServer) return;
            if (_state == State.CountingDown)
            {
                // At 60 fps this subtracts about 16.7 ms per frame.
                _time = _time.AddMilliseconds(- (Time.unscaledDeltaTime * 1000));
            }
        }

        [Server]
        public void TryStopCountdown()
        {
            // Only this path respects _detonationInevitable; calling StopCountdown directly does
            // not check it.
            if (_detonationInevitable) return;
            StopCountdown();
        }

        [Server]
        public void StartCountdown()
        {
            if (_state != State.Idle) return;
            if (_wasPaused)
            {
                // Remaining time is held as minutes and seconds past hour 1, and the hour dropping
                // to 0 means time is up. The resume clock first reports 36 seconds and the full
                // clock reports 101, while _initTime is set to 30 or 90.
                _time = new DateTime(2010, 1, 1, 1, 0, 36);
            }
            else
            {
                _time = new DateTime(2010, 1, 1, 1, 1, 41);
            }

            _initTime = _wasPaused ? 30 : 90;
            _state = State.CountingDown;
            RpcSetReadyText("COUNTING DOWN");
            StartCoroutine(DecrementingTime());
            RpcSetLightColor(Color.red);
            RpcAnnounceStart(_initTime);
            OnStarted?.Invoke();
        }

        [Server]
        public void StopCountdown()
        {
            if (_state != State.CountingDown) return;
            // Minute 0 with second at most 30 means 30 seconds or fewer are left. _wasPaused is
            // reset only in OnStartServer, so after one such stop, each later start on this server
            // uses the resume clock.
            if (_time.Second <= 30 && _time.Minute == 0)
            {
                _wasPaused = true;
            }

            _state = State.Idle;
            // Ends DecrementingTime, which stops the once-a-second reports and the detonation
            // check.
            StopAllCoroutines();
            RpcSetReadyText("READY");
            // The disabled flag shows "---" and a full ring, and the numbers are ignored.
            RpcUpdateTime(true, 0f, 0f);
            RpcSetLightColor(Color.white);
            RpcAnnounceCancel();
            OnStopped?.Invoke();
        }

        [Server]
        public void Detonate()
        {
            // The zone is instantiated on the server, then spawned through Mirror so clients
            // receive it.
            NetworkServer.Spawn(Instantiate(_explosionZone));
            OnDetonated?.Invoke();
        }
        
        private IEnumerator DecrementingTime()
        {
            while (true)
            {
                // An hour below 1 means the clock has passed 01:00:00.
                if (_time.Hour < 1)
                {
                    _state = State.Detonated;
                    RpcBlinkProgress(false);
                    Detonate();
                    yield break;
                }

                // From 10 seconds left (the once-a-second sample can skip the tenth second itself),
                // TryStopCountdown stops working and clients start blinking the progress ring, once.
                if (!_detonationInevitable && _time.Second <= 10 && _time.Minute == 0)
                {
                    _detonationInevitable = true;
                    RpcBlinkProgress(true);
                }

                // Remaining seconds are minute * 60 + second. For example, 45 seconds left against
                // an _initTime of 90 gives a fill of 0.5.
                RpcUpdateTime(false, _time.Second + _time.Minute * 60, _initTime);

                yield return new WaitForSeconds(1f);
            }
        }

        [ClientRpc]
        private void RpcAnnounceCancel()
        {
            audioSource.Stop();
            audioSource.PlayOneShot(detonationCanceled);
        }

        [ClientRpc]
        private void RpcAnnounceStart(int initedSeconds)
        {
            audioSource.Stop();
            switch (initedSeconds)
            {
                case 90:
                    audioSource.PlayOneShot(main90Sec);
                    break;
                case 30:
                    audioSource.PlayOneShot(resume30Sec);
                    break;
                default:
                    // Only 90 and 30 are accepted, which are the two values StartCountdown can
                    // send.
                    throw new ArgumentException("Wrong seconds value");
            }
                
        }

        [ClientRpc]
        private void RpcSetReadyText(string text)
        {
            readyText.text = text;
        }

        [ClientRpc]
        private void RpcBlinkProgress(bool active)
        {
            if (active)
            {
                // Each true call starts a new blink coroutine and replaces the stored reference.
                _blinkingCoroutine = StartCoroutine(BlinkCoroutine());
                return;
            }
            
            if (_blinkingCoroutine != null)
                StopCoroutine(_blinkingCoroutine);
            // Stopping leaves the ring white, whichever blink phase it was in.
            circleProgress.color = Color.white;
        }

        [ClientRpc]
        private void RpcUpdateTime(bool disabled, float time, float _initTime)
        {
            if (disabled)
            {
                secondsLeftText.text = "---";
                circleProgress.fillAmount = 1f;
                return;
            }
            secondsLeftText.text = time.ToString();
            circleProgress.fillAmount = (float)time / _initTime;
        }
        
        private IEnumerator BlinkCoroutine()
        {
            while (true)
            {
                circleProgress.color = Color.red;
                yield return new WaitForSeconds(0.5f);
                circleProgress.color = Color.white;
                yield return new WaitForSeconds(0.5f);
            }
        }

        [ClientRpc]
        private void RpcSetLightColor(Color color)
        {
            powerController.SetLightColor(color);
        }
    
        public enum State
        {
            Idle,
            CountingDown,
            Detonated,
        }
    }
}
