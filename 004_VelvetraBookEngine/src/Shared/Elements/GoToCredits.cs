/*
 * A button that moves the active page container to the page after the last one, for example page
 * 13 when TotalPages is 12; Controller.Instance must be a BookController.
 */
using Velvetra.Book.Engine.Scenes;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Shared.Elements
{
	public class GoToCredits : UpdateableElement
	{
		
		private Sprite _sprite;
		public GoToCredits(Sprite sprite)
		{
			_sprite = sprite;
			Sprites.Add(_sprite);
		}
		
		public override void Click(Vector2D position)
		{
			base.Click(position);
			((PageContainerScene) Controller.Instance.ActiveScene).MoveToPage( ((BookController) Controller.Instance).TotalPages + 1);
		}
	}
}
