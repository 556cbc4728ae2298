using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.Engine.Shared.Animations;


namespace Velvetra.Game.ButtonSoccer.Logic
{
    /// <summary>
    /// Button soccer player.
    /// </summary>
	public class ButtonSoccerPlayer : Player
	{
		#region CONSTRUCTOR
        /// <summary>
        /// Initializes a new instance of the <see cref="Velvetra.Game.ButtonSoccer.Logic.ButtonSoccerPlayer"/> class.
        /// </summary>
        public ButtonSoccerPlayer() : base() { }
		#endregion

		#region PROPERTIES
		/// <summary>
		/// Gets or sets the selected country.
		/// </summary>
		/// <value>
		/// The selected country.
		/// </value>
		public ButtonSoccerConstants.Countries SelectedCountry
        {
            // Starts as the enum default 0, which is none of the Countries members (they run from
            // 1 to 8), until a caller assigns a country.
            get;
            set;
        }
		#endregion
	}
}
