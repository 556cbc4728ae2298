/*
 * Toggle button for music. Clicking flips a local on/off flag and mutes or unmutes music. Every
 * update shows the sprite's first resource when the flag is on and the second when it is off.
 */
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Shared.Elements
{
    public class SoundOn : UpdateableElement
    {
        private Sprite _sprite;

        /// <summary>
        /// Taken from the audio manager's mute state when the element is created; after that only
        /// clicks change it.
        /// </summary>
        private bool _soundOn = !ManagerHelper.Audio.IsMuted;

        public SoundOn(Sprite sprite)
        {
            _sprite = sprite;
            Sprites.Add(_sprite);
        }

        public override void Update(System.TimeSpan elapsed)
        {
            base.Update(elapsed);
            // Needs at least two resources on the sprite: index 0 for on and 1 for off.
            if (_soundOn)
            {
                //verifica se esta ativado
                _sprite.CurrentResource = _sprite.Resources[0];
            }
            else
            {
                //desativado
                _sprite.CurrentResource = _sprite.Resources[1];
            }
        }

        public override void Click(Vector2D position)
        {
            base.Click(position);
            _soundOn = !_soundOn;
            if (_soundOn)
            {
                ManagerHelper.Audio.UnmuteMusic();
            }
            else
            {
                ManagerHelper.Audio.MuteMusic();
            }
        }
    }
}
