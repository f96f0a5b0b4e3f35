/*
 * The pause menu panel. It shows the connected players from event-bus player-data updates and
 * offers close and disconnect actions. Player rows are pooled: each update hides every row, reuses
 * the rows in order, and creates new ones from the prefab only when there are more players than
 * rows. Opened is true only when the canvas-group alpha is exactly 1.
 */
using System.Collections.Generic;
using System.Linq;
using FacilityManager.Client;
using FacilityManager.Utils;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI {
	[RequireComponent(typeof(CanvasGroup))]
	public class PauseMenu : MonoBehaviour {
		[Header("Player list")]
		[SerializeField] private GameObject      playerListItemPrefab;
		[SerializeField] private Transform       playerListRoot;
		[SerializeField] private Text            _connectedCountText;
		
		private CanvasGroup _alphaGroup;
		
		/// <summary>
		/// Holds every row created so far. The list never shrinks; rows beyond the current player
		/// count are only deactivated.
		/// </summary>
		private List<PlayerListItem> _playerList;

		public bool Opened {
			get => _alphaGroup.alpha == 1;
			set => _alphaGroup.SetState(value);
		}

		private void Start() {
			_alphaGroup = GetComponent<CanvasGroup>();
			_playerList = new List<PlayerListItem>();
		}

		private void OnEnable() {
			EventBus<PlayerData[]>.Subscribe(EventId.UpdaingPlayerData, OnUpdatingPlayerData);
		}

		private void OnDisable() {
			EventBus<PlayerData[]>.Unsubscribe(EventId.UpdaingPlayerData, OnUpdatingPlayerData);
		}

		public void OnUpdatingPlayerData(PlayerData[] players) {
			_connectedCountText.text = $"{players.Length} player(s) connected to the server";
			
			// Because every row is hidden first, surplus rows stay hidden. For example, going from
			// 5 players to 3 reuses rows 0 to 2 and leaves rows 3 and 4 inactive.
			foreach (var data in _playerList) {
				data.SetNull();
			}
			
			var i = 0;
			foreach (var data in players) {
				PlayerListItem listItem = null;
				
				if (i >= _playerList.Count) {
					// The prefab must carry a PlayerListItem; otherwise a null row is added and
					// SetData fails on it.
					listItem = Instantiate(playerListItemPrefab, playerListRoot).GetComponent<PlayerListItem>();
					_playerList.Add(listItem);
				} else {
					listItem = _playerList[i];
				}
				
				listItem.SetData(data.Username, data.IsAdmin);
				
				i++;
			}
		}
		
		public void ClosePauseMenu() {
			_alphaGroup.SetState(false);
			// The cursor and pause state are recomputed from all the panels, so closing the menu
			// here stays in step with GameUI.
			ClientManager.Ui.SetupCursorVisibility();
		}

		public void DisconnectFromServer() {
			// Any launch data is destroyed before the client disconnects.
			LaunchData.Instance?.DestroyData();
			FmNetManager.Singleton.DisconnectSelf();
		}
	}
}
