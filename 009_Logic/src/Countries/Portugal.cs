/*
 * Portugal's fixed data is returned by static getters: five string identifiers, a WorldDot built
 * as a new Vector2D on each read, and FactorWin.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Countries
{
    public class Portugal
    {
        public static Vector2D WorldDot { get { return new Vector2D(852, 241); } }
        public static string RoundFlag { get { return "03-002-03-022"; } }
        public static string Text { get { return "03-002-03-044"; } }
        public static string GoalKeeper { get { return "03-002-03-063"; } }
        public static string ButtonUnderReflector { get { return "03-002-03-079"; } }
        public static string ButtonOnGame { get { return "03-002-03-103"; } }
        /// <summary>
        /// Portugal's 6 equals the values of France and USA.
        /// </summary>
        public static int FactorWin { get { return 6; } }
        
    }
}
