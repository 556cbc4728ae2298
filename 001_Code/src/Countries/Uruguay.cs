using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.Engine.Shared.Resource;

namespace Velvetra.Game.ButtonSoccer.Logic.Countries
{
	/// <summary>
	/// Game country.
	/// </summary>
	public class Uruguay
	{
		#region Properties

        /// <summary>
        /// World dot.
        /// </summary>
        /// <value>World dot position</value>
		public static  Velvetra.Game.Engine.Shared.Position.Vector2D WorldDot
		{
			// Every read returns a newly built Vector2D, so a changed copy never alters the dot.
			get
			{
				return new Velvetra.Game.Engine.Shared.Position.Vector2D(621, 234);
			}
		}
		
        /// <summary>
        /// Round flag.
        /// </summary>
        /// <value>Flag display in the World match</value>
        public static string RoundFlag
        {
            // These ids are constant literals returned unchanged on each call; nothing here can
            // replace them.
            get
            {
                return "03-002-03-016";
            }
        }

        /// <summary>
        /// Flag text.
        /// </summary>
        /// <value>Flag display in the text bar</value>
        public static string Text
        {
            get
            {
                return "03-002-03-038";
            }
        }

        /// <summary>
        /// Goal keeper.
        /// </summary>
        /// <value>Forward board</value>
        public static string GoalKeeper
        {
            get
            {
                return "03-002-03-056";
            }
        }
		
        /// <summary>
        /// Button under reflector.
        /// </summary>
        /// <value>A button and flag together for the light effect (bottom board)</value>
        public static string ButtonUnderReflector
		{
			get
			{
				return "03-002-03-073";
			}
		}
	    
        /// <summary>
        /// Button on game.
        /// </summary>
        /// <value>Button game to display in the middle of the match (top board)</value>
        public static string ButtonOnGame
		{
			get
			{
				return "03-002-03-097";
			}
		}

        /// <summary>
        /// Winning factor for this country.
        /// </summary>
        /// <value>Higher number to better chances of wining.</value>
        public static int FactorWin
		{
			// Uruguay ties with Mexico at 6, above Japain (5) and Nigeria (2), and below Brazil,
			// Italy and Spain.
			get
			{
				return 6;
			}
		}
		#endregion
	}
}
