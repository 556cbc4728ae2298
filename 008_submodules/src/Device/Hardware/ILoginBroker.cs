using System;

namespace Velvetra.Device.Engine.Unity.Hardware
{
    public delegate void LoginWithFacebookCompleted(object sender, FacebookLoginArgs e);

    public interface ILoginBroker
    {
        event LoginWithFacebookCompleted OnLoginWithFacebookCompleted;

        void LoginWithFacebook(String scope);
    }
}
