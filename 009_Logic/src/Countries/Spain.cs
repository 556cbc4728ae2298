/*
 * Spain's constant data is served by static getters: five string identifiers, a WorldDot created
 * as a new Vector2D each time, and FactorWin.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Countries
{
    public class Spain
    {
        public static Vector2D WorldDot { get { return new Vector2D(858, 246); } }
        public static string RoundFlag { get { return "03-002-03-017"; } }
        public static string Text { get { return "03-002-03-039"; } }
        public static string GoalKeeper { get { return "03-002-03-058"; } }
        public static string ButtonUnderReflector { get { return "03-002-03-074"; } }
        public static string ButtonOnGame { get { return "03-002-03-098"; } }
        /// <summary>
        /// Spain is one of five country classes at the top value of 8.
        /// </summary>
        public static int FactorWin { get { return 8; } }
    }
}
