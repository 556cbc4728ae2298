/*
 * Builds a download progress screen from stacked sprites and updates it from a percentage. The
 * constructor layers a full-screen background at depth 0, the bar at depth 1, a full-screen layer
 * at depth 2, a 240x91 sprite at depth 3 and a text sprite at depth 10; UpdateProgress then slides
 * the bar and rewrites the text.
 */
using System;
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Elements
{
	public class DownloadProgressElement : UpdateableElement
	{
		
		Sprite _progressBar;
		Sprite _textPercentage;
		/// <summary>
		/// Full bar width in pixels, and also the distance the bar travels, from X 70 at 0% to X
		/// 451 at 100%.
		/// </summary>
		int _completeProgressSize = 381;
		
		public DownloadProgressElement()
		{
			
			var sprite = new Sprite("02-999-03-050", this);
			sprite.Width = GameConstants.DefaultGameWidth;
			sprite.Height = GameConstants.DefaultGameHeight;
			sprite.CurrentPosition = new Vector2D(0, 0, 0);
			this.Sprites.Add(sprite);			
			
			var svg = new	Sprite("02-999-03-049", this);
			svg.Width = GameConstants.DefaultGameWidth;
			svg.Height = GameConstants.DefaultGameHeight;
			svg.CurrentPosition = new Vector2D(0, 0, 2);
			this.Sprites.Add(svg);
			
			_progressBar = new Sprite("02-999-03-052", this);
			_progressBar.Width = _completeProgressSize;
			_progressBar.Height = 22;
			_progressBar.CurrentPosition = new Vector2D(70, 413, 1);
			this.Sprites.Add(_progressBar);
		
			
			_textPercentage = new Sprite("", this);
			// The resources are cleared so the sprite renders only its Text.
			_textPercentage.Resources.Clear();
			_textPercentage.Type = SpriteType.Text;
			_textPercentage.Text = "0%";
			_textPercentage.FontColor = "#FFFFFF";
			_textPercentage.FontWeight = FontWeight.Bold;
			_textPercentage.FontSize = 18;
			_textPercentage.TextAlignment = TextAligment.Center;
			_textPercentage.FontType = "Segoe UI";
			_textPercentage.Name += "textPercentage";
			
			_textPercentage.Width = 1000;
			_textPercentage.Height = 1000;
			// Device type code 2 places the text 4 pixels lower than on other devices.
			if (EvritroConstants.DeviceTypeCode == 2)
			{
				_textPercentage.CurrentPosition = new Vector2D(624, 439, 10);
			}
			else
			{
				_textPercentage.CurrentPosition = new Vector2D(624, 435, 10);
			}
			_textPercentage.IsVisible = true;
			this.Sprites.Add(_textPercentage);
			
			sprite = new Sprite("02-999-03-051", this);
			sprite.Width = 240;
			sprite.Height = 91;
			sprite.CurrentPosition = new Vector2D(525, 320, 3);
			this.Sprites.Add(sprite);
			
		}
		
		public void UpdateProgress(double percentage)
		{
			// Only X moves and the width stays at 381; for example, 50 gives 70 + 381 * 50 / 100 =
			// 260.5, and values above 100 move the bar past X 451.
			_progressBar.CurrentPosition.X = 70 + ( _completeProgressSize * percentage / 100);
			// N0 rounds to a whole number, so 49.6 shows as 50%.
			_textPercentage.Text = percentage.ToString("N0") + "%";
		}
	}
}
