using System;
namespace Velvetra.Device.Engine.Services
{
    /// <summary>
    /// Authenticate request class
    /// </summary>
    public class AuthenticateRequest
    {
        /// <summary>
        /// Velvetra ID User Email
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Velvetra ID User Password
        /// </summary>
        public string Password { get; set; }
    }

    /// <summary>
    /// Authenticate response event args
    /// </summary>
    public class AuthenticateEmailResponseArgs : EventArgs
    {
        public AuthenticateEmailResponseArgs()
        {
            // Created here so handlers can read VelvetraIDInfo without a null check, as long as
            // nobody later sets it to null.
            VelvetraIDInfo = new VelvetraIDInfo();
        }
        /// <summary>
        /// Velvetra ID User Auth Token
        /// </summary>
        public string AuthToken { get; set; }
        /// <summary>
        /// Id Return Code
        /// </summary>
        public int IdReturnCode { get; set; }
        /// <summary>
        /// Error message if any
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Velvetra ID User Key
        /// </summary>
        public string VelvetraIdKey { get; set; }

        /// <summary>
        /// Expiration date of the AuthToken
        /// </summary>
        public DateTime AuthExpiration { get; set; }

        public VelvetraIDInfo VelvetraIDInfo { get; set; }


        /// <summary>
        /// Defaults to false when the response never sets it.
        /// </summary>
        public bool IsProductRequiredPassword { get; set; }
    }
}
