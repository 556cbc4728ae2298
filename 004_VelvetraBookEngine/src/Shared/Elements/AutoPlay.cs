/*
 * A button that starts the book in auto-play: a click unmutes speech, turns on subtitles, sets the
 * active page container to AUTO_PLAY and moves it to page 1.
 */
using Velvetra.Book.Engine.Scenes;
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Shared.Elements
{
	public class AutoPlay : UpdateableElement
	{
		private Sprite _sprite;
		public AutoPlay(Sprite sprite)
		{
			_sprite = sprite;
			Sprites.Add(_sprite);
		}
		
		public override void Click(Vector2D position)
		{
			base.Click(position);
			
			// The active scene must be a PageContainerScene, or the casts below throw
			// InvalidCastException.
			ManagerHelper.Audio.IsSpeechMuted = false;
			((PageContainerScene)Controller.Instance.ActiveScene).IsShowingSubTitles = true;
			((PageContainerScene)Controller.Instance.ActiveScene).NavigationOption = NavigationOptions.AUTO_PLAY;
			((PageContainerScene)Controller.Instance.ActiveScene).MoveToPage(1);
		}
	}
}
