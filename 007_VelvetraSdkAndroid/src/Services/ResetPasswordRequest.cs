/*
 * Request data for a password reset, carrying only the account's email address.
 */
namespace Velvetra.Device.Engine.Services
{
    public class ResetPasswordRequest
    {
        public string Email { get; set; }
    }
}
