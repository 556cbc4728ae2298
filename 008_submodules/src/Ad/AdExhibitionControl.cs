/*
 * Requests one ad when constructed and draws it on each GUI pass. The constructor attaches to the
 * ad service's shared completion and error events, then sends a request with the slot index,
 * screen size, device and user details. When a reply for this slot arrives, both handlers are
 * detached; a successful reply with an image address starts a coroutine on the page that downloads
 * the image into a texture. Draw must run inside an OnGUI pass. It shows the fallback until the
 * image arrives, and a click opens the target only once an image is present.
 */
using System.Collections;
using UnityEngine;
using Velvetra.Device.Engine.Content;
using Velvetra.Device.Engine.Services;

namespace Velvetra.Device.Engine.Unity.Ad
{
    /// <summary>
    /// Shows the ad of an ad slot: asks the ad service for the slot's ad, downloads its image and draws it in the slot;
    /// a click on it opens the ad's target. The fallback resource is drawn while no ad has come.
    /// </summary>
    public class AdExhibitionControl
    {
        #region Fields

        private readonly MonoBehaviour _page;
        private readonly int _adIndex;
        private readonly Texture _fallback;
        private Texture _image;
        private string _target;
        private Rect _rectangle;
        /// <summary>
        /// Starts true, so the slot draws as soon as Draw is called, with no Show needed first.
        /// </summary>
        private bool _isVisible = true;

        #endregion

        #region Constructor

        /// <summary>
        /// Asks the ad of the slot adIndex, drawn at (x, y) with the given size; the page runs the image download.
        /// </summary>
        public AdExhibitionControl(MonoBehaviour page, int adIndex, string fallbackResource, double width, double height, float x, float y)
        {
            _page = page;
            _adIndex = adIndex;
            // The as cast yields null instead of throwing when the resource is not a Texture.
            _fallback = ManagerHelper.Content.GetResource(fallbackResource, ContentType.Texture) as Texture;
            _rectangle = new Rect(x, y, (float)width, (float)height);

            ManagerHelper.VelvetraAd.OnGetAdCompleted += VelvetraAd_OnGetAdCompleted;
            ManagerHelper.VelvetraAd.OnGetAdError += VelvetraAd_OnGetAdError;
            // A signed-out user sends an empty ID key instead of failing on a null CurrentUser.
            ManagerHelper.VelvetraAd.GetAdAsync(new RetrieveAdRequest
            {
                ProductKey = EvritroConstants.ProductKey,
                ClientVersion = EvritroConstants.ClientVersion,
                DeviceTypeCode = EvritroConstants.DeviceTypeCode,
                DeviceString = ManagerHelper.Hardware.ID,
                VelvetraIDKey = ManagerHelper.VelvetraID.CurrentUser != null ? ManagerHelper.VelvetraID.CurrentUser.VelvetraIDKey : string.Empty,
                AdIndex = adIndex,
                DeviceWidth = UnityEngine.Screen.width,
                DeviceHeight = UnityEngine.Screen.height,
                GeolocationPosition = ManagerHelper.Geolocation.Position
            });
        }

        #endregion

        #region Methods

        public void Show(Vector2 position)
        {
            // Only the position moves; the size from construction or from the downloaded image
            // stays.
            _rectangle.x = position.x;
            _rectangle.y = position.y;
            _isVisible = true;
        }

        public void HideAD()
        {
            _isVisible = false;
        }

        public void Draw()
        {
            if (!_isVisible)
            {
                return;
            }

            // A click on the fallback does nothing, because _image is still null until the
            // download succeeds.
            if (GUI.Button(_rectangle, _image ?? _fallback, GUIStyle.none) && _image != null)
            {
                ManagerHelper.Hardware.OpenUriInBrowser(_target);
            }
        }

        #endregion

        #region Private Methods

        private void VelvetraAd_OnGetAdCompleted(object sender, RetrieveAdArgs e)
        {
            // The ad service raises these events for every slot, so replies for other indices are
            // skipped.
            if (e.AdIndex != _adIndex)
            {
                return;
            }

            // Calls the error handler only to detach both events, so any one reply for this slot,
            // good or bad, ends the listening.
            VelvetraAd_OnGetAdError(sender, e);
            if (e.AdReturnCode == 0 && !string.IsNullOrEmpty(e.ImageUrl))
            {
                _target = e.TargetKey;
                _page.StartCoroutine(DownloadImage(e.ImageUrl));
            }
        }

        private void VelvetraAd_OnGetAdError(object sender, RetrieveAdArgs e)
        {
            if (e.AdIndex != _adIndex)
            {
                return;
            }

            ManagerHelper.VelvetraAd.OnGetAdCompleted -= VelvetraAd_OnGetAdCompleted;
            ManagerHelper.VelvetraAd.OnGetAdError -= VelvetraAd_OnGetAdError;
        }

        private IEnumerator DownloadImage(string url)
        {
            WWW download = new WWW(url);
            yield return download;

            if (string.IsNullOrEmpty(download.error))
            {
                _image = download.texture;
                // A zero-by-zero rectangle takes the image's own pixel size; for example, a 0×0
                // slot given a 320×50 image becomes 320×50.
                if (_rectangle.width == 0 && _rectangle.height == 0)
                {
                    _rectangle.width = _image.width;
                    _rectangle.height = _image.height;
                }
            }
            // Disposed whether or not the download failed; on failure the fallback stays on
            // screen.
            download.Dispose();
        }

        #endregion
    }
}
