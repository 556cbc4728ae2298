using Velvetra.Game.ButtonSoccer.Logic.Elements.HowToPlay;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public partial class HowToPlayScene
    {
        
    }
}
