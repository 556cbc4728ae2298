/*
 * Checks that the service URLs in Constants are built from the address held in
 * Constants.ServicesAddressVariable, keep "{0}" for the service version (1 gives
 * "/v1/ID/Authenticate"), and that UriSavePulses has no such placeholder.
 */
using System;
using Velvetra.Device.Engine;
using Xunit;

namespace Velvetra.Device.Engine.Tests
{
    public class ConstantsTests
    {
        [Fact]
        public void ServiceAddressesComeFromTheSettingAndKeepTheVersionPlaceholder()
        {
            Environment.SetEnvironmentVariable(Constants.ServicesAddressVariable, "http://127.0.0.1:5999/");
            Assert.Equal("http://127.0.0.1:5999/v1/ID/Authenticate", Constants.URI_ID_AUTHENTICATE.Replace("{0}", "1"));
            Assert.Contains("GetPreAuthToken", Constants.URI_PRE_AUTH_TOKEN);
            Assert.Contains("GetPreAuthStatus", Constants.URI_PRE_AUTH_TOKEN_STATUS);
            Assert.DoesNotContain("{0}", Constants.UriSavePulses);
        }
    }
}
