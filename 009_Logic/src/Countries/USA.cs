/*
 * Static getters return USA's fixed data: five string identifiers, a WorldDot that is a new
 * Vector2D on every read, and FactorWin.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Countries
{
    public class USA
    {
        public static Vector2D WorldDot { get { return new Vector2D(745, 245); } }
        public static string RoundFlag { get { return "03-002-03-014"; } }
        public static string Text { get { return "03-002-03-036"; } }
        public static string GoalKeeper { get { return "03-002-03-055"; } }
        public static string ButtonUnderReflector { get { return "03-002-03-071"; } }
        public static string ButtonOnGame { get { return "03-002-03-095"; } }
        /// <summary>
        /// USA's 6 equals the values of France and Portugal.
        /// </summary>
        public static int FactorWin { get { return 6; } }
    }
}
