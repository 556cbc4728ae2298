/*
 * England's fixed values come from static getters: five string identifiers, a WorldDot returned as
 * a new Vector2D each time, and FactorWin.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Countries
{
    public class England
    {
        public static Vector2D WorldDot { get { return new Vector2D(853, 222); } }
        public static string RoundFlag { get { return "03-002-03-021"; } }
        public static string Text { get { return "03-002-03-043"; } }
        public static string GoalKeeper { get { return "03-002-03-062"; } }
        public static string ButtonUnderReflector { get { return "03-002-03-078"; } }
        public static string ButtonOnGame { get { return "03-002-03-102"; } }
        /// <summary>
        /// England's 7 matches the Netherlands, one below the top value of 8.
        /// </summary>
        public static int FactorWin { get { return 7; } }
    }
}
