/*
 * Client-side admin panel that turns each button into an AdminPanel.RequestMessage sent through
 * Mirror's NetworkClient. Authorize sends the password, and only an AuthSuccessfull reply swaps
 * the auth panel for the controls panel. Player lists arrive on the "UpdaingPlayerData" EventBus
 * channel and fill both the player dropdown and _lastPlayerData. Player-targeted requests use the
 * selected dropdown index to look up that player's ConnectionId, so at least one player update
 * must arrive before they are used.
 */
using FacilityManager.Client;
using FacilityManager.Server;
using Mirror;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI {
	public class AdminPanelUI : MonoBehaviour {
		/// <summary>
		/// Source of server replies; OnEnable and OnDisable add and remove the handler.
		/// </summary>
		[SerializeField] private AdminPanel _adminPanel;

		[Header("Authorization UI")]
		[SerializeField] private GameObject _authPanel;
		[SerializeField] private InputField _passwordField;
		[SerializeField] private Text _resultText;

		[Header("Controls UI")]
		[SerializeField] private GameObject _controlsPanel;
		[SerializeField] private Dropdown _selectedPlayer;
		[SerializeField] private Dropdown _selectedClass;
		[SerializeField] private Dropdown _selectedItem;
		[SerializeField] private Dropdown _selectedRoom;
		[SerializeField] private InputField _healthValue;
		[SerializeField] private InputField _maxhealthValue;

		/// <summary>
		/// Index-aligned with the _selectedPlayer options, so option i targets
		/// _lastPlayerData[i].ConnectionId; null until the first player update.
		/// </summary>
		private PlayerData[] _lastPlayerData;
		int[][] _itemVariants;

		private void Start() {
			// Each row pairs an item type with a keycard level, indexed by the option position in
			// _selectedItem. The dropdown options must therefore follow this row order.
			// Non-keycard items send variant 0 as their second argument.
			_itemVariants = new int[][]{
				new int[]
				{ (int)ItemType.Keycard, 0 },
				new int[]
				{ (int)ItemType.Keycard, 1 },
				new int[]
				{ (int)ItemType.Keycard, 2 },
				new int[]
				{ (int)ItemType.Keycard, 3 },
				new int[]
				{ (int)ItemType.Flashlight, 0 },
				new int[]
				{ (int)ItemType.Battery, 0 },
				new int[]
				{ (int)ItemType.Scp420J, 0 },
				new int[]
				{ (int)ItemType.HealKit, 0 },
				new int[]
				{ (int)ItemType.Grenade, 0 }
			};
		}

		/// <summary>
		/// Paired with OnDisable so a hidden panel stops reacting and the handlers are not added
		/// twice.
		/// </summary>
		private void OnEnable() {
			EventBus<PlayerData[]>.Subscribe("UpdaingPlayerData", OnUpdatingPlayerData);
			_adminPanel.OnServerResponsed += OnServerResposed;
		}

		private void OnDisable() {
			EventBus<PlayerData[]>.Unsubscribe("UpdaingPlayerData", OnUpdatingPlayerData);
			_adminPanel.OnServerResponsed -= OnServerResposed;
		}

		/// <summary>
		/// The room list is built here, before any reply arrives, so it is ready when the controls
		/// panel opens.
		/// </summary>
		public void Authorize() {
			// Filled anew on each attempt, so a retry after a wrong password lists each room once.
			_selectedRoom.options.Clear();
			foreach(var room in Game.RoomRegistry.List) {
				_selectedRoom.options.Add(new Dropdown.OptionData(room.Name));
			}

			NetworkClient.Send(new AdminPanel.RequestMessage {
				Type = AdminPanel.RequestType.Authorization,
				Content = _passwordField.text
			});
		}

		public void GiveItem() {
			// The option index picks a row: option 0 sends keycard variant 0, and option 4 sends the
			// flashlight.
			int idItemType = _itemVariants[_selectedItem.value][0];
			int idKeycardLevel = _itemVariants[_selectedItem.value][1];

			NetworkClient.Send(new AdminPanel.RequestMessage {
				Type = AdminPanel.RequestType.GiveItem,
				IntArgs = new int[] { idItemType, idKeycardLevel },
				TargetPlayer = _lastPlayerData[_selectedPlayer.value].ConnectionId
			});
		}

		/// <summary>
		/// The class option index is sent as the class number, so the order of _selectedClass
		/// options decides which class each entry means.
		/// </summary>
		public void Spawn() {
			NetworkClient.Send(new AdminPanel.RequestMessage {
				Type = AdminPanel.RequestType.Spawn,
				IntArgs = new int[] { _selectedClass.value },
				TargetPlayer = _lastPlayerData[_selectedPlayer.value].ConnectionId
			});
		}

		public void StartRound() {
			NetworkClient.Send(new AdminPanel.RequestMessage {
				Type = AdminPanel.RequestType.StartRound
			});
		}

		public void EndRound() {
			NetworkClient.Send(new AdminPanel.RequestMessage {
				Type = AdminPanel.RequestType.EndRound
			});
		}

		public void SetHealth() {
			// Convert.ToInt32 throws on empty or non-numeric text, so nothing is sent then; "75"
			// sends 75.
			var value = Convert.ToInt32(_healthValue.text);
			NetworkClient.Send(new AdminPanel.RequestMessage {
				Type = AdminPanel.RequestType.SetHealth,
				IntArgs = new int[] { value },
				TargetPlayer = _lastPlayerData[_selectedPlayer.value].ConnectionId
			});
		}

		public void SetMaxHealth() {
			var value = Convert.ToInt32(_maxhealthValue.text);
			NetworkClient.Send(new AdminPanel.RequestMessage {
				Type = AdminPanel.RequestType.SetMaxHealth,
				IntArgs = new int[] { value },
				TargetPlayer = _lastPlayerData[_selectedPlayer.value].ConnectionId
			});
		}

		public void StartWarhead() {
			NetworkClient.Send(new AdminPanel.RequestMessage {
				Type = AdminPanel.RequestType.StartWarhead
			});
		}

		public void StopWarhead() {
			NetworkClient.Send(new AdminPanel.RequestMessage {
				Type = AdminPanel.RequestType.StopWarhead
			});
		}

		public void EnablePower() {
			NetworkClient.Send(new AdminPanel.RequestMessage {
				Type = AdminPanel.RequestType.EnablePower
			});
		}

		public void DisablePower() {
			NetworkClient.Send(new AdminPanel.RequestMessage {
				Type = AdminPanel.RequestType.DisablePower
			});
		}

		public void Kick() {
			NetworkClient.Send(new AdminPanel.RequestMessage {
				Type = AdminPanel.RequestType.Kick,
				TargetPlayer = _lastPlayerData[_selectedPlayer.value].ConnectionId
			});
		}

		public void TeleportTo() {
			NetworkClient.Send(new AdminPanel.RequestMessage {
				Type = AdminPanel.RequestType.TeleportToPlayer,
				TargetPlayer = _lastPlayerData[_selectedPlayer.value].ConnectionId
			});
		}

		public void TeleportToRoom() {
			// The room is sent by the option text, which Authorize filled from the RoomRegistry
			// names.
			string name = _selectedRoom.options[_selectedRoom.value].text;
			NetworkClient.Send(new AdminPanel.RequestMessage {
				Type = AdminPanel.RequestType.TeleportToRoom,
				TargetPlayer = _lastPlayerData[_selectedPlayer.value].ConnectionId,
				Content = name
			});
		}

		/// <summary>
		/// Only the two authorization outcomes change the UI; any other response type is ignored
		/// here.
		/// </summary>
		private void OnServerResposed(AdminPanel.ResponseMessage message) {
			if(message.Type == AdminPanel.ResponseType.AuthFailed) {
				_resultText.text = "Failed to authorize";
			} else if(message.Type == AdminPanel.ResponseType.AuthSuccessfull) {
				_authPanel.SetActive(false);
				_controlsPanel.SetActive(true);
			}
		}

		/// <summary>
		/// Replaces the cached array and relists usernames in array order, so with three players
		/// options 0 to 2 map to entries 0 to 2; RefreshShownValue updates the visible caption.
		/// </summary>
		private void OnUpdatingPlayerData(PlayerData[] players) {
			_lastPlayerData = players;
			_selectedPlayer.options.Clear();
			for(int i = 0; i < players.Length; i++) {
				if(i >= _selectedPlayer.options.Count) {
					_selectedPlayer.options.Add(new Dropdown.OptionData(players[i].Username));
				} else {
					_selectedPlayer.options[i].text = players[i].Username;
				}
			}
			_selectedPlayer.RefreshShownValue();
		}
	}
}
