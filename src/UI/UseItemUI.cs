/*
 * Shows a title and a filling progress bar while an item is used. A DisplayUsing event picks a
 * definition by the numeric value of the item type and fills the bar over that definition's using
 * time. A delayed call then hides the panel and empties the bar.
 */
using FacilityManager.Behaviours;
using FacilityManager.Client;
using FacilityManager.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI {
	[RequireComponent(typeof(UIAlphaAnimator))]
	public class UseItemUI : MonoBehaviour {
		[Header("Definitions")]
		[SerializeField] private UseItemDefinition[] _useItemDefinition;

		[Header("UI elements")]
		[SerializeField] private UIFillAnimator _progressBar;
		[SerializeField] private Image          _progressBarImage;
		[SerializeField] private Text _titleText;

		private UIAlphaAnimator _alphaAnimator;

		private void Start() {
			_alphaAnimator = GetComponent<UIAlphaAnimator>();
		}

		private void OnEnable() {
			EventBus<UseItemType>.Subscribe(EventId.DisplayUsing, OnDisplayUsing);
		}

		private void OnDisable() {
			EventBus<UseItemType>.Unsubscribe(EventId.DisplayUsing, OnDisplayUsing);
		}

		private void OnDisplayUsing(UseItemType useItemType) {
			// While a use is in progress, further requests are ignored until OnAnimationOver has
			// run.
			if (IsInvoking(nameof(OnAnimationOver))) return;
			
			// The inspector array must follow UseItemType's numeric order and hold an entry for
			// every value that can be raised.
			var definition = _useItemDefinition[(int)useItemType];

			_titleText.text = Localization.GetText(definition.Title);
			
			_progressBarImage.enabled = true;
			_progressBar.AnimationDuration = definition.UsingTime;
			_progressBar.AnimateToValue(1f);
			_alphaAnimator.SetGroupEnabled(true);

			Invoke(nameof(OnAnimationOver), definition.UsingTime);
		}

		private void OnAnimationOver() {
			_alphaAnimator.SetGroupEnabled(false);
			_progressBarImage.enabled = false;
			// The short duration makes the reset to empty almost instant. The next use sets its
			// own duration before animating again.
			_progressBar.AnimationDuration = 0.01f;
			_progressBar.AnimateToValue(0f);
		}
		
		[System.Serializable]
		private struct UseItemDefinition {
			public string Title;
			public float UsingTime;
		}
	}
}
