/*
 * The waiting-for-players panel, shown and hidden by event-bus messages at the start and end of
 * the waiting phase. While it is up, it shows the connected player count and a circular timer
 * driven by StartRoundTimer's TimeChanged event. The start button is visible only when Mirror's
 * server is active.
 */
using FacilityManager.Behaviours;
using FacilityManager.Client;
using FacilityManager.Utils;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI {
	public class StartRoundUI : MonoBehaviour {
		[SerializeField] private GameObject    _startRoundButton;
		[SerializeField] private UIFillAnimator _timeCirclebar;
		[SerializeField] private Text _playersConnectedText;

		private CanvasGroup _alphaGroup;

		public bool Opened {
			get => _alphaGroup.alpha == 1;
			set => _alphaGroup.SetState(value);
		}

		private void Start() {
			_alphaGroup = GetComponent<CanvasGroup>();
		}

		private void OnEnable() {
			EventBus                   .Subscribe(EventId.StartingWaitingForPlayers, OnStartWaitingPlayers);
			EventBus                   .Subscribe(EventId.StoppingWaitingForPlayers, OnStopWaitingPlayers);
			EventBus<PlayerData[]>.Subscribe(EventId.UpdaingPlayerData,          OnUpdatingPlayerData);
			// TimeChanged is a static event, so OnDisable must remove the handler, or the timer
			// keeps calling a disabled or destroyed component.
			StartRoundTimer.TimeChanged += OnTimeChanged;

			// This is checked on every enable, so the button reflects whether the server was
			// active at the last enable.
			_startRoundButton.SetActive(NetworkServer.active);
		}

		private void OnDisable() {
			EventBus                   .Unsubscribe(EventId.StartingWaitingForPlayers, OnStartWaitingPlayers);
			EventBus                   .Unsubscribe(EventId.StoppingWaitingForPlayers, OnStopWaitingPlayers);
			EventBus<PlayerData[]>.Unsubscribe(EventId.UpdaingPlayerData,          OnUpdatingPlayerData);
			StartRoundTimer.TimeChanged -= OnTimeChanged;
		}

		public void StartRound() {
			// Wired to the start button, which is shown only when the server is active.
			Game.Session.StartSession();
		}

		private void OnStartWaitingPlayers() {
			_alphaGroup.SetState(true);
		}

		private void OnStopWaitingPlayers() {
			_alphaGroup.SetState(false);
		}

		private void OnUpdatingPlayerData(PlayerData[] players) {
			_playersConnectedText.text = players.Length.ToString();
		}

		private void OnTimeChanged(float seconds, float maxSeconds) {
			// The fill is seconds divided by maxSeconds; for example, 15 of 30 gives a half-filled
			// circle.
			_timeCirclebar.AnimateToValue(seconds / maxSeconds);
		}
	}
}
