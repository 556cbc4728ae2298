/*
 * Shows both teams' goal counts as digit sprites. The constructor builds one sprite per digit
 * image, but every Update discards them and rebuilds the display from
 * ButtonSoccerConstants.GOAL_TEAM_1 and GOAL_TEAM_2, so the score follows those shared values each
 * frame. Each team's count is prefixed with "0", and each character selects the image at its digit
 * index.
 */
using System;
using System.Collections.Generic;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.EndGame
{
    public class EndScore : UpdateableElement
    {
        private List<string> _resources;
        private int _yPositon;
        private int _counter;
        private Vector2D _scorePositionP1;
        private Vector2D _scorePositionP2;

        public EndScore(int yPosition)
        {
            // Digit values index this list directly, so entry n is the image for digit n, from 0
            // to 9.
            this._resources = new List<string>() { "03-002-03-146", "03-002-03-147", "03-002-03-148", "03-002-03-149", "03-002-03-150", "03-002-03-151", "03-002-03-152", "03-002-03-153", "03-002-03-154", "03-002-03-155" };
            this._yPositon = yPosition;
            base.Width = 28;
            base.Height = 46;
            foreach (string resource in this._resources)
            {
                base.Sprites.Add(new Sprite(resource, this));
            }
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            // _counter numbers sprites across both teams. counter2 restarts for each team and
            // spaces its digits 30 units apart.
            this._counter = 0;
            base.Sprites.Clear();
            string goalTeam1 = "";
            string goalTeam2 = "";
            // The "0" prefix gives at least two digits, so a count of 12 becomes "012" and is
            // drawn as three sprites. Every character must be a digit from 0 to 9, or the index
            // lookup fails.
            goalTeam1 = "0" + ButtonSoccerConstants.GOAL_TEAM_1;
            goalTeam2 = "0" + ButtonSoccerConstants.GOAL_TEAM_2;

            this._scorePositionP1 = new Vector2D(165, 735);
            this._scorePositionP2 = new Vector2D(1055, 735);

            int counter2=0;
            foreach (char digit in goalTeam1.ToCharArray())
            {
                Sprite curSprite = new Sprite(this._resources[Convert.ToInt32(digit.ToString())], this);                
                curSprite.CurrentPosition = new Vector2D(this._scorePositionP1.X + counter2 * 30, this._scorePositionP1.Y,10);
                curSprite.Name = this._counter + "";
                base.Sprites.Add(curSprite);
                this._counter++;
                counter2++;
            }
            counter2 = 0;
            foreach (char digit in goalTeam2.ToCharArray())
            {
                Sprite curSprite = new Sprite(this._resources[Convert.ToInt32(digit.ToString())], this);
                curSprite.CurrentPosition = new Vector2D(this._scorePositionP2.X + counter2 * 30, this._scorePositionP2.Y, 10);
                // Example: scores 3 and 1 give "03" and "01". The P1 digits go at x 165 and 195
                // and the P2 digits at x 1055 and 1085, all at y 735, named "0", "1", "20" and
                // "31".
                curSprite.Name = this._counter + "" + counter2;
                base.Sprites.Add(curSprite);
                this._counter++;
                counter2++;
            }
        }
    }
}
