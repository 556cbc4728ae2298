/*
 * Counts down a per-turn timer and draws its seconds as digit sprites. The constructor starts
 * RemainingTime at TURN_TIME seconds. Update subtracts elapsed time while IsPlaying, rebuilds the
 * sprite list every frame from the remaining seconds, and applies Visible to each sprite. Reset
 * restores the full turn time without touching IsPlaying.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using System;
using System.Collections.Generic;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class TurnTime : UpdateableElement
    {
        #region Properties
        public TimeSpan RemainingTime { get; set; }

        public bool IsPlaying { get; set; }

        private Vector2D _positionTime;

        public Vector2D Position
        {
            get { return _positionTime; }
            set { _positionTime = value; }
        }

        public bool Visible { get; set; }

        #endregion

        #region Variables
        /// <summary>
        /// Digit images indexed by value: entry n is drawn for digit n, so the list must keep ten
        /// entries in order from 0 to 9.
        /// </summary>
        private List<string> _resources = new List<string>() 
        { "03-002-03-125", 
          "03-002-03-126", 
          "03-002-03-127", 
          "03-002-03-128", 
          "03-002-03-129", 
          "03-002-03-130", 
          "03-002-03-131", 
          "03-002-03-132", 
          "03-002-03-133",
          "03-002-03-134"};
        #endregion

        public TurnTime()
        {
            RemainingTime = TimeSpan.FromSeconds(ButtonSoccerConstants.TURN_TIME);

            foreach (string sprit in _resources)
            {
                Sprites.Add(new Sprite(sprit, this));
            }

            Sprites.Add(new Sprite("03-002-03-171", this));

            Width = 19;
            Height = 21;

            _positionTime = new Vector2D(
                (GameConstants.DefaultGameWidth / 2) - 20, 616);

            CurrentPosition = new Vector2D(_positionTime.X, _positionTime.Y);
        }


        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            if (IsPlaying)
                RemainingTime = RemainingTime.Add(-elapsed);
            // Clearing discards the sprites made by the constructor and by the previous frame; the
            // list is rebuilt below from the current value.
            Sprites.Clear();

            // Only the Seconds component is shown, padded to two characters. For example, 1:05
            // remaining gives Seconds 5, then "05", then sprites for 0 and 5; minutes are not
            // drawn.
            string number = RemainingTime.Seconds.ToString().PadLeft(2, '0');


            int i = 0;
            foreach (var c in number)
            {
                Sprite sprite = null;

                if (c.ToString() != ":")
                {
                    sprite = new Sprite(_resources[Convert.ToInt32(c.ToString())], this);
                }
                else
                {
                    sprite = new Sprite("03-002-03-171", this);
                }

                // Each character sits 17 units right of the previous one and one unit below the
                // stored position.
                sprite.CurrentPosition = new Vector2D(
                    _positionTime.X + (i * 17), _positionTime.Y + 1, _positionTime.Z);

                sprite.Name = i.ToString();

                Sprites.Add(sprite);

                i++;
            }

            // Visible is reapplied every frame because the sprites are recreated every frame.
            for (int j = 0; j < this.Sprites.Count; j++)
            {
                Sprites[j].IsVisible = Visible;
            }

        }

        public void Reset()
        {
            RemainingTime = TimeSpan.FromSeconds(ButtonSoccerConstants.TURN_TIME);
        }


    }
}
