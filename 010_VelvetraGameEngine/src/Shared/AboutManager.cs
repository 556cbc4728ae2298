/*
 * Declares an Element whose Show method has an empty body, so calling it has no effect.
 */
using Velvetra.Game.Engine.Shared;

namespace Velvetra.Game.Engine.Shared
{
    public class AboutManager : Element
    {
        public void Show()
        {
        }
    }
}
