/*
 * Instantiates player and grenade prefabs through a static singleton set in Awake, so the static
 * methods work only after that Awake has run. Player prefabs are chosen by the numeric value of
 * PlayerClass.
 */
using System;

using UnityEngine;

namespace FacilityManager.Server
{
    public class EntitySpawner : MonoBehaviour
    {
        /// <summary>
        /// Indexed by the integer value of PlayerClass, so the order here must match the enum's
        /// order.
        /// </summary>
        [SerializeField]
        private GameObject[] _playerPrefabs;
        [SerializeField]
        private GameObject _grenadePrefab;

        private static EntitySpawner _singleton;

        private void Awake()
        {
            _singleton = this;
        }

        public static FacilityManager.Behaviours.GrenadeEntity SpawnGrenade()
        {
            return GameObject.Instantiate(_singleton._grenadePrefab)
                .GetComponent<FacilityManager.Behaviours.GrenadeEntity>();
        }

        public static GameObject SpawnPlayer(PlayerClass playerClass)
        {
            int classIndex = (int)playerClass;
            // A class whose number lies past the end of the array throws ArgumentException.
            if (classIndex >= _singleton._playerPrefabs.Length)
            {
                throw new ArgumentException("Definition not found by given class");
            }
            var playerObject = _singleton._playerPrefabs[classIndex];

            return GameObject.Instantiate(playerObject);
        }
    }
}
