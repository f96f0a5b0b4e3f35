/*
 * Keycard item whose variant is also its access level. The constructor looks up the matching
 * access rules from FmServer, so FmServer's Awake must have run, and a variant past the rules
 * array throws. Picking it up sets the card texture on clients to that level.
 */
using System;
using UnityEngine;

using FacilityManager.Behaviours;

namespace FacilityManager.Server
{
    public class Keycard : Item
    {
        public CardreaderAccess AccessRules { get; private set; }
        public int AccessLevel { get; private set; }

        private ItemType[] _types;

        public override ItemType Type => ItemType.Keycard;

        public Keycard(int variant) : base(variant)
        {
            AccessLevel = variant;
            AccessRules = FmServer.Singleton.GetKeycardAccess(variant);
        }

        public override void PickupItem(HumanPlayer player)
        {
            player.RagdollBehaviour.RpcSetKeycardTexture(AccessLevel);
             player.RagdollBehaviour.SetTrigger("PickupKeycard");
        }
    }
}
