/*
 * Draws the final score of both teams near the bottom of the screen as digit sprites. The
 * constructor loads all ten digit images. Each Update clears the sprite list and rebuilds it from
 * the shared goal counters, so only the digits of the current score stay on screen. Team 1's
 * digits start at x 81 and team 2's at x 821, with each digit 30 px right of the previous one.
 */
#region

using System;
using System.Collections.Generic;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

#endregion

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.EndGame
{
    public class EndScore : UpdateableElement
    {
        #region Fields

        private int _yPositon;
        private int _counter;
        /// <summary>
        /// Indexed by digit value: the image at position n is used for digit n, so a digit
        /// character converted to an int picks its image.
        /// </summary>
        private List<string> _resources = new List<string>
                                              {
                                                  "03-002-03-146",
                                                  "03-002-03-147", "03-002-03-148", "03-002-03-149", "03-002-03-150",
                                                  "03-002-03-151", "03-002-03-152", "03-002-03-153", "03-002-03-154",
                                                  "03-002-03-155"
                                              };
        private Vector2D _scorePositionP1;
        private Vector2D _scorePositionP2;

        #endregion

        public EndScore(int yPosition)
        {
            _yPositon = yPosition;
            this.Width = 28;
            this.Height = 46;
            foreach (string sprite in _resources)
            {
               
                Sprites.Add(new Sprite(sprite,this));
            }
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            _counter = 0;
            Sprites.Clear();
            string goalsFrame1 = "";
            string goalsFrame2 = "";

            // Prefixing "0" pads a one-digit score to two characters. For example, 3 goals gives
            // "03", which is drawn as digit 0 and then digit 3.
            goalsFrame1 = "0" + ButtonSoccerConstants.GOAL_TEAM_1.ToString();
            goalsFrame2 = "0" + ButtonSoccerConstants.GOAL_TEAM_2.ToString();


            // Both rows sit 11 px above the bottom edge, measured from the top of the 46 px tall
            // digits.
            _scorePositionP1 = new Vector2D(81, GameConstants.DefaultGameHeight - Height - 11);
            _scorePositionP2 = new Vector2D(821, GameConstants.DefaultGameHeight - Height - 11);
            int counter = 0;
            foreach (char item in goalsFrame1.ToCharArray())
            {
                Sprite score = new Sprite(_resources[Convert.ToInt32(item.ToString())], this);
                score.CurrentPosition = new Vector2D(_scorePositionP1.X+
                        counter * 30, _scorePositionP1.Y, 10);
                // _counter keeps counting across both loops, so the names stay distinct: team 1's
                // digits get "0" and "1", and team 2's get the running count plus the per-team
                // index, for example "20" and "31".
                score.Name = _counter.ToString();
                Sprites.Add(score);
                _counter++;
                counter++;
            }
            counter = 0;
            foreach (char item in goalsFrame2.ToCharArray())
            {
                Sprite score = new Sprite(_resources[Convert.ToInt32(item.ToString())], this);
                score.CurrentPosition = new Vector2D(_scorePositionP2.X +
                        counter * 30, _scorePositionP2.Y, 10);
                score.Name = _counter.ToString() + counter;

                Sprites.Add(score);
                _counter++;
                counter++;
            }
        }
    }
}
