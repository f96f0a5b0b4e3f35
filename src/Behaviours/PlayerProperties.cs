/*
 * Designer-edited asset giving a player class, its maximum health and the items it starts with,
 * through read-only properties.
 */
using UnityEngine;

namespace FacilityManager.Behaviours
{
    [CreateAssetMenu(menuName = "Facility Manager/Player Properties")]
    public class PlayerProperties : ScriptableObject
    {
        [SerializeField] private ItemReference[] _spawnItems;
        [SerializeField] private PlayerClass _playerClass;
        [SerializeField] private int _maxHealth;

        public ItemReference[] StartItems => _spawnItems;
        public PlayerClass Class => _playerClass;

        public int MaxHealth => _maxHealth;
    }
}
