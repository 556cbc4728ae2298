/*
 * Counts down a turn and draws the remaining seconds as a row of sprites. The constructor sets
 * RemainingTime from ButtonSoccerConstants.TURN_TIME and adds ten indexed resources plus a
 * separator sprite. Update subtracts elapsed time only while IsPlaying is true, then rebuilds the
 * sprite list every frame. Reset restores the full turn time without changing IsPlaying.
 */
using System;
using System.Collections.Generic;
using Velvetra.Game.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class TurnTime : UpdateableElement
    {
        #region Attributes 

        private List<string> _resources;

        public TimeSpan RemainingTime { get; set; }
        public bool IsPlaying { get; set; }
        private Vector2D _positionTime;

        public Vector2D Position
        {
            get { return this._positionTime; }
            set { this._positionTime = value; }
        }
        public bool Visible { get; set; }
        #endregion

        public TurnTime()
        {
            // Order matters: Update picks the entry whose index equals each digit character's
            // value.
            _resources = new List<string>()
            {
                "03-002-03-125",
                "03-002-03-126",
                "03-002-03-127",
                "03-002-03-128",
                "03-002-03-129",
                "03-002-03-130",
                "03-002-03-131",
                "03-002-03-132",
                "03-002-03-133",
                "03-002-03-134"
            };

            RemainingTime = TimeSpan.FromSeconds(ButtonSoccerConstants.TURN_TIME);
            foreach (string resource in _resources)
            {
                this.Sprites.Add(new Sprite(resource, this));
            }

            this.Sprites.Add(new Sprite("03-002-03-171", this));
            this.Width = 10;
            this.Height = 11;
            _positionTime = new Vector2D(650, 777);
            this.CurrentPosition = new Vector2D(_positionTime.X, _positionTime.Y);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            if (IsPlaying)
                RemainingTime = RemainingTime.Add(-elapsed);


            // Clearing first replaces the constructor's sprites on the first Update and keeps old
            // digits from piling up.
            this.Sprites.Clear();
            // Only the Seconds component (0-59) is drawn, behind fixed "00:" text. Example: 12.7
            // seconds left gives "00:12", drawn at X 645, 653, 661, 669 and 677. The seconds must
            // stay non-negative, since a '-' would reach Convert.ToInt32.
            string time = "00:" + RemainingTime.Seconds.ToString().PadLeft(2, '0');
            int count = 0;

            foreach (char character in time)
            {
                Sprite sprite = null;
                if (character.ToString() != ":")
                {
                    sprite = new Sprite(
                       this._resources[Convert.ToInt32(character.ToString())],this);
                }
                else
                {
                    sprite = new Sprite(
                      "03-002-03-171", this);
                }

                _positionTime = new Vector2D(645, 776);
                sprite.CurrentPosition =
                    new Vector2D(_positionTime.X + count * 8,
                        _positionTime.Y);
                // Each sprite is named after its slot, 0 to 4.
                sprite.Name = count.ToString();
                this.Sprites.Add(sprite);
                count++;
            }
        }

        public void Reset()
        {
            RemainingTime = TimeSpan.FromSeconds(ButtonSoccerConstants.TURN_TIME);
        }
    }
}
