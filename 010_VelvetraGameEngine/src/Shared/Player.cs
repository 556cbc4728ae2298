/*
 * Holds a player's score as a mutable integer, starting at zero.
 */
namespace Velvetra.Game.Engine.Shared
{
    public class Player
    {
        #region Public Properties

        public int Score { get; set; }

        #endregion Public Properties

        #region Public Constructors

        public Player()
        {
        }

        #endregion Public Constructors
    }
}
