#region using

using System;
using Velvetra.Book.Engine.Shared;
using Velvetra.Book.Engine.Shared.Metro.Elements;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Book;
using Velvetra.Device.Engine.Utils;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.Engine.Shared.Xna;

#endregion

namespace Velvetra.Book.Engine.Scenes
{
    /// <summary>
    /// Enum de opcoes de navegacao.
    /// </summary>
    public enum NavigationOptions
    {
        READ_TO_ME = 0,
        READ_IT_MYSELF = 1,
        AUTO_PLAY = 2,
        DONE = 3
    }
}
