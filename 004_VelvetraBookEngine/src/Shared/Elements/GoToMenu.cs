/*
 * A button that moves the active page container to page 0 when clicked.
 */
using System;
using Velvetra.Book.Engine.Scenes;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Shared.Elements
{
	public class GoToMenu : UpdateableElement
	{
		private Sprite _sprite;
		public GoToMenu(Sprite sprite) : base()
		{
			_sprite = sprite;
			Sprites.Add(_sprite);
		}

		private void _sprite_OnClick(object sender, EventArgs e)
		{
			((PageContainerScene)Controller.Instance.ActiveScene).MoveToPage(0);
		}

		/// <summary>
		/// The base Click runs first, then the active scene, which must be a PageContainerScene, is
		/// sent to page 0.
		/// </summary>
		public override void Click(Vector2D position)
		{
			base.Click(position);
			((PageContainerScene)Controller.Instance.ActiveScene).MoveToPage(0);
		}
	}
}
