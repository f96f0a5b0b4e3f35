/*
 * Moves a randomly chosen end-room transform onto each connection point, copying its position and
 * rotation, with no end room used twice. The connection points are then destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FacilityManager.Server
{
    public class MapGenerator : MonoBehaviour
    {
        [Header("Base components")]
        [SerializeField]
        private Transform[] connectionPoints;
        public Transform[] _endRooms;

        public void Generate()
        {
            List<Transform> mapEndings = new List<Transform>(_endRooms);

            foreach (Transform connectionPoint in connectionPoints)
            {
                if (mapEndings.Count == 0)
                {
                    // Running out of end rooms throws, so there must be at least as many end rooms
                    // as connection points.
                    throw new IndexOutOfRangeException("[SERVER] Map generator needs more end rooms!");
                }

                int num = UnityEngine.Random.Range(0, mapEndings.Count);
                Transform chosenEnd = mapEndings[num];

                chosenEnd.position = connectionPoint.position;
                chosenEnd.rotation = connectionPoint.rotation;

                // With 3 connection points and 4 end rooms, one end room stays where it was.
                mapEndings.RemoveAt(num);
            }

            foreach (Transform transform in connectionPoints)
            {
                // Points are destroyed only after all rooms have been placed, since placement
                // reads their transforms.
                GameObject.Destroy(transform.gameObject);
            }
        }
    }
}
