/*
 * Shows the selected team over a fixed background, then moves on to the heads-or-tails scene once
 * ElapsedTime passes MaxDuration.
 */
using Velvetra.Game.ButtonSoccer.Logic.Elements.EndGame;
using Velvetra.Game.Engine.Shared;
using System;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public class PreMatchScene : Scene
    {
        public PreMatchScene()
        {
            IsAppBarEnabled = true;

            Background = "03-002-02-009";

            // Compared with ElapsedTime in Update; the switch happens only once ElapsedTime is
            // strictly greater than 4.
            MaxDuration = 4;

            Elements.Add(new SelectedTeam());

            GameConstants.ShareText = String.Format("I'm playing IXRONOR Button Soccer #pelrinix ");

        }


        /// <summary>
        /// Metodo de atualização e controle da cena do jogo
        /// </summary>
        /// <param name="elapsed"></param>
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            if (ElapsedTime > MaxDuration)
            {
                // A new HeadsOrTailsScene is built on each call that meets the condition.
                Controller.Instance.ChangeScene(new HeadsOrTailsScene());
            }
        }
    }
}
