using System;
using Velvetra.Device.Engine.Facebook;

namespace Velvetra.Device.Engine.Services
{
    /// <summary>
    /// One authentication provider: client and secret keys, provider and return URLs, button image,
    /// scope, and the AllowsNative flag.
    /// </summary>
    public class VelvetraIDProvider
    {
        /// <summary>
        /// Velvetra Authentication Provider Type Code
        /// that implemented the authentication for Velvetra
        /// </summary>
        public int AuthProviderTypeCode { get; set; }

        public string ClientKey { get; set; }

        public string SecretKey { get; set; }

        public string ProviderURL { get; set; }

        public string ReturnURL { get; set; }
        
        public string ButtonImageURL { get; set; }

        public string Scope { get; set; }

        public bool AllowsNative { get; set; }
    }
}
