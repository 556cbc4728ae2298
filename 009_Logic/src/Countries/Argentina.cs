/*
 * Static getters return Argentina's fixed data: five string identifiers, a WorldDot that is a new
 * Vector2D on each read, and FactorWin.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Countries
{
    public class Argentina
    {
        public static Vector2D WorldDot { get { return new Vector2D(785.0, 331); } }
        public static string RoundFlag { get { return "03-002-03-013"; } }
        public static string Text { get { return "03-002-03-035"; } }
        public static string GoalKeeper { get { return "03-002-03-054"; } }
        public static string ButtonUnderReflector { get { return "03-002-03-070"; } }
        public static string ButtonOnGame { get { return "03-002-03-094"; } }
        /// <summary>
        /// Argentina's 8 is the top value, shared with Brazil, Germany, Italy and Spain.
        /// </summary>
        public static int FactorWin { get { return 8; } }
    }
}
