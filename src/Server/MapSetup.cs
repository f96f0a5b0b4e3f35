/*
 * One-shot pre-round setup. It runs every MapGenerator on this object first, then every
 * ItemSpawner, and finally destroys its own GameObject, so each object runs setup once.
 */
using UnityEngine;

namespace FacilityManager.Server
{
    public class MapSetup : MonoBehaviour
    {
        public void Setup()
        {
            Debug.Log("[Server/Pre-Round] Generating rooms... ");
            var generators = GetComponents<MapGenerator>();
            foreach (var generator in generators)
            {
                generator.Generate();
            }

            Debug.Log("[Server/Pre-Round] Spawning items... ");
            var spawners = GetComponents<ItemSpawner>();
            foreach (var spawner in spawners)
            {
                spawner.Spawn();
            }

            Debug.Log("[Server/Pre-Round] Map is set up! ");
            GameObject.Destroy(gameObject);
        }
    }
}
