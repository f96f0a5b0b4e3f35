/*
 * One row of the player list. SetData activates the row, sets the name and shows the admin icon
 * only for admins; SetNull deactivates the row. Each call changes the active state only when it
 * differs.
 */
using FacilityManager.Client;
using FacilityManager.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI {
	public class PlayerListItem : MonoBehaviour {
		[SerializeField] private GameObject _admIcon;
		[SerializeField] private Text       username;

		public void SetNull() {
			if (gameObject.activeSelf) gameObject.SetActive(false);
		}

		public void SetData(string data, bool isAdmin) {
			if (!gameObject.activeSelf) gameObject.SetActive(true);
			_admIcon.SetActive(isAdmin);
			username.text = data;
		}
	}
}
