/*
 * Holds the match clock and draws it as four digit sprites, minutes then seconds. The constructor
 * sets the starting time from the single-player or multiplayer match length in minutes. Each
 * Update subtracts the frame's elapsed time only while IsPlaying is true. It then drops the
 * previous digit sprites and builds new ones from RemainingTime.
 */
using System;
using System.Collections.Generic;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.ButtonSoccer.Logic.Elements.EndGame;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class EndGameTime : UpdateableElement
    {
        private List<string> _resources;
        private Sound _EndWhistle;

        public bool IsPlaying { get; set; }
        public TimeSpan RemainingTime { get; set; }

        public EndGameTime(bool isSinglePlayer)
        {
            // Digit values index this list directly, so entry n is the image for digit n.
            this._resources = new List<string>() { "03-002-03-136", "03-002-03-137", "03-002-03-138", "03-002-03-139", "03-002-03-140", "03-002-03-141", "03-002-03-142", "03-002-03-143", "03-002-03-144", "03-002-03-145" };

            if (isSinglePlayer)
            {
                RemainingTime = TimeSpan.FromMinutes(ButtonSoccerConstants.MATCH_TIME);    
            }
            else
            {
                RemainingTime = TimeSpan.FromMinutes(ButtonSoccerConstants.MATCH_TIME_MULTIPLAYER);    
            }

            foreach (string resource in this._resources)
            {
                var sprite = new Sprite(resource, this);
                // These hidden sprites last only until the first Update clears the list.
                sprite.IsVisible = false;
                base.Sprites.Add(sprite);
            }

            this._EndWhistle = new Sound("03-002-05-005");
            this._EndWhistle.IsAutoLoop = false;
            this._EndWhistle.IsMusic = false;
            this._EndWhistle.Volume = 1;
            base.Width = 25;
            base.Height = 41;
            base.SoundEffects.Add("03-002-05-005");

        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            if (IsPlaying)
            {
                RemainingTime = RemainingTime.Add(-elapsed);                
            }
            
            // Four new sprites are created every frame, because the display is rebuilt rather than
            // changed in place.
            base.Sprites.Clear();

            Vector2D positionFirst = new Vector2D(580,715);
            Vector2D positionSecond = new Vector2D(645, 715);

            // TimeSpan.Minutes and Seconds are components, not totals, so 75 minutes shows as 15.
            // Once the span is negative by a full second, the Seconds component drops below zero
            // and the seconds digits stop being drawn. The minutes digits follow once it is a full
            // minute below zero.
            if (RemainingTime.Minutes >=0)
            {
                // Example: 2 minutes 5 seconds gives "02" and "05". These are drawn at x 580 and
                // 610 and at x 645 and 675, all at y 715.
                string minutes = RemainingTime.Minutes.ToString().PadLeft(2, '0');
                int counterMinutes = 0;
                foreach (char digit in minutes.ToCharArray())
                {
                    Sprite curSprite = new Sprite(this._resources[Convert.ToInt32(digit.ToString())], this);
                    curSprite.CurrentPosition = new Vector2D(positionFirst.X + 30*counterMinutes, positionFirst.Y);
                    // Appends the digit, its place and "m". For example, a 2 in the second minutes
                    // place adds "21m".
                    curSprite.Name += Convert.ToInt32(digit.ToString()) + counterMinutes.ToString() + "m";
                    base.Sprites.Add(curSprite);
                    counterMinutes++;
                }    
            }
            if (RemainingTime.Seconds >= 0)
            {
                string seconds = RemainingTime.Seconds.ToString().PadLeft(2, '0');
                int counterSeconds = 0;
                foreach (char digit in seconds.ToCharArray())
                {
                    Sprite curSprite = new Sprite(this._resources[Convert.ToInt32(digit.ToString())], this) { CurrentPosition = new Vector2D(positionSecond.X + 30 * counterSeconds, positionSecond.Y) }
                    ;
                    curSprite.Name += Convert.ToInt32(digit.ToString()) + counterSeconds.ToString() + "s";
                    base.Sprites.Add(curSprite);
                    counterSeconds++;
                }    
            }
        }        
    }
}
