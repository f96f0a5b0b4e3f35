/*
 * A serializable item variant made of a name id, an inventory icon texture and a game object.
 */
using System;
using UnityEngine;

namespace FacilityManager
{
    [Serializable]
    public struct ItemVariant
    {
        public string NameId;
        public Texture2D InventoryIcon;
        public GameObject Object;
    }
}
