/*
 * Renders both teams' scores as two-digit sprite numbers, reading the totals from
 * ButtonSoccerConstants.GOAL_TEAM_1 and GOAL_TEAM_2 rather than from Goals. The ten resources map
 * the digits 0 to 9 by list index. Update discards every sprite and builds fresh ones each frame,
 * so the hidden sprites added by the constructor are dropped on the first Update.
 */
using System;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using System.Collections.Generic;


namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class Score : UpdateableElement
    {
        public int Goals { get; set; }

        List<string> _resources = new List<string>() { "03-002-03-146", 
                                                       "03-002-03-147", 
                                                       "03-002-03-148",
                                                       "03-002-03-149",
                                                       "03-002-03-150",
                                                       "03-002-03-151",
                                                       "03-002-03-152",
                                                       "03-002-03-153",
                                                       "03-002-03-154",
                                                       "03-002-03-155"
        };

        public Score()
        {
            this.Width = 28;
            this.Height = 46;

            foreach (string asset in this._resources)
            {
                var _sprite = new Sprite(asset, this);
                _sprite.IsVisible = false;
                base.Sprites.Add(_sprite);
            }
        }

        public override void Update(TimeSpan elapsed)
        {

            base.Update(elapsed);
            // Clearing first keeps exactly one set of digit sprites; without it the list would
            // grow every frame.
            Sprites.Clear();
            var score1 = "";
            var score2 = "";
            score1 = ButtonSoccerConstants.GOAL_TEAM_1.ToString();
            score2 = ButtonSoccerConstants.GOAL_TEAM_2.ToString();
            // PadLeft only pads and never truncates: a score of 7 becomes "07" and draws two
            // sprites, while 123 stays three characters and draws three.
            char[] score1Chars = score1.PadLeft(2, '0').ToCharArray();
            char[] score2Chars = score2.PadLeft(2, '0').ToCharArray();

            double positionBasisXOne = 81;
            double positionBasisYOne = 43;
            double positionBasisXTwo = 821;
            double positionBasisYTwo = 43;
            int index = 0;
            foreach (char c in score1Chars)
            {                                                                         
                // The character's numeric value indexes _resources, so '7' picks the eighth entry;
                // each digit steps 31 pixels right, e.g. "07" for team one draws at X 81 and 112.
                Sprite _sprite = new Sprite(this._resources[Convert.ToInt32(c.ToString())], this);
                _sprite.CurrentPosition = new Vector2D(positionBasisXOne + (index * 31), positionBasisYOne, 1);
                // Appends digit, team number and slot to the name, e.g. digit 7 in slot 1 of team
                // one adds "711".
                _sprite.Name += Convert.ToInt32(c.ToString()).ToString() + "1" + index.ToString();
                Sprites.Add(_sprite);
                index++;
            }

            index = 0;
            foreach (char c in score2Chars)
            {
                Sprite _sprite = new Sprite(this._resources[Convert.ToInt32(c.ToString())], this);
                _sprite.CurrentPosition = new Vector2D(positionBasisXTwo + (index * 31), positionBasisYTwo, 1);
                _sprite.Name += Convert.ToInt32(c.ToString()).ToString() + "2" + index.ToString();
                Sprites.Add(_sprite);
                index++;
            }
        }
    }


}
