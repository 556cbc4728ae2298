/*
 * Toggles sound effects using the second config field. A value of "0" at construction shows the
 * alternate icon and sets IsSoundMuted. Each click flips both, then saves the sound flag together
 * with the re-read music flag.
 */
using System;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Input;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Main
{
	public class IcoSound : Element
	{
		private Sprite _sprite;

		private UserPreferences _userPrefs;

		public IcoSound ()
		{
			_sprite = new Sprite ("03-002-03-190", this);
			_sprite.Resources.Add ("03-002-03-189");
			_sprite.Width = 83; 
			_sprite.Height = 84;
			_sprite.CurrentPosition = new Vector2D (100, 10, 5);

			Sprites.Add (_sprite);

			_userPrefs = new UserPreferences ();

			string _config = _userPrefs.LoadConfig ();

			if (_config.Split(';')[1].Equals("0")) {

				_sprite.CurrentResource = "03-002-03-189";
				ManagerHelper.Audio.IsSoundMuted = true;
			}
		}

		public override void Click (Vector2D position)
		{
			base.Click (position);

		  _sprite.CurrentResource = (_sprite.CurrentResource.Equals ("03-002-03-189") ? "03-002-03-190" : "03-002-03-189");
			ManagerHelper.Audio.IsSoundMuted = !ManagerHelper.Audio.IsSoundMuted;

				int sound = 0;

			// The saved value follows the icon rather than the toggled flag. The alternate icon
			// writes 0 and forces IsSoundMuted to true; the other icon writes 1.
			if (_sprite.CurrentResource.Equals ("03-002-03-189")) {

				sound = 0;
				ManagerHelper.Audio.IsSoundMuted = true;
			}else{

				sound = 1;
			}

			_userPrefs.SavingConfig (Convert.ToInt32(_userPrefs.LoadConfig().Split (';')[0]), sound);
		}
	}
}
