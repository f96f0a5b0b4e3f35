/*
 * Inspector-editable Discord rich-presence settings. UpdatePresence copies them into one reused
 * Activity and passes it with the caller's callback to the given ActivityManager.
 */
using UnityEngine;
using Discord;

namespace FacilityManager.Utils {
	[System.Serializable]
	public class Presence {
		Activity _presence;
		public string State = "Doing something";
		public string Details = "Doing a lot of programming work";
		public ActivityTimestamps Timestamps;
		public string LargeIconKey = "";
		public string LargeIconHint = "";

		public Presence() { _presence = new Activity(); }

		public void UpdatePresence(ActivityManager activityManager, ActivityManager.UpdateActivityHandler callback) {
			_presence.State = State;
			_presence.Details = Details;
			// The image key and hover text form the large-icon assets; empty strings are passed on
			// as they are.
			_presence.Assets = new ActivityAssets {
				LargeImage = LargeIconKey,
				LargeText = LargeIconHint
			};
			_presence.Timestamps = Timestamps;
			activityManager.UpdateActivity(_presence, callback);
		}
	}
}
