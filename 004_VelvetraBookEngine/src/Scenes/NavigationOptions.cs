/*
 * Defines four navigation choices, READ_TO_ME, READ_IT_MYSELF, AUTO_PLAY and DONE, each pinned to
 * an explicit value from 0 to 3.
 */
#region using

using System;
using Velvetra.Book.Engine.Shared;
using Velvetra.Book.Engine.Shared.Metro.Elements;
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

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
