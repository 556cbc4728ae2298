/*
 * Japain's constant data comes from static getters: five string identifiers, a WorldDot created as
 * a new Vector2D per read, and FactorWin.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Countries
{
    public class Japain
    {
        public static Vector2D WorldDot { get { return new Vector2D(1027, 250); } }
        public static string RoundFlag { get { return "03-002-03-019"; } }
        public static string Text { get { return "03-002-03-041"; } }
        public static string GoalKeeper { get { return "03-002-03-060"; } }
        public static string ButtonUnderReflector { get { return "03-002-03-076"; } }
        public static string ButtonOnGame { get { return "03-002-03-100"; } }
        /// <summary>
        /// Japain's 3 equals Mexico's, above only Cameroon and Nigeria.
        /// </summary>
        public static int FactorWin { get { return 3; } }
    }
}
