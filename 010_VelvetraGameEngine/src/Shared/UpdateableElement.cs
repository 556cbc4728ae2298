/*
 * Adds per-frame updating to an Element. Each Update call adds the elapsed seconds to every
 * sprite's clock, updates the sprite, then reselects its resource.
 */
using System;
using Velvetra.Game.Engine.Shared.Interfaces;

namespace Velvetra.Game.Engine.Shared
{
    public class UpdateableElement : Element, IUpdateable
    {
        public virtual void Update(TimeSpan elapsed)
        {
            // The bound is re-evaluated on each pass, and a null Sprites list gives a count of
            // zero, so no iterations run.
            for (int i = 0; i < (Sprites != null ? Sprites.Count : 0); i++)
            {
                Sprite sprite = Sprites[i];
                sprite.ElapsedTime += elapsed.TotalSeconds;
                sprite.Update(elapsed);
                sprite.SelectResource();
            }
        }
    }
}
