/*
 * Static getters hand out Mexico's fixed data: five string identifiers, a freshly built Vector2D
 * WorldDot each time, and FactorWin.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Countries
{
    public class Mexico
    {
        public static Vector2D WorldDot { get { return new Vector2D(735, 265); } }
        public static string RoundFlag { get { return "03-002-03-018"; } }
        public static string Text { get { return "03-002-03-040"; } }
        public static string GoalKeeper { get { return "03-002-03-059"; } }
        public static string ButtonUnderReflector { get { return "03-002-03-075"; } }
        public static string ButtonOnGame { get { return "03-002-03-099"; } }
        /// <summary>
        /// Mexico's 3 matches Japain's; only Cameroon and Nigeria sit lower.
        /// </summary>
        public static int FactorWin { get { return 3; } }
    }
}
