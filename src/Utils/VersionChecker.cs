/*
 * Asks CentralServer for the latest version and, when the reply starts with "fmver-" and differs
 * from Application.version, shows a localized "new version" message box. A failed fetch or a reply
 * without the prefix is ignored.
 */
namespace FacilityManager.Utils {
	using FacilityManager.UI;
	using UnityEngine;
	using static FacilityManager.Utils.CentralServer;

	public class VersionChecker : MonoBehaviour {
		[SerializeField] [Header("Central server")] CentralServer _centalServer;

		private void Start() {
			_centalServer.GetLastVersion(OnFetchVersion);
		}

		private void OnFetchVersion(FetchResult result, string version) {
			if(result != FetchResult.Success)
				return;

			if(!version.StartsWith("fmver-"))
				return;

			// Removes the six-character "fmver-" prefix, so "fmver-X" becomes "X".
			version = version.Substring(6);

			// Any difference shows the box, including a reply older than the running build.
			if(version == Application.version)
				return;

			MessageBox.Show(
				new MessageBox.Message {
					Title = Localization.GetText("new_version_available"),
					Description =  string.Format(Localization.GetText("new_version_available_desc"), version)
				}
			);
		}
	}
}
