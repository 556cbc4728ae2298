/*
 * Static getters give Nigeria's constant data: five string identifiers, a WorldDot returned as a
 * new Vector2D per access, and FactorWin.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Countries
{
    public class Nigeria
    {
        public static Vector2D WorldDot { get { return new Vector2D(865, 279); } }
        public static string RoundFlag { get { return "03-002-03-024"; } }
        public static string Text { get { return "03-002-03-046"; } }
        public static string GoalKeeper { get { return "03-002-03-065"; } }
        public static string ButtonUnderReflector { get { return "03-002-03-081"; } }
        public static string ButtonOnGame { get { return "03-002-03-105"; } }
        /// <summary>
        /// 1 is the lowest FactorWin among all sixteen country classes.
        /// </summary>
        public static int FactorWin { get { return 1; } }
    }
}
