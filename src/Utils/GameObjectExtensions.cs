/*
 * Sets a layer on an object and each of its descendants, depth first, inactive children included.
 */
using UnityEngine;

namespace FacilityManager.Utils {
	public static class GameObjectExtensions {
		public static void SetLayerRecursively(this GameObject gameObject, int layer) {
			gameObject.layer = layer;
			foreach (Transform child in gameObject.transform)
				child.gameObject.SetLayerRecursively(layer);
		}
	}
}
