using System;

namespace Velvetra.Device.Engine.Hardware
{
    /// <summary>
    /// Delegate that represents an event to be triggered when the native login is completed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void LoginWithNativeAccountCompleted(object sender, NativeLoginCompletedArgs e);

    /// <summary>
    /// Delegate that represents an event to be triggered when the native login with broker is completed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void LoginWithBrokerCompleted(object sender, NativeLoginCompletedArgs e);

    /// <summary>
    /// Delegate that represents an event to be triggered when the facebook login is completed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void LoginWithFacebookCompleted(object sender, FacebookLoginArgs e);
}
