/*
 * Declares an embedded web view opened on a Uri, either at default size or sized and vertically
 * aligned, with responses reported through the GetResponse event.
 */
using System;

namespace Velvetra.Device.Engine.Network
{
    public delegate void GetResponseCompleted(object sender, NavigationArgs e);
    public enum VerticalAlignment { Top = 0, Middle = 1, Botttom = 2};
    public interface IWebView
    {
        event GetResponseCompleted GetResponse;
        void Show(Uri uri);
        void Show(Uri uri, int width, int height, VerticalAlignment verticalAlignment);
        void Close();
        
    }
}
