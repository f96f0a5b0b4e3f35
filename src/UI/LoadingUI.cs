/*
 * Shows scene-loading progress and connection status. Each frame it reads Mirror's
 * NetworkManager.loadingSceneAsync and, while a load is running, shows its progress on the bar and
 * the percentage text. Event-bus messages show the connecting panel with a status message, or hide
 * it, through the child UIAlphaAnimator.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using FacilityManager.Utils;
using FacilityManager.Client;

namespace FacilityManager.UI {
    public class LoadingUI : MonoBehaviour {
        [SerializeField] private Image progressBar;
        [SerializeField] private Text percentText;
        [SerializeField] private Text statusText;

        private UIAlphaAnimator _connectionAlpha;

        private void Awake() {
	        // Awake runs before OnEnable, so the animator is cached before the handlers that use
	        // it are subscribed.
	        _connectionAlpha = GetComponentInChildren<UIAlphaAnimator>();
        }

        private void OnEnable() {
	        EventBus<string>.Subscribe(EventId.DisplayConnectingProgress, OnDisplayConnectingProgress);
	        EventBus        .Subscribe(EventId.HideConnectingProgress,    OnHideConnectingProgress);
        }

        private void OnDisable() {
	        EventBus<string>.Unsubscribe(EventId.DisplayConnectingProgress, OnDisplayConnectingProgress);
	        EventBus        .Unsubscribe(EventId.HideConnectingProgress,    OnHideConnectingProgress);
        }

        private void Update() {
	        var loadOperation = NetworkManager.loadingSceneAsync;
	        
	        if (loadOperation != null) {
				// Unity's scene load holds at 0.9 until activation is allowed, so dividing by 0.9
				// spreads the loading stage over 0 to 1. For example, 0.45 becomes 0.5, shown as
				// 50%.
				float progress = loadOperation.progress / 0.9f;
				
				// When the raw value reaches 1, the scaled value is about 1.11, so the bar stays
				// at its last value.
				if (progress <= 1f) {
					UpdateLoadingProgress(progress);
				}
			}
        }

        private void OnDisplayConnectingProgress(string connectionMessage) {
	        // Only the text resets to 0%; the bar's fill keeps its last value.
	        percentText  .text = "0%";
	        statusText   .text = connectionMessage;

	        _connectionAlpha.SetGroupEnabled(true);
        }
        
        private void OnHideConnectingProgress() {
	        _connectionAlpha.SetGroupEnabled(false);
        }
        
        private void UpdateLoadingProgress(float _progress) {
            progressBar.fillAmount = _progress;
            percentText.text = (_progress * 100f)+"%";
        }
    }
}
