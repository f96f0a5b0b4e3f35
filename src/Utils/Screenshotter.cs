/*
 * Saves PNG screenshots on F5 or from the context menu into a "Facility Manager/Screenshots"
 * folder under the user's application-data directory. TakeScreenshot hides the game UI and sets a
 * flag. LateUpdate consumes the flag and starts Capture, which waits for the end of the frame,
 * grabs the screen, restores the UI and writes the file.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using FacilityManager.Client;

namespace FacilityManager.Utils {
	public class Screenshotter : MonoBehaviour {
		/// <summary>
		/// Super-size factor for ScreenCapture: 1 captures at screen resolution and 2 at double.
		/// </summary>
		[SerializeField][Header("Screenshot parameters")] private int _qualtiyFactor = 1;

		private bool _screenshotTaking;
		private string _screenshotFolder;

		private void Awake() {
			string homeFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			string gameFolder = homeFolder + "/Facility Manager";
			_screenshotFolder = gameFolder + "/Screenshots";
		}

		private void Update() {
			if(Input.GetKeyDown(KeyCode.F5)) {
				TakeScreenshot();
			}
		}

		private void LateUpdate() {
			// The flag is cleared before starting the coroutine, so one request yields one
			// capture.
			if(_screenshotTaking) {
				_screenshotTaking = false;
				StartCoroutine(Capture());
			}
		}

		[ContextMenu("Take screenshot")]
		private void TakeScreenshot() {
			ClientManager.Ui.SetUiVisibile(false);
			_screenshotTaking = true;
		}

		private IEnumerator Capture() {
			// Waiting for the end of the frame lets rendering finish first, so the UI hidden by
			// TakeScreenshot is left out.
			yield return new WaitForEndOfFrame();
			Texture2D texture = ScreenCapture.CaptureScreenshotAsTexture(_qualtiyFactor);
			DateTime dateTime = DateTime.Now;
			ClientManager.Ui.SetUiVisibile(true);
			CreateScreenshotFolder();

			// The local short date and long time name the file, with '/' and ':' replaced by dots
			// because file names cannot contain them.
			string path = _screenshotFolder + "/" + dateTime.ToShortDateString().Replace("/", ".") + " " + dateTime.ToLongTimeString().Replace(":", ".") + ".png";
			Debug.Log("Saving screenshot to folder = " + path);
			try {
				File.WriteAllBytes(path, texture.EncodeToPNG());
				Debug.Log("Screenshot saved!");
			} finally {
				// After encoding, the texture is destroyed to free its memory, even if writing failed.
				Destroy(texture);
			}
		}

		private void CreateScreenshotFolder() {
			// CreateDirectory does nothing if the folder already exists.
			Directory.CreateDirectory(_screenshotFolder);
		}
	}
}
