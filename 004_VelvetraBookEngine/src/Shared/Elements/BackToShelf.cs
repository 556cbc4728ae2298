/*
 * A button that stops speech and music, then asks the active page container for page -1.
 */
using Velvetra.Book.Engine.Scenes;
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Shared.Elements
{
	public class BackToShelf : UpdateableElement
	{
		private Sprite _sprite;
		
		public BackToShelf(Sprite sprite)
		{
			// A null sprite is accepted, and the element then has no sprite of its own.
			if (sprite != null)
			{
				_sprite = sprite;
				Sprites.Add(_sprite);
			}
		}
		
		public override void Click(Vector2D position)
		{
			base.Click(position);
			ManagerHelper.Audio.StopSpeech();
			ManagerHelper.Audio.StopMusic();
			
			((PageContainerScene)Controller.Instance.ActiveScene).MoveToPage(-1);
		}
	}
}
