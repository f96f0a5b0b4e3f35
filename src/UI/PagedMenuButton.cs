/*
 * A tab button. On pointer down it raises its Click event and animates its Image toward
 * clickedColor; Unselect animates it back to standartColor. It also exposes its linked panel so
 * PagedMenu can show that panel and hide the rest.
 */
using System.Collections;
using FacilityManager.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FacilityManager.UI {
	[RequireComponent(typeof(Image))]
	public class PagedMenuButton : MonoBehaviour, IPointerDownHandler {
		[SerializeField] private UnityEvent Click;
		
		[Header("Panel settings")]
		[SerializeField] private UIAlphaAnimator _linkedPanel;

		[Header("Animation settings")]
		[SerializeField] private float          animationDuration = 1f;
		[SerializeField] private AnimationCurve interpolationCurve;
		[SerializeField] private Color          standartColor;
		[SerializeField] private Color          clickedColor;

		private Image _image;

		public UIAlphaAnimator LinkedPanel => _linkedPanel;

		private void Start() {
			_image = GetComponent<Image>();
		}

		public void Select() {
			StartCoroutine(StartAnimating(clickedColor));
			// Click fires at once, without waiting for the colour animation.
			Click?.Invoke();
		}

		public void Unselect() {
			StartCoroutine(StartAnimating(standartColor));
		}

		public void OnPointerDown(PointerEventData eventData) {
			Select();
		}
		
		private IEnumerator StartAnimating(Color goalValue) {
			// i grows by frame time divided by animationDuration, so the loop lasts about that
			// many seconds; 1 s at 60 fps is about 60 frames. Each step lerps from the current
			// colour, so the curve's effect compounds from frame to frame.
			for (var i = 0f; i <= 1; i += Time.deltaTime / animationDuration) {
				_image.color = Color.Lerp(_image.color, goalValue, interpolationCurve.Evaluate(i));
				yield return null;
			}

			// This final assignment sets the exact goal colour, covering the last step the loop
			// skips once i passes 1.
			_image.color = goalValue;
		}
	}
}
