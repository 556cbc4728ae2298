/*
 * Scene.Update calls each registered one every unpaused frame.
 */
using System;

namespace Velvetra.Game.Engine.Shared.Interfaces
{
    public interface IUpdateable
    {
        void Update(TimeSpan elapsed);
    }
}
