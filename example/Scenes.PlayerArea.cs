// The example program doing the engine's part (building what the scenes would hold): the players' escape gate, a wall and pickups.
using FacilityManager.Behaviours;
using Mirror;
using UnityEngine;

namespace FacilityManager.Example
{
    public static partial class Scenes
    {
        static partial void BuildPlayerArea()
        {
            // The surface exit: a gate behind the human spawn points.
            var escape = Obj("EscapeZone", null, typeof(EscapeZone), typeof(NetworkIdentity));
            escape.transform.position = new Vector3(0, 1, -10);
            Box(escape, new Vector3(10, 2, 1), true);

            // A plain concrete wall (default layer) in front of the spawn points.
            var wall = Obj("Wall");
            wall.transform.position = new Vector3(0, 1.5f, 10);
            Box(wall, new Vector3(10, 3, 0.2f));

            // A shelf of items off to the side.
            ShelfItem("GrenadePickup", new ItemReference(ItemType.Grenade, 0), new Vector3(-10, 0.5f, 0));
            ShelfItem("Scp420JPickup", new ItemReference(ItemType.Scp420J, 0), new Vector3(-10, 0.5f, 3));
            ShelfItem("HealKitPickup", new ItemReference(ItemType.HealKit, 0), new Vector3(-10, 0.5f, 6));
        }

        private static void ShelfItem(string name, ItemReference reference, Vector3 position)
        {
            var go = Obj(name, null, typeof(Rigidbody), typeof(NetworkIdentity));
            go.tag = Tags.PickableItem;
            go.transform.position = position;
            Box(go, Vector3.one * 0.3f);
            Add<ItemDrop>(go).Set("_itemReference", reference);
        }
    }
}
