/*
 * Implements IWebView with empty bodies, so showing or closing a view does nothing.
 */
using System;
using Velvetra.Device.Engine.Network;
using UnityEngine;

namespace Velvetra.Game.Engine.Unity
{
	public class WebViewContainer : IWebView
	{
		public WebViewContainer()
		{

		}

		public event EventHandler<NavigationArgs> GetResponse;

		public void Show (Uri uri)
		{
		}
		
		public void Close ()
		{
		}

		public void Show(Uri uri, int width, int height, VerticalAlignment verticalAlignment)
		{
		}

		/// <summary>
		/// Explicit interface event: handlers added through an IWebView reference are discarded,
		/// separately from the public GetResponse event.
		/// </summary>
		event GetResponseCompleted IWebView.GetResponse
		{
			add
			{
			}

			remove
			{
			}
		}
	}
}
