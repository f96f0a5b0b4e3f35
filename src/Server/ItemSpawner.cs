/*
 * Puts each configured item at a different random spawnpoint, then destroys every spawnpoint
 * object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FacilityManager.Server
{
    public class ItemSpawner : MonoBehaviour
    {
        [Header("Base components")]
        [SerializeField]
        private ItemReference[] _spawnItems;
        [SerializeField]
        private Transform[] _spawnpoints;

        public void Spawn()
        {
            List<Transform> spawners = new List<Transform>(_spawnpoints);
            foreach (var _item in _spawnItems)
            {
                // Items beyond the number of spawnpoints are not spawned; an error is logged and
                // the loop stops.
                if (spawners.Count == 0)
                {
                    Debug.LogError("Item spawner needs more item positions!");
                    break;
                }

                int num = UnityEngine.Random.Range(0, spawners.Count);

                // There will be no need to remove item gameobject
                // because it will be implanted into another
                Game.Items.Spawn(_item, spawners[num].position, spawners[num].rotation);
                // Removing the used point keeps two items from sharing it; e.g. 5 points and 3
                // items leave 2 points unused.
                spawners.RemoveAt(num);
            }

            // Every spawnpoint is destroyed, including the unused ones.
            foreach (Transform transform in _spawnpoints)
            {
                GameObject.Destroy(transform.gameObject);
            }
        }
    }
}
