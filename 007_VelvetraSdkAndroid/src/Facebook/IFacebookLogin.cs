/*
 * Declares a Facebook login dialog that can be shown, closed and logged out of, with results
 * reported through events, and the IdReturnCode result values.
 */
namespace Velvetra.Device.Engine.Facebook
{
    public delegate void CloseLoginCompleted(object sender, CloseLoginCompletedArgs e);

    public enum IdReturnCode
    {
        Sucess,
        InvalidParameter,
        InvalidProductGuid,
        ProductNotFound,
        UserLocked,
        WrongPassord,
        EmailNotFound,
        VelvetraIdNotFound,
        UserNameExists,
        EmailExists,
        AuthExpired,
        FacebookNeedReuth,
        /// <summary>
        /// Waiting is fixed at 14, so values jump from FacebookNeedReuth (11) to 14. Ok is an alias
        /// of Sucess (0), and Error is -1.
        /// </summary>
        Waiting = 14,
        Ok = Sucess,
        Error = -1,
    }

    public interface IFacebookLogin
    {
        event LoginCompleted OnLoginCompleted;
        event CloseLoginCompleted OnCloseLoginCompleted;
        void ShowFacebookLogin();
        void CloseFacebookLogin();
        void Logout();
    }

    public delegate void LoginCompleted(object sender, LoginCompletedArgs e);
}
