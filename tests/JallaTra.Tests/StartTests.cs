/*
 * Starts the app without logging in and checks that the first screen dump is the login fragment.
 * The dump must show its username and password fields, the log-in button, and the forgot-password
 * and register links.
 */
using Xunit;

namespace JallaTra.Tests
{
    public class StartTests
    {
        [Fact]
        public void AppStartsOnTheLoginScreen()
        {
            using var device = AppDevice.Start();
            var screen = device.Run("screen");

            Assert.Contains("{LoginFragment}", screen);
            Assert.Contains("username EditText hint \"Username\"", screen);
            Assert.Contains("password EditText hint \"Password\"", screen);
            Assert.Contains("loginButton Button \"Log In\"", screen);
            Assert.Contains("forgot_password TextView", screen);
            Assert.Contains("register TextView", screen);
        }
    }
}
