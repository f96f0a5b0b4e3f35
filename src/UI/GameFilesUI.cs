/*
 * Opens a Screenshots folder under the user's roaming application-data directory in the system
 * file browser, and creates the folder first if it is absent.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace FacilityManager.UI {
	public class GameFilesUI : MonoBehaviour {

		public void ExploreScreenshotFoler() {
			var fileFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/Facility Manager/Screenshots/";

			if (!Directory.Exists(fileFolder)) Directory.CreateDirectory(fileFolder);
			
			Application.OpenURL("file://" + fileFolder);
		}
	}
}
