/*
 * Shows the selected team for a fixed four seconds. After that it moves on to the heads-or-tails
 * scene.
 */
using Velvetra.Game.ButtonSoccer.Logic.Elements.EndGame;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Interfaces;
using Velvetra.Game.Engine.Shared.Position;
using System;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public class PreMatchScene : Scene
    {
        public PreMatchScene()
            : base()
        {
            IsAppBarEnabled = true;
            Background = "03-002-02-009";
            
            MaxDuration = 4;

            Elements.Add(new SelectedTeam());

            

            Velvetra.Game.Engine.Shared.GameConstants.ShareText = "I'm playing Button Soccer #velvetra #buttonsoccer ";
        }


        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // ElapsedTime is counted by the base Scene. Once it passes MaxDuration of 4, a new
            // HeadsOrTailsScene is requested.
            if (ElapsedTime > MaxDuration)
                Controller.Instance.ChangeScene(new HeadsOrTailsScene());
        }
    }
}
