/*
 * Static getters supply Russia's fixed data: five string identifiers, a new Vector2D WorldDot per
 * read, and FactorWin.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Countries
{
    public class Russia
    {
        public static Vector2D WorldDot { get { return new Vector2D(983, 198); } }
        public static string RoundFlag { get { return "03-002-03-026"; } }
        public static string Text { get { return "03-002-03-048"; } }
        public static string GoalKeeper { get { return "03-002-03-067"; } }
        public static string ButtonUnderReflector { get { return "03-002-03-083"; } }
        public static string ButtonOnGame { get { return "03-002-03-107"; } }
        /// <summary>
        /// Russia's 4 is held by no other country class, between the 3s and Uruguay's 5.
        /// </summary>
        public static int FactorWin { get { return 4; } }
    }
}
