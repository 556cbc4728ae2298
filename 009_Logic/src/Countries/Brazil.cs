/*
 * Brazil's fixed data comes from static getters: five string identifiers, a WorldDot created as a
 * new Vector2D on every read, and FactorWin.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Countries
{
    public class Brazil
    {
        public static Vector2D WorldDot { get { return new Vector2D(801.0, 309); } }
        public static string RoundFlag { get { return "03-002-03-012"; } }
        public static string Text { get { return "03-002-03-034"; } }
        public static string GoalKeeper { get { return "03-002-03-053"; } }
        public static string ButtonUnderReflector { get { return "03-002-03-069"; } }
        public static string ButtonOnGame { get { return "03-002-03-093"; } }
        /// <summary>
        /// At 8, Brazil ties Argentina, Germany, Italy and Spain for the highest value.
        /// </summary>
        public static int FactorWin { get { return 8; } }
	}
}
