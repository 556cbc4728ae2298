/*
 * Holds a single shared quit prompt: a public text string and four private textures for the
 * background, message box and two buttons.
 */
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Unity;
using UnityEngine;

namespace Velvetra.Game.Engine.Unity
{
	public class QuitMessage
	{
		public static QuitMessage Instance = new QuitMessage();
		
		public string _textToShow;
		
		private Texture _background;
		private Texture _messageBox;
		private Texture _confirmButton;
		private Texture _cancelButton;
	}
}
