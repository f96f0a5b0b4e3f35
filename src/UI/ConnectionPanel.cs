/*
 * Drives the connect screen: it fetches the server list from CentralServer and shows each server
 * as a reused ServerListItem. It also starts hosting or connecting through FmNetManager using the
 * port and address fields. An empty required field stops the action and shows a localized warning
 * box. Clicking a listed server copies its address and port into the fields and connects at once.
 */
namespace FacilityManager.UI {
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using Utils;
	using static FacilityManager.Utils.CentralServer;

	public class ConnectionPanel : MonoBehaviour {
		[Header("Server list UI")]
		[SerializeField] private GameObject _serverItemPrefab;
		[SerializeField] private Transform _serverListRoot;

		[Header("Toggles")]
		[SerializeField] private Toggle _directConnectToggle;
		[SerializeField] private Toggle _hostToggle;

		[Header("Connection UI")]
		[SerializeField] private Text _connectionStatus;
		[SerializeField] private InputField _ipAddress;
		[SerializeField] private InputField _port;
		[SerializeField] private CentralServer _centralServer;

		/// <summary>
		/// Pool of created rows, reused across refreshes; it grows to the largest list seen and is
		/// never trimmed.
		/// </summary>
		List<ServerListItem> _serverList;

		private void Start() {
			_serverList = new List<ServerListItem>();
			UpdateServers();
		}

		/// <summary>
		/// Hosting wins when both toggles are on; with neither on, nothing happens.
		/// </summary>
		public void Play() {
			if(_hostToggle.isOn) {
				StartHost();
			} else if(_directConnectToggle.isOn) {
				ConnectToServer();
			}
		}

		public void OnDirectConnectToggle(bool isOn) {
			_ipAddress.interactable = isOn;
		}

		private void StartHost() {
			if(IsPortEmpty()) {
				return;
			}
			// ToUInt16 accepts 0 to 65535; larger or non-numeric text throws.
			var port = System.Convert.ToUInt16(_port.text);
			FmNetManager.Singleton.RunHost(port);
		}

		private void ConnectToServer() {
			if(IsIpAddressEmpty()) {
				return;
			}
			if(IsPortEmpty()) {
				return;
			}

			var port = System.Convert.ToUInt16(_port.text);
			FmNetManager.Singleton.Connect(_ipAddress.text, port);
		}

		private bool IsIpAddressEmpty() {
			if(IsFieldEmpty(_ipAddress)) {
				MessageBox.Show(
					new MessageBox.Message(
						Localization.GetText("warning"),
						Localization.GetText("ip_address_empty")
					)
				);
				return true;
			}
			return false;
		}

		private bool IsPortEmpty() {
			if(IsFieldEmpty(_port)) {
				MessageBox.Show(
					new MessageBox.Message(
						Localization.GetText("warning"),
						Localization.GetText("port_empty")
					)
				);
				return true;
			}
			return false;
		}

		private bool IsFieldEmpty(InputField inputField) {
			return string.IsNullOrEmpty(inputField.text);
		}

		public void UpdateServers() {
			_connectionStatus.text = Localization.GetText("fetching_servers");
			_centralServer.GetServers(OnFetchServers);
		}

		private void OnFetchServers(FetchResult result, string servers) {
			if(result == FetchResult.Failed) {
				_connectionStatus.text = Localization.GetText("fetching_servers_failed");
				return;
			}
			// Cleared first, because SetupServerList may replace it with the "no servers" text.
			_connectionStatus.text = "";
			SetupServerList(DeserializeServers(servers));
		}

		private void SetupServerList(List<ServerListItem.Entry> fetchedServers) {
			foreach(var element in _serverList) { // Clear old entries
				element.SetNull();
			}

			if(fetchedServers.Count == 0) {
				_connectionStatus.text = Localization.GetText("no_available_servers");
			}

			// With five pooled rows and three servers, rows 0 to 2 are refilled and shown, and
			// rows 3 and 4 stay hidden.
			int i = 0;
			foreach(var server in fetchedServers) {
				ServerListItem item = null;
				if(i >= _serverList.Count) {
					item = Instantiate(_serverItemPrefab, _serverListRoot).GetComponent<ServerListItem>();
					_serverList.Add(item);
				} else {
					item = _serverList[i];
				}

				// The click handler overwrites both fields and connects directly, whatever the
				// toggles say.
				item.SetData(server, (ip, port) => { _ipAddress.text = ip; _port.text = port; ConnectToServer(); });
				i++;
			}
		}

		/// <summary>
		/// Lines are split on '\n' and fields on a three-backslash separator, so "A\\\B\\\C"
		/// becomes Name A, Ip B, Port C; empty lines are skipped, and each other line needs three
		/// fields.
		/// </summary>
		private List<ServerListItem.Entry> DeserializeServers(string sourceString) {
			List<ServerListItem.Entry> list = new List<ServerListItem.Entry>();
			string[] splitServers = sourceString.Split('\n');
			foreach(var str in splitServers) {
				if(str.Length == 0)
					continue;
				string[] value = str.Split(new string[] { @"\\\" }, System.StringSplitOptions.RemoveEmptyEntries);
				list.Add(new ServerListItem.Entry(value[0], value[1], value[2]));
			}
			return list;
		}
	}
}
