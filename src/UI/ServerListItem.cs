/*
 * A pooled row in the server list: SetData fills and shows it, and SetNull hides it. The connect
 * button passes the stored Ip and Port strings to the handler that came with the data.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace FacilityManager.UI {
	public class ServerListItem : MonoBehaviour {
		Action<string, string> _connectHandler;
		Entry _serverEntry;

		[Header("Entry elements")]
		[SerializeField] private Text _title;
		[SerializeField] private Button _connectButton;

		private void Start() {
			_connectButton.onClick.AddListener(OnConnectButtonClick);
		}

		public void SetNull() {
			if(this.gameObject.activeSelf) {
				this.gameObject.SetActive(false);
			}
		}

		public void SetData(Entry entry, Action<string, string> action) {
			if(!gameObject.activeSelf) {
				this.gameObject.SetActive(true);
			}
			_serverEntry = entry;
			_title.text = entry.Name;
			// The handler is replaced on every refill, so a reused row connects to its latest
			// entry.
			_connectHandler = action;
		}

		private void OnConnectButtonClick() {
			_connectHandler(_serverEntry.Ip, _serverEntry.Port);
		}

		/// <summary>
		/// Holds the text fields as parsed from the server list; the port stays a string until the
		/// connect path converts it.
		/// </summary>
		public struct Entry {
			public string Name, Ip, Port;

			public Entry(string name, string ip, string port) {
				Name = name;
				Ip = ip;
				Port = port;
			}
		}
	}
}
