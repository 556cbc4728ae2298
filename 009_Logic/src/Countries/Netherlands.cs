/*
 * The Netherlands' fixed values come from static getters: five string identifiers, a new Vector2D
 * WorldDot on every read, and FactorWin.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Countries
{
    public class Netherlands
    {
        public static Vector2D WorldDot { get { return new Vector2D(870, 227); } }
        public static string RoundFlag { get { return "03-002-03-023"; } }
        public static string Text { get { return "03-002-03-045"; } }
        public static string GoalKeeper { get { return "03-002-03-064"; } }
        public static string ButtonUnderReflector { get { return "03-002-03-080"; } }
        public static string ButtonOnGame { get { return "03-002-03-104"; } }
        /// <summary>
        /// 7 is the same value as England's, one below the top of 8.
        /// </summary>
        public static int FactorWin { get { return 7; } }
    }
}
