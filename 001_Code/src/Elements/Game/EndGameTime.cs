/*
 * Runs the match countdown and draws it as mm:ss digit sprites at the top center of the screen.
 * The starting time is the single-player or multiplayer match length in minutes. Update subtracts
 * the frame time only while IsPlaying is true, then clears all sprites and rebuilds the digits
 * from RemainingTime on every frame. As a result, the hidden sprites made in the constructor are
 * discarded on the first Update.
 */
#region

using System;
using System.Collections.Generic;
using Velvetra.Device.Engine.Audio;
using Velvetra.Device.Engine.Input;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Sprite = Velvetra.Game.Engine.Shared.Sprite;

#endregion

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class EndGameTime : UpdateableElement
    {
        /// <summary>
        /// Indexed by digit value: the image at position n is used for digit n.
        /// </summary>
        private List<string> _resources = new List<string>
                                              {
                                                  "03-002-03-136",
                                                  "03-002-03-137", "03-002-03-138", "03-002-03-139", "03-002-03-140",
                                                  "03-002-03-141", "03-002-03-142", "03-002-03-143", "03-002-03-144",
                                                  "03-002-03-145"
                                              };

        private Sound _EndWhistle;

        /// <summary>
        /// False by default, so the clock stays frozen until other code starts it.
        /// </summary>
        public bool IsPlaying { get; set; }

        public TimeSpan RemainingTime { get; set; }

        public EndGameTime(bool isSinglePlayer)
        {
            if (isSinglePlayer)
            {  
                RemainingTime = TimeSpan.FromMinutes(ButtonSoccerConstants.MATCH_TIME);
            }
            else 
            {
                RemainingTime = TimeSpan.FromMinutes(ButtonSoccerConstants.MATCH_TIME_MULTIPLAYER);
            }
            foreach (string sprite in _resources)
            {
                Sprite temp = new Sprite(sprite, this);
                temp.IsVisible = false;
                Sprites.Add(temp);
            }
            _EndWhistle = new Sound("03-002-05-005");
            _EndWhistle.IsAutoLoop = false;
            _EndWhistle.IsMusic = false;
            _EndWhistle.Volume = 1d;

            Width = 25;
            Height = 41;
            SoundEffects.Add("03-002-05-005");
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            if (IsPlaying)
            {
                RemainingTime = RemainingTime.Add(-elapsed);
            }
            Sprites.Clear();
            // Minutes start 59 px left of center and seconds 6 px right of it, at y 29, with 30 px
            // between the two digits of each group.
            Vector2D firstPosition = new Vector2D(GameConstants.DefaultGameWidth / 2 - 59, 29);
            Vector2D secondPosition = new Vector2D(GameConstants.DefaultGameWidth / 2 + 6, 29);
            
                      

            // Minutes is the TimeSpan minutes component, 0 to 59, so whole hours are not shown.
            // Once the time is negative, the component can drop below zero and this check skips
            // drawing it, since a '-' sign has no digit image.
            if (RemainingTime.Minutes >= 0)
            {
                // Padding to two characters gives, for 3:07 left, the strings "03" and "07", each
                // drawn digit by digit.
                string minutes = RemainingTime.Minutes.ToString().PadLeft(2, '0');
                int p = 0;
                foreach (char item in minutes.ToCharArray())
                {
                    Sprite temp =
                        new Sprite(_resources[Convert.ToInt32(item.ToString())], this)
                            {
                                CurrentPosition = new Vector2D(firstPosition.X + 30 * p,
                                                           firstPosition.Y)
                            };
                    // Each name gets digit, position and group appended, for example "31m" for a 3
                    // in the second minute place.
                    temp.Name += Convert.ToInt32(item.ToString()) + p.ToString() + "m";
                    Sprites.Add(temp);
                    p++;
                }
            }

            if (RemainingTime.Seconds >= 0)
            {
                string seconds = RemainingTime.Seconds.ToString().PadLeft(2, '0');

                int k = 0;
                foreach (char item in seconds.ToCharArray())
                {
                    Sprite temp =
                        new Sprite(_resources[Convert.ToInt32(item.ToString())], this)
                            {
                                CurrentPosition = new Vector2D(secondPosition.X + 30 * k,
                                                           secondPosition.Y)
                            };
                    temp.Name += Convert.ToInt32(item.ToString()) + k.ToString() + "s";
                    Sprites.Add(temp);
                    k++;
                }
            }
        }
    }
} 
