/*
 * Static getters return Italy's fixed data: five string identifiers, a WorldDot that is a new
 * Vector2D on each read, and FactorWin.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Countries
{
    public class Italy
    {
        public static Vector2D WorldDot { get { return new Vector2D(878, 246); } }
        public static string RoundFlag { get { return "03-002-03-015"; } }
        public static string Text { get { return "03-002-03-037"; } }
        public static string GoalKeeper { get { return "03-002-03-056"; } }
        public static string ButtonUnderReflector { get { return "03-002-03-072"; } }
        public static string ButtonOnGame { get { return "03-002-03-096"; } }
        /// <summary>
        /// 8 puts Italy level with Argentina, Brazil, Germany and Spain at the top.
        /// </summary>
        public static int FactorWin { get { return 8; } }
    }
}
