/*
 * An asset of five access flags that serves both as a reader's requirements and as a keycard's
 * permissions.
 */
using UnityEngine;

namespace FacilityManager.Behaviours
{
    [CreateAssetMenu(fileName = "CardreaderAccess", menuName = "Facility Manager/Cardreader Access rules")]
    public class CardreaderAccess : ScriptableObject
    {
        [SerializeField]
        private bool _maintenceAccess;
        public bool MaintenceAccess => _maintenceAccess;

        [SerializeField]
        private bool _adminZoneAccess;
        public bool AdminZoneAccess => _adminZoneAccess;

        [SerializeField]
        private bool _warheadAccess;
        public bool WarheadAccess => _warheadAccess;

        [SerializeField]
        private bool _scpAccess;
        public bool ScpAccess => _scpAccess;

        [SerializeField]
        private bool _gunAccess;
        public bool GunAccess => _gunAccess;

        /// <summary>
        /// Grants access when any one flag is set on both sides. For example, a reader with only
        /// warhead access accepts a card holding warhead and gun access but refuses a card with
        /// only gun access. A reader with no flags set refuses every card.
        /// </summary>
        public bool HaveAccess(CardreaderAccess otherAccess)
        {
            if (MaintenceAccess && otherAccess.MaintenceAccess)
                return true;

            if (AdminZoneAccess && otherAccess.AdminZoneAccess)
                return true;

            if (WarheadAccess && otherAccess.WarheadAccess)
                return true;

            if (ScpAccess && otherAccess.ScpAccess)
                return true;

            if (GunAccess && otherAccess.GunAccess)
                return true;

            return false;
        }
    }
}
