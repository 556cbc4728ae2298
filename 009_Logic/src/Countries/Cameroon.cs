/*
 * Static getters give Cameroon's constant data: five string identifiers, a freshly built Vector2D
 * WorldDot on each read, and FactorWin.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Countries
{
    public class Cameroon
    {
        public static Vector2D WorldDot { get { return new Vector2D(882.0, 288.0); } }
        public static string RoundFlag { get { return "03-002-03-025"; } }
        public static string Text { get { return "03-002-03-047"; } }
        public static string GoalKeeper { get { return "03-002-03-066"; } }
        public static string ButtonUnderReflector { get { return "03-002-03-082"; } }
        public static string ButtonOnGame { get { return "03-002-03-106"; } }
        /// <summary>
        /// At 2, only Nigeria's 1 is lower among the sixteen country classes.
        /// </summary>
        public static int FactorWin { get { return 2; } }
    }
}
