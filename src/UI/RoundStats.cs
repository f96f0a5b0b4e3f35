/*
 * Shows two timed notices, each started by an event-bus message: one on spawn naming the local
 * player's class, and one at round end naming the winner. Each runs as a coroutine that fades the
 * notice in, holds it, fades it out and then deactivates it.
 */
using System.Collections;
using FacilityManager.Client;
using FacilityManager.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI {
	public class RoundStats : MonoBehaviour {
		[Header("On Spawn objects")]
		[SerializeField] private UIAlphaAnimator _onSpawn;
		[SerializeField] private Text            _youAreText;
		
		[Header("On End Round objects")]
		[SerializeField] private UIAlphaAnimator _onRoundEnd;
		[SerializeField] private Text            _winnerText;

		private void OnEnable() {
			EventBus.Subscribe(EventId.PlayerSpawned,    OnPlayerSpawned);
			EventBus<string>.Subscribe(EventId.DisplayRoundFinish, OnDisplayRoundFinish);
		}

		private void OnDisable() {
			EventBus.Unsubscribe(EventId.PlayerSpawned, OnPlayerSpawned);
			EventBus<string>.Unsubscribe(EventId.DisplayRoundFinish, OnDisplayRoundFinish);
		}

		/// <summary>
		/// Both notices share this component's coroutines, so StopAllCoroutines cancels whichever
		/// notice is showing before the new one starts, and the cancelled notice is hidden with it.
		/// </summary>
		private void OnPlayerSpawned() {
			_onSpawn.gameObject.SetActive(true);
			_youAreText.text = "YOU ARE " + ClientManager.LocalPlayer.Class;
			// This also stops an earlier spawn notice, so a second spawn restarts the 3 s hold
			// from zero.
			StopAllCoroutines();
			_onRoundEnd.gameObject.SetActive(false);
			StartCoroutine(ShowSpawnCoroutine());
		}

		private void OnDisplayRoundFinish(string winner) {
			_onRoundEnd.gameObject.SetActive(true);
			_winnerText.text = $"{winner} WON";
			StopAllCoroutines();
			_onSpawn.gameObject.SetActive(false);
			StartCoroutine(ShowEndRoundCoroutine());
		}

		private IEnumerator ShowSpawnCoroutine() {
			_onSpawn.AnimateToValue(1f);
			// The 3 s hold is counted from the start of the fade-in. Deactivation follows 1 s
			// after the fade-out begins, about 4 s in all.
			yield return new WaitForSeconds(3f);
			_onSpawn.AnimateToValue(0f);
			yield return new WaitForSeconds(1f);
			_onSpawn.gameObject.SetActive(false);
		}
		
		private IEnumerator ShowEndRoundCoroutine() {
			_onRoundEnd.AnimateToValue(1f);
			// The round-end notice follows the same pattern but holds for 6 s, about 7 s in all.
			yield return new WaitForSeconds(6f);
			_onRoundEnd.AnimateToValue(0f);
			yield return new WaitForSeconds(1f);
			_onRoundEnd.gameObject.SetActive(false);
		}
	}
}
