using System.Collections;
using FacilityManager.Client;
using FacilityManager.Utils;
using UnityEngine;
using UnityEngine.Serialization;

namespace FacilityManager.UI {
	/// <summary>
	/// Routes Escape and Tab to the pause menu and inventory panels. It keeps IsGamePaused and the
	/// cursor in step with whether the inventory, pause or start-round panel is open. Any code that
	/// opens or closes a panel calls SetupCursorVisibility, which applies the new state one frame
	/// later.
	/// </summary>
	public class GameUI : MonoBehaviour {
		[Header("UI lock states")]
		public bool CanSwitchInventory;
		
		[Header("Main UI panels")]
		[SerializeField] private InventoryUI _inventoryUi;
		[SerializeField] private StartRoundUI _startRound;
		[SerializeField] private PauseMenu _pauseMenu;

		[Header("Tooltip objects")]
		[SerializeField] private TooltipMessage tooltip;
		
		[Header("UI Canvas")]
		[SerializeField] private Canvas canvas;
		
		public bool IsGamePaused { get; private set; }
		
		private void Update() {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				_pauseMenu.Opened = !_pauseMenu.Opened;
				SetupCursorVisibility();
			}
			
			// Escape is handled before this check, so the pause menu still toggles while inventory
			// switching is locked.
			if (!CanSwitchInventory) return;
			
			if (Input.GetKeyDown(KeyCode.Tab)) {
				_inventoryUi.Opened = !_inventoryUi.Opened;
				SetupCursorVisibility();
			}
		}

		public void SetupCursorVisibility() {
			// The game counts as paused when at least one of the three panels reports Opened,
			// which each panel bases on its canvas-group alpha being exactly 1.
			bool isUiVisible = false;
			if (_inventoryUi.Opened) isUiVisible = true;
			if (_pauseMenu  .Opened) isUiVisible = true;
			if (_startRound .Opened) isUiVisible = true;

			StartCoroutine(WaitForChangePauseState(isUiVisible));
		}

		public void SetUiVisibile(bool visible) {
			// This only stops the canvas from rendering. The panels' Opened flags and IsGamePaused
			// keep their values.
			canvas.enabled = visible;
		}

		public void ShowTooltip(string message, int duration = 1) {
			tooltip.ShowMessage(message, duration);
		}

		/// <summary>
		/// IsGamePaused and the cursor change only on the next frame, so code reading IsGamePaused
		/// in the frame of the key press still sees the old value.
		/// </summary>
		private IEnumerator WaitForChangePauseState(bool newState) {
			yield return null;
			IsGamePaused = newState;
			CursorUtils.SetCursorVisible(IsGamePaused);
		}
	}
}
