/*
 * Event data with three independent Close, Ok and Cancel flags; all start false, and nothing stops
 * more than one being true at once.
 */
using Velvetra.Game.Engine.Shared.Position;
using System;

namespace Velvetra.Game.Engine.Shared
{
    public class MessageBoxArgs : EventArgs
    {
        #region Public Properties

        public bool Close { get; set; }
        public bool Ok { get; set; }
        public bool Cancel { get; set; }

        #endregion Public Properties

        #region Public Constructors

        public MessageBoxArgs()
        {
        }

        #endregion Public Constructors
    }
}
