/*
 * Keeps round statistics, namely the kill list and the counts of humans at start and of escapes,
 * and decides from them whether an in-progress round is over. CalculateRoundEnding checks three
 * rules in order: enough escapes, a detonated warhead, then whether both humans and SCPs still
 * have player objects. The first rule that fires finishes the session with "HUMAN" or "SCP".
 */
using FacilityManager.Behaviours;
using System.Collections.Generic;
using System.Linq;

namespace FacilityManager.Server
{
    public class SessionSummary
    {
        public struct Kill
        {
            public PlayerClass Killer;
            public PlayerClass Victim;

            public Kill(PlayerClass killer, PlayerClass victim)
            {
                Killer = killer;
                Victim = victim;
            }
        }

        public List<Kill> Kills { get; private set; }

        public int HumansAtStart = 0;
        public int Escapes = 0;

        public SessionSummary()
        {
            Kills = new List<Kill>();
        }

        public void CalculateRoundEnding()
        {
            if (Game.Session.State != SessionState.InProgress) return;

            bool hasHumans = false;
            bool hasScps = false;

            // Humans win when more than 30% escaped: 3 of 10 is exactly 0.3 and doesn't end the
            // round, but 4 of 10 does. With HumansAtStart at 0, any escape gives infinity and ends
            // the round, while no escapes give NaN, which fails the test.
            if ((float)Escapes / HumansAtStart > 0.3f)
            {
                Game.Session.Finish("HUMAN");
                return;
            }

            if (Game.Warhead.CurrentState == WarheadManager.State.Detonated)
            {
                Game.Session.Finish("HUMAN");
                return;
            }

            foreach (Member member in Game.Session.Members)
            {
                Player pawn = member.PlayerObject;

                // Members without a player object count for neither side.
                if (pawn == null) continue;

                if (pawn.Type == PlayerType.Human)
                {
                    hasHumans = true;
                }

                if (pawn.Type == PlayerType.Scp)
                {
                    hasScps = true;
                }
            }

            // Once either side is empty, humans still win if any SCP was killed during the round;
            // otherwise SCPs win. With both sides present, nothing happens.
            if (!hasHumans || !hasScps)
            {
                if (Kills.Any(kill => IsScp(kill.Victim)))
                {
                    Game.Session.Finish("HUMAN");
                    return;
                }
                Game.Session.Finish("SCP");
            }
        }

        private bool IsScp(PlayerClass _playerClass)
        {
            // Class values above 4 count as SCP.
            return (int)_playerClass > 4;
        }
    }
}
