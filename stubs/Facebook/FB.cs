// Stand-in for the Facebook Unity SDK (a sign-in service, not rebuilt): FB.Login logs in at once with a token it makes, or is
// cancelled as a user closes the login dialog when a test sets CancelNextLogin.
using System;

public delegate void InitDelegate();
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public string Error { get; set; }
    public string Text { get; set; }
}

public sealed class FB
{
    public static bool IsLoggedIn { get; set; }
    public static string AccessToken { get; set; }

    /// <summary>
    /// onHideUnity and authResponse are ignored, and onInitComplete runs before Init returns,
    /// whereas the Facebook SDK calls it once its asynchronous initialisation completes.
    /// </summary>
    public static void Init(InitDelegate onInitComplete, object onHideUnity, object authResponse)
    {
        if (onInitComplete != null)
            onInitComplete();
    }

    public static bool CancelNextLogin { get; set; }

    public static void Login(string scope, FacebookDelegate callback)
    {
        if (CancelNextLogin)
        {
            CancelNextLogin = IsLoggedIn = false;
            AccessToken = null;
            Console.WriteLine("FB.Login " + scope + " cancelled");
            callback(new FBResult { Text = "{\"cancelled\":true}" });
            return;
        }
        AccessToken = "fb-" + Guid.NewGuid().ToString("N");
        IsLoggedIn = true;
        Console.WriteLine("FB.Login " + scope);
        GetAuthResponse(callback);
    }

    public static void GetAuthResponse(FacebookDelegate callback)
    {
        if (callback != null)
            callback(new FBResult { Text = IsLoggedIn ? "{\"access_token\":\"" + AccessToken + "\"}" : "{}" });
    }

    public abstract class CompiledFacebookLoader
    {
        protected abstract Facebook.IFacebook fb { get; }
    }
}

namespace Facebook
{
    public interface IFacebook
    {
    }

    public class IOSFacebook : IFacebook
    {
    }

    public enum IfNotExist
    {
        AddNew,
        ReturnNull
    }

    public static class FBComponentFactory
    {
        public static T GetComponent<T>(IfNotExist ifNotExist) where T : new()
        {
            return ifNotExist == IfNotExist.AddNew ? new T() : default(T);
        }
    }
}
