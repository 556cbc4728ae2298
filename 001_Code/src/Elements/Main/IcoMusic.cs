/*
 * Toggles music using a semicolon-separated config whose first field is the music flag and whose
 * second is the sound flag. At construction, a first field of 0 shows the alternate icon and mutes
 * audio. Each click flips the icon, the mute state and music playback, then saves the new music
 * flag.
 */
using System;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Input;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Main
{
	public class IcoMusic : Element
	{
		private Sprite _sprite;

		private UserPreferences _userPrefs;

		private string _config;

		public IcoMusic ()
		{
			_sprite = new Sprite ("03-002-03-188", this);
			_sprite.Resources.Add ("03-002-03-187");
			_sprite.Width = 83; 
			_sprite.Height = 84;
			_sprite.CurrentPosition = new Vector2D (10, 10, 5);

			_userPrefs = new UserPreferences ();
			_config = _userPrefs.LoadConfig();

			if(Convert.ToInt32 (_config.Split(';')[0])== 0){
				_sprite.CurrentResource = "03-002-03-187";
				ManagerHelper.Audio.IsMuted = true;
			}

			Sprites.Add (_sprite);
		}

		public override void Click (Vector2D position)
		{
			base.Click (position);

		  _sprite.CurrentResource = (_sprite.CurrentResource.Equals ("03-002-03-188") ? "03-002-03-187" : "03-002-03-188");
			ManagerHelper.Audio.IsMuted = !ManagerHelper.Audio.IsMuted;

			if (ManagerHelper.Audio.IsMuted) {

				ManagerHelper.Audio.StopMusic();

			} else {

				ManagerHelper.Audio.ResumeMusic();

			}

			// Re-reading the config keeps the stored sound flag. For example, with a stored "0;1",
			// unmuting calls SavingConfig(1, 1).
			int sound = Convert.ToInt32(_userPrefs.LoadConfig().Split(';')[1]);
			int music = (ManagerHelper.Audio.IsMuted ? 0 : 1);

			_userPrefs.SavingConfig(music, sound);
		}
	}
}
