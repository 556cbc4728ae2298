/*
 * Static getters expose France's constant data: five string identifiers, a WorldDot built anew as
 * a Vector2D per read, and FactorWin.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Countries
{
    public class France
    {
        public static Vector2D WorldDot { get { return new Vector2D(866, 236); } }
        public static string RoundFlag { get { return "03-002-03-016"; } }
        public static string Text { get { return "03-002-03-038"; } }
        public static string GoalKeeper { get { return "03-002-03-057"; } }
        public static string ButtonUnderReflector { get { return "03-002-03-073"; } }
        public static string ButtonOnGame { get { return "03-002-03-097"; } }
        /// <summary>
        /// France's 6 equals the values of Portugal and USA, two below the top.
        /// </summary>
        public static int FactorWin { get { return 6; } }
    }
}
