/*
 * Draws two two-digit scoreboards from ten digit images, where list position N holds the image for
 * digit N. Every update throws away the current sprites and rebuilds them from the goal constants
 * for each team: the left team starts at X 165 and the right team at X 1056, both at Y 40. The
 * hidden sprites made in the constructor are therefore discarded on the first update.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

using System;
using System.Collections.Generic;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class Score: UpdateableElement
    {
        private readonly List<String> _resources;

        public int Goals { get; set; }

        public Score()
            : base()
        {
            // Order matters: the digit value is used as the index into this list, so entry 0 must
            // be the zero image and entry 9 the nine image.
            _resources = new List<String>
             {
                 "03-002-03-146", 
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

            Width = 28;
            Height = 46;

            foreach (var resource in _resources)
            {
                Sprite sprite = new Sprite(resource, this);
                sprite.IsVisible = false;
                Sprites.Add(sprite);
            }
        }

        public override void Update(TimeSpan elapsed)
        {
           base.Update(elapsed);

           Sprites.Clear();            

            string textTeam1 = "";
            string textTeam2 = "";

            textTeam1  = ButtonSoccerConstants.GOAL_TEAM_1.ToString();
            textTeam2 = ButtonSoccerConstants.GOAL_TEAM_2.ToString();

            // PadLeft ensures at least two characters, so 7 becomes "07" and draws digits 0 and 7;
            // a three-digit count is not cut and draws three sprites.
            char[] charArray = textTeam1.PadLeft(2, '0').ToCharArray();
            char[] charArray2 = textTeam2.PadLeft(2, '0').ToCharArray();

            double positionPointX = 165;
            double positionPointY = 40;

            double positionPointX2 = 1056;
            double positionPointY2 = 40;

            int times = 0;
            foreach (char value in charArray)
            {                
                var sprite = new Sprite(_resources[Convert.ToInt32(value.ToString())], this);

                // Each digit is placed 31 pixels to the right of the one before, so team 1's
                // second digit sits at X 196.
                sprite.CurrentPosition = new Vector2D(positionPointX + (times * 31) , positionPointY, 1);

                sprite.Name = sprite.Name + Convert.ToInt32(value.ToString()) + "1" + times;

                Sprites.Add(sprite);
                times++;
            }

            times = 0;
            foreach (char value in charArray2)
            {
                var sprite = new Sprite(_resources[Convert.ToInt32(value.ToString())], this);

                sprite.CurrentPosition = new Vector2D(positionPointX2 + (times * 31), positionPointY2, 1);

                sprite.Name = sprite.Name + Convert.ToInt32(value.ToString()) + "2" + times;

                Sprites.Add(sprite);
                times++;
            }
        }                


    }
}
