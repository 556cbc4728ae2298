/*
 * Pairs a Unity texture with an engine sprite as two independently settable properties.
 */
using Velvetra.Game.Engine.Shared;
using UnityEngine;

namespace Velvetra.Game.Engine.Unity
{
	public class TextureHolder
	{
		public Texture Texture { get; set; }

		public Velvetra.Game.Engine.Shared.Sprite Sprite { get; set; }
	}
}
