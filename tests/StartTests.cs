/*
 * Starts the app from its splash screen, where finding neither offline servers nor the server must
 * show a combined failure and a Retry.
 */
using Xunit;

namespace Daltelor.APSMobile.Tests
{
    public class StartTests : PhoneTest
    {
        [Fact]
        public void SplashWithoutLicenceServerOrOfflineDataAsksToRetry()
        {
            var screen = StartApp();
            Assert.Contains("Failed to find any offline servers. Failed to connect to the server!", screen);
            Assert.Contains("[ Retry ]", screen);

            // Retrying under the same conditions must fail with the same message.
            screen = Run("tap Retry");
            Assert.Contains("Failed to find any offline servers. Failed to connect to the server!", screen);
        }
    }
}
