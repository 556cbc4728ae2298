/*
 * Germany's fixed data is served by static getters: five string identifiers, a new Vector2D
 * WorldDot on each access, and FactorWin.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Countries
{
    public class Germany
    {
        public static Vector2D WorldDot { get { return new Vector2D(874, 228); } }
        public static string RoundFlag { get { return "03-002-03-020"; } }
        public static string Text { get { return "03-002-03-042"; } }
        public static string GoalKeeper { get { return "03-002-03-061"; } }
        public static string ButtonUnderReflector { get { return "03-002-03-077"; } }
        public static string ButtonOnGame { get { return "03-002-03-101"; } }
        /// <summary>
        /// Germany shares the top value of 8 with four other country classes.
        /// </summary>
        public static int FactorWin { get { return 8; } }
    }
}
