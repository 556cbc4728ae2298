/*
 * Shows a toggle, hidden by default, that switches between two images and flips the audio mute
 * flag when clicked, then writes the new sound state to the user preferences. Its starting image
 * is chosen from the mute state at construction.
 */
using System;
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic
{
    public class SoundButton : Element
    {
        private Sprite _sprite;
        private UserPreferences _userPreferences;

        public SoundButton()
        {
            _sprite = new Sprite("03-002-03-185", this);
            _sprite.Resources.Add("03-002-03-184");
            _sprite.Width = 326;
            _sprite.Height = 96;
            _sprite.OnClick += _sprite_OnClick;
            // Centred horizontally: X is (DefaultGameWidth - 326) / 2, and Y is 300 below the top
            // of a vertically centred area 467 pixels tall.
            _sprite.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth - _sprite.Width ) /2,
                                                    (GameConstants.DefaultGameHeight - 467) / 2 + 300, 10);
            _sprite.IsVisible = false;

            _userPreferences = new UserPreferences();

            if (ManagerHelper.Audio.IsSoundMuted)
            {
                _sprite.CurrentResource = "03-002-03-184";
            }

            Sprites.Add(_sprite);
        }

        void _sprite_OnClick(object sender, EventArgs e)
        {
            _sprite.CurrentResource = _sprite.CurrentResource.Equals("03-002-03-185") ? "03-002-03-184" : "03-002-03-185";
            ManagerHelper.Audio.IsSoundMuted =  !ManagerHelper.Audio.IsSoundMuted;
             
            // Keeps the first ';'-separated field of the stored config and writes the sound flag
            // as 1 when sound is on and 0 when it is muted.
            _userPreferences.SavingConfig(Convert.ToInt32(_userPreferences.LoadConfig().Split(';')[0]),
                    Convert.ToInt32(!ManagerHelper.Audio.IsSoundMuted));
            
        }
        public override void Click(Vector2D position)
        {
            base.Click(position);
        }
    }
}
