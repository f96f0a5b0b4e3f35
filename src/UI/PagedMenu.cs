using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FacilityManager.UI {
	/// <summary>
	/// Switches tabs. Selecting a button unselects every other button, hides every page other than
	/// that button's linked panel, then enables the linked panel.
	/// </summary>
	public class PagedMenu : MonoBehaviour {
		[SerializeField] private PagedMenuButton[] _menuButtons;
		[SerializeField] private UIAlphaAnimator[] _pages;

		public void Select(PagedMenuButton item) {
			foreach (var menuButton in _menuButtons) {
				// The chosen button is not touched here; only the other buttons are told to
				// unselect.
				if (menuButton != item) menuButton.Unselect();
			}

			foreach (var pageSlot in _pages) {
				if (pageSlot != item.LinkedPanel) pageSlot.SetGroupEnabled(false);
			}
			item.LinkedPanel?.SetGroupEnabled(true);
		}


	}
}
