/*
 * Adds a hidden music on/off toggle whose image and the audio mute state follow a saved
 * preference. The preference is a ';'-separated string: field 0 is the music flag, and field 1 is
 * kept unchanged whenever the flag is rewritten.
 */
#region Using Directives

using Velvetra.Game.Engine.Elements;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Device.Engine;

#endregion

namespace Velvetra.Game.ButtonSoccer.Logic
{
    public class MusicButton : Element
    {
        private Sprite _sprite;
        private UserPreferences _userPrefs;
        private int _music;

        public MusicButton()
        {
            _sprite = new Sprite("03-002-03-183", this);
            // The sprite holds two resources: the one it is created with shows music on, and the
            // added one shows music off.
            _sprite.Resources.Add("03-002-03-182");
            _sprite.Width = 326;
            _sprite.Height = 96;
            _sprite.OnClick += new Sprite.ClickEvent(_sprite_OnClick);
            _sprite.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth - _sprite.Width) / 2, (GameConstants.DefaultGameHeight - 467) / 2 + 200, 10);
            _sprite.IsVisible = false;

            _userPrefs = new UserPreferences();
            // A missing or non-numeric first field makes Convert.ToInt32 throw, so construction
            // relies on LoadConfig returning a well-formed string.
            _music = System.Convert.ToInt32(_userPrefs.LoadConfig().Split(';')[0]);

            // Only a saved 0 starts muted. Any other number leaves the default image and the mute
            // state unchanged.
            if (_music == 0)
            {
                _sprite.CurrentResource = "03-002-03-182";
                ManagerHelper.Audio.IsMuted = true;
            }

            Sprites.Add(_sprite);
        }

        void _sprite_OnClick(object sender, System.EventArgs e)
        {
            // Swaps images and flips the global mute flag together, so the image and the audio
            // state stay matched as long as they matched at construction.
            _sprite.CurrentResource = _sprite.CurrentResource.Equals("03-002-03-183") ? "03-002-03-182" : "03-002-03-183";
            ManagerHelper.Audio.IsMuted = !ManagerHelper.Audio.IsMuted;
            if (ManagerHelper.Audio.IsMuted)
            {
                ManagerHelper.Audio.StopMusic();
            }
            else
            {
                ManagerHelper.Audio.ResumeMusic();
            }

            _music = ManagerHelper.Audio.IsMuted ? 0 : 1;
            // Reloads the config to keep field 1 as currently stored, then saves it together with
            // the new music flag (1 for sound on, 0 for muted).
            _userPrefs.SavingConfig(_music, System.Convert.ToInt32(_userPrefs.LoadConfig().Split(';')[1]));
        }

        public override void Click(Vector2D position)
        {
            base.Click(position);
        }
    }
}
