/*
 * Uruguay's fixed values come from static getters: five string identifiers, a freshly built
 * Vector2D WorldDot per read, and FactorWin.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Countries
{
    public class Uruguay
    {
        public static Vector2D WorldDot { get { return new Vector2D(798, 323); } }
        public static string RoundFlag { get { return "03-002-03-027"; } }
        public static string Text { get { return "03-002-03-049"; } }
        public static string GoalKeeper { get { return "03-002-03-068"; } }
        public static string ButtonUnderReflector { get { return "03-002-03-084"; } }
        public static string ButtonOnGame { get { return "03-002-03-108"; } }
        /// <summary>
        /// Uruguay's 5 is unique, sitting between Russia's 4 and the three countries at 6.
        /// </summary>
        public static int FactorWin { get { return 5; } }  
    }
}
