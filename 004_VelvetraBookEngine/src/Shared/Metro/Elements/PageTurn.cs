/*
 * Draws a page-turn overlay as a sprite whose frame is chosen from outside through CurrentSprite.
 * Show and Hide switch its visibility, and Enabled reports it. Every update copies the chosen
 * frame's resource onto the sprite; on devices whose type code is not 2 it also moves and resizes
 * the sprite from that frame's entry in _positions. Both constructors build the same hidden,
 * non-animating full-screen sprite and one-shot sound, and differ only in how the frame resources
 * are generated.
 */
using System;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Shared.Metro.Elements
{
    /// <summary>
    /// Page turn effect
    /// </summary>
    public class PageTurn : UpdateableElement
    {
        private Sprite _turnSprite;
        public bool Enabled { get { return _turnSprite.IsVisible; } }
        private Sound _sound;
        /// <summary>
        /// Index into the sprite's Resources and, on devices whose type code is not 2, into
        /// _positions; nothing in this class changes it, so callers must set it.
        /// </summary>
        public int CurrentSprite { get; set; }
        /// <summary>
        /// One bounds entry per frame, 27 in all, so valid indices run from 0 to 26; index 2 places
        /// the sprite at x 1151, y 0, sized 129 by 157, at depth 15.
        /// </summary>
        public Rectangle[] _positions = new[]
                                      {
                                      new Rectangle(new Vector2D(1193,0,15), 87, 104),
                                      new Rectangle(new Vector2D(1193,0,15),87, 104),
                                      new Rectangle(new Vector2D(1151,0,15), 129, 157),
                                      new Rectangle(new Vector2D(1108,0,15), 172, 209),
                                      new Rectangle(new Vector2D(1059,0,15), 221, 266),
                                      new Rectangle(new Vector2D(1027,0,15), 253, 311),
                                      new Rectangle(new Vector2D(0984,0,15), 296, 367),
                                      new Rectangle(new Vector2D(0941,0,15), 339, 419),
                                      new Rectangle(new Vector2D(0894,0,15), 386, 476),
                                      new Rectangle(new Vector2D(0849,0,15), 431, 534),
                                      new Rectangle(new Vector2D(0803,0,15), 477, 586),
                                      new Rectangle(new Vector2D(0766,0,15), 514, 634),
                                      new Rectangle(new Vector2D(0724,0,15), 556, 682),
                                      new Rectangle(new Vector2D(0683,0,15), 597, 740),
                                      new Rectangle(new Vector2D(0641,0,15), 639, 792),
                                      new Rectangle(new Vector2D(0566,0,15), 714, 800),
                                      new Rectangle(new Vector2D(0475,0,15), 573, 800),
                                      new Rectangle(new Vector2D(0419,0,15), 525, 800),
                                      new Rectangle(new Vector2D(0301,0,15), 503, 800),
                                      new Rectangle(new Vector2D(0182,0,15), 498, 800),
                                      new Rectangle(new Vector2D(0077,0,15), 523, 800),
                                      new Rectangle(new Vector2D(0000,0,15), 534, 800),
                                      new Rectangle(new Vector2D(0000,0,15), 474, 800),
                                      new Rectangle(new Vector2D(0000,0,15), 398, 800),
                                      new Rectangle(new Vector2D(0000,0,15), 335, 800),
                                      new Rectangle(new Vector2D(0000,0,15), 265, 800),
                                      new Rectangle(new Vector2D(0000,0,15), 109, 800)
};


        /// <summary>
        /// Page turn page
        /// </summary>
        public PageTurn()
        {
            _turnSprite = new Sprite("02-999-03-001-001", this);
             
            // Update picks frames from the generated resource list by CurrentSprite, so the list
            // must cover every index that callers use.
            _turnSprite.GenerateResources("02-999-03-001-",2, 27);
            // Animation stays off; the frame only changes through CurrentSprite in Update.
            _turnSprite.CanAnimate = false;
            _turnSprite.CurrentPosition = new Vector2D(0, 0, 15);
            _turnSprite.Width = GameConstants.DefaultGameWidth;
            _turnSprite.Height = GameConstants.DefaultGameHeight;
            // Starts hidden, so Show must be called before the effect appears; Enabled reads this
            // flag.
            _turnSprite.IsVisible = false;
            Sprites.Add(_turnSprite);
            _turnSprite.CurrentFrame = 0;
            _turnSprite.CurrentResource = _turnSprite.Resources[0];
            _sound = new Sound();
            // A single non-looping sound effect at full volume, flagged as neither music nor
            // speech.
            _sound.IsAutoLoop = false;
            _sound.IsMusic = false;
            _sound.IsSpeech = false;
            _sound.Resource = "02-001-05-039";
            _sound.Volume = 1f;
        }
        /// <summary>
        ///     PageTurn constructor with the number of frames
        /// </summary>
        public PageTurn(int frames)
        {
            _turnSprite = new Sprite("02-999-03-001-001", this);
            // Same setup as the default constructor, but the resource list is generated from 1
            // with the given frame count. _positions still holds 27 entries, so on devices whose
            // type code is not 2, CurrentSprite is still limited to 26.
            _turnSprite.GenerateResources("02-999-03-001-", 1, frames);
            _turnSprite.CanAnimate = false;
            _turnSprite.CurrentPosition = new Vector2D(0, 0, 15);
            _turnSprite.Width = GameConstants.DefaultGameWidth;
            _turnSprite.Height = GameConstants.DefaultGameHeight;
            _turnSprite.IsVisible = false;
            Sprites.Add(_turnSprite);
            _turnSprite.CurrentFrame = 0;
            _turnSprite.CurrentResource = _turnSprite.Resources[0];
            _sound = new Sound();
            _sound.IsAutoLoop = false;
            _sound.IsMusic = false;
            _sound.IsSpeech = false;
            _sound.Resource = "02-001-05-039";
            _sound.Volume = 1f;

        }

        public override void Update(TimeSpan elapsed)
        {
            // On device type code 2 the sprite keeps the full-screen bounds set in the
            // constructor, and only its resource changes.
            if (EvritroConstants.DeviceTypeCode != 2)
            {
                _turnSprite.CurrentPosition = _positions[CurrentSprite].Position;
                _turnSprite.Width = _positions[CurrentSprite].Width;
                _turnSprite.Height = _positions[CurrentSprite].Height;
            }
            
            // Set before base.Update, so the base update already sees this frame's resource and
            // bounds.
            _turnSprite.CurrentResource = _turnSprite.Resources[CurrentSprite];
            base.Update(elapsed);
        }

        public void Hide()
        {
            _turnSprite.IsVisible = false;
        }

        public void Show()
        {
            _turnSprite.IsVisible = true;
        }
    }
}
